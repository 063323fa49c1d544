// Stand-in for UnityEngine, Futile and BepInEx: only the members the plugin calls, plus what a host
// needs to load the plugin, press keys and step frames. The renderer is not rebuilt: a sprite is its fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 up => new Vector2(0f, 1f);

        public float magnitude => (float)Math.Sqrt(this.x * this.x + this.y * this.y);

        public Vector2 normalized => this.magnitude > 1E-05f ? this * (1f / this.magnitude) : default(Vector2);

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

        public override string ToString() => "(" + this.x.ToString("0.0") + ", " + this.y.ToString("0.0") + ")";
    }

    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>
        /// Unity prints "RGBA(r, g, b, a)"; this stub drops the prefix and the alpha.
        /// </summary>
        public override string ToString() => "(" + this.r.ToString("0.000") + ", " + this.g.ToString("0.000") + ", " + this.b.ToString("0.000") + ")";
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);

        public static float Min(float a, float b) => a < b ? a : b;

        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }

    /// <summary>
    /// One shared random stream; setting the seed restarts it, so the same seed gives the same rolls.
    /// </summary>
    public static class Random
    {
        private static int currentSeed;
        /// <summary>
        /// The stream starts at seed 0, so the rolls are the same on every run until a seed is set;
        /// Unity seeds its generator randomly at startup.
        /// </summary>
        private static System.Random generator = new System.Random(0);

        public static int seed
        {
            get
            {
                return currentSeed;
            }
            set
            {
                currentSeed = value;
                generator = new System.Random(value);
            }
        }

        public static float value => (float)generator.NextDouble();

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = generator.NextDouble() * Math.PI * 2.0;
                float length = (float)Math.Sqrt(generator.NextDouble());
                return new Vector2((float)Math.Cos(angle) * length, (float)Math.Sin(angle) * length);
            }
        }

        public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum KeyCode
    {
        A,
        D,
        S,
        W,
        X,
        Backspace,
        LeftShift
    }

    /// <summary>
    /// The host presses and releases keys; a key is "down" only in the frame it was pressed.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static void Press(KeyCode key)
        {
            held.Add(key);
            down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            held.Remove(key);
        }

        public static void EndFrame()
        {
            down.Clear();
        }
    }

    public static class Time
    {
        public static int frameCount;
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// There is no renderer here, so the shot is a blank file at the path.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            // The empty file is written at once, inside the call; Unity writes its PNG at the end
            // of the frame.
            File.WriteAllBytes(filename, new byte[0]);
        }
    }
}

public class FNode
{
    public FContainer container;

    public void RemoveFromContainer()
    {
        this.container?.children.Remove(this);
        this.container = null;
    }
}

public class FContainer : FNode
{
    public List<FNode> children = new List<FNode>();

    public void AddChild(FNode node)
    {
        node.RemoveFromContainer();
        this.children.Add(node);
        node.container = this;
    }
}

public class FSprite : FNode
{
    public string element;
    public UnityEngine.Color color = new UnityEngine.Color(1f, 1f, 1f);
    public float x;
    public float y;

    public FSprite(string elementName)
    {
        if (!Futile.atlasManager.DoesContainElementWithName(elementName))
        {
            throw new Exception("Couldn't find element named '" + elementName + "'");
        }
        this.element = elementName;
    }
}

public class FAtlas
{
    public string name;
    public List<string> elements;
}

/// <summary>
/// Holds the loaded atlases; an atlas is loaded from "path.txt" under the output folder, one element
/// name a line. The built-in "Futile_White" element is always there.
/// </summary>
public class FAtlasManager
{
    private readonly List<FAtlas> atlases = new List<FAtlas> { new FAtlas { name = "Futile", elements = new List<string> { "Futile_White" } } };

    public FAtlas GetAtlasWithName(string name) => this.atlases.Find(atlas => atlas.name == name);

    public bool DoesContainElementWithName(string name) => this.atlases.Exists(atlas => atlas.elements.Contains(name));

    public FAtlas LoadAtlas(string atlasPath)
    {
        string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, atlasPath + ".txt"));
        FAtlas atlas = new FAtlas { name = atlasPath, elements = lines.Select(line => line.Trim()).Where(line => line.Length > 0).ToList() };
        this.atlases.Add(atlas);
        return atlas;
    }
}

public static class Futile
{
    public static FAtlasManager atlasManager = new FAtlasManager();
}

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID;
        public string Name;
        public string Version;

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    public class BaseUnityPlugin
    {
    }
}

namespace BepInEx.Bootstrap
{
    /// <summary>
    /// Loads plugins as BepInEx does: every [BepInPlugin] class in the assembly is created and
    /// enabled (its Awake, then its OnEnable, public or not).
    /// </summary>
    public static class Chainloader
    {
        public static List<BaseUnityPlugin> LoadPlugins(Assembly assembly)
        {
            List<BaseUnityPlugin> plugins = new List<BaseUnityPlugin>();
            foreach (Type type in assembly.GetTypes().Where(type => type.IsSubclassOf(typeof(BaseUnityPlugin)) && type.GetCustomAttribute<BepInPlugin>() != null))
            {
                BaseUnityPlugin plugin = (BaseUnityPlugin)Activator.CreateInstance(type);
                foreach (string message in new[] { "Awake", "OnEnable" })
                {
                    type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(plugin, null);
                }
                plugins.Add(plugin);
            }
            return plugins;
        }
    }
}
