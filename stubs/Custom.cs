// Stand-in for the game's extensible enums and its RWCustom helpers: only what the plugin calls.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// One registry per enum type. Its values are strings; a value's index is its place in the registry,
/// or -1 when it was never registered.
/// </summary>
public class ExtEnum<T> where T : ExtEnum<T>
{
    public static ExtEnumType values = new ExtEnumType();

    public readonly string value;

    /// <summary>
    /// Runs the enum's own static fields first, so the game's values are registered before any value
    /// a mod registers.
    /// </summary>
    static ExtEnum()
    {
        RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
    }

    public ExtEnum(string value, bool register = false)
    {
        if (register && !values.entries.Contains(value))
        {
            values.entries.Add(value);
        }
        this.value = value;
    }

    public int Index => values.entries.IndexOf(this.value);

    public static explicit operator int(ExtEnum<T> extEnum) => extEnum == null ? -1 : extEnum.Index;

    public static bool operator ==(ExtEnum<T> a, ExtEnum<T> b) => a?.value == b?.value;

    public static bool operator !=(ExtEnum<T> a, ExtEnum<T> b) => a?.value != b?.value;

    public override bool Equals(object obj) => obj is ExtEnum<T> other && other.value == this.value;

    public override int GetHashCode() => this.value.GetHashCode();

    public override string ToString() => this.value;
}

public class ExtEnumType
{
    public List<string> entries = new List<string>();

    public int Count => this.entries.Count;
}

public class SoundID : ExtEnum<SoundID>
{
    public static readonly SoundID None = new SoundID("None", true);
    public static readonly SoundID Cyan_Lizard_Powerful_Jump = new SoundID("Cyan_Lizard_Powerful_Jump", true);
    public static readonly SoundID Cyan_Lizard_Medium_Jump = new SoundID("Cyan_Lizard_Medium_Jump", true);
    public static readonly SoundID Cyan_Lizard_Small_Jump = new SoundID("Cyan_Lizard_Small_Jump", true);
    public static readonly SoundID Snail_Pop = new SoundID("Snail_Pop", true);
    public static readonly SoundID Zapper_Zap = new SoundID("Zapper_Zap", true);
    public static readonly SoundID Lizard_Voice_Pink_A = new SoundID("Lizard_Voice_Pink_A", true);
    public static readonly SoundID Lizard_Voice_Pink_B = new SoundID("Lizard_Voice_Pink_B", true);
    public static readonly SoundID Lizard_Voice_Pink_C = new SoundID("Lizard_Voice_Pink_C", true);
    public static readonly SoundID Lizard_Voice_Pink_D = new SoundID("Lizard_Voice_Pink_D", true);
    public static readonly SoundID Lizard_Voice_Pink_E = new SoundID("Lizard_Voice_Pink_E", true);
    public static readonly SoundID Void_Sea_Worm_Swimby_Woosh_LOOP = new SoundID("Void_Sea_Worm_Swimby_Woosh_LOOP", true);
    public static readonly SoundID Void_Sea_Worms_Bkg_LOOP = new SoundID("Void_Sea_Worms_Bkg_LOOP", true);
    public static readonly SoundID Void_Sea_Swim_LOOP = new SoundID("Void_Sea_Swim_LOOP", true);

    public SoundID(string value, bool register = false) : base(value, register)
    {
    }
}

namespace RWCustom
{
    public struct IntVector2
    {
        public int x;
        public int y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public float FloatDist(IntVector2 other) => (float)Math.Sqrt((this.x - other.x) * (this.x - other.x) + (this.y - other.y) * (this.y - other.y));

        public static IntVector2 operator +(IntVector2 a, IntVector2 b) => new IntVector2(a.x + b.x, a.y + b.y);

        public static IntVector2 operator -(IntVector2 a, IntVector2 b) => new IntVector2(a.x - b.x, a.y - b.y);

        public static IntVector2 operator *(IntVector2 a, int factor) => new IntVector2(a.x * factor, a.y * factor);
    }

    public static class Custom
    {
        public static IntVector2[] eightDirections = new IntVector2[]
        {
            new IntVector2(-1, 1), new IntVector2(0, 1), new IntVector2(1, 1), new IntVector2(1, 0),
            new IntVector2(1, -1), new IntVector2(0, -1), new IntVector2(-1, -1), new IntVector2(-1, 0)
        };

        /// <summary>
        /// Looks a value up by name; a name that was never registered throws.
        /// </summary>
        public static T ParseEnum<T>(string name) where T : ExtEnum<T>
        {
            T value = (T)Activator.CreateInstance(typeof(T), name, false);
            if (value.Index == -1)
            {
                throw new ArgumentException("No " + typeof(T).Name + " named " + name);
            }
            return value;
        }

        public static Color HSL2RGB(float hue, float saturation, float lightness)
        {
            float a = saturation * Math.Min(lightness, 1f - lightness);
            Func<float, float> channel = n =>
            {
                float k = (n + hue * 12f) % 12f;
                return lightness - a * Math.Max(-1f, Math.Min(Math.Min(k - 3f, 9f - k), 1f));
            };
            return new Color(channel(0f), channel(8f), channel(4f));
        }

        /// <summary>
        /// baseValue moved by up to maxVariation either way, wrapped into 0 to 1; k is not used here.
        /// </summary>
        public static float WrappedRandomVariation(float baseValue, float maxVariation, float k)
        {
            return ((baseValue + Mathf.Lerp(-maxVariation, maxVariation, UnityEngine.Random.value)) % 1f + 1f) % 1f;
        }

        /// <summary>
        /// baseValue moved by up to maxVariation either way, clamped between lowest and 1.
        /// </summary>
        public static float ClampedRandomVariation(float baseValue, float maxVariation, float lowest)
        {
            return Mathf.Clamp(baseValue + Mathf.Lerp(-maxVariation, maxVariation, UnityEngine.Random.value), lowest, 1f);
        }
    }
}
