// Stand-in for the game's game object, rooms with their AI map, and the small room objects the plugin
// adds (sparks, smoke): only what the plugin calls, plus what a host needs to build a room and step it.
using System;
using System.Collections.Generic;
using System.Linq;
using RWCustom;
using UnityEngine;

public struct WorldCoordinate
{
    public int room;
    public int x;
    public int y;
    public int abstractNode;

    public WorldCoordinate(int room, int x, int y, int abstractNode)
    {
        this.room = room;
        this.x = x;
        this.y = y;
        this.abstractNode = abstractNode;
    }

    public IntVector2 Tile => new IntVector2(this.x, this.y);

    public static bool operator ==(WorldCoordinate a, WorldCoordinate b) => a.room == b.room && a.x == b.x && a.y == b.y && a.abstractNode == b.abstractNode;

    public static bool operator !=(WorldCoordinate a, WorldCoordinate b) => !(a == b);

    public override bool Equals(object obj) => obj is WorldCoordinate other && this == other;

    public override int GetHashCode() => (this.room * 1000 + this.x) * 1000 + this.y;
}

public class RainWorldGame
{
    public bool IsArenaSession;
    public SoundLoader soundLoader = new SoundLoader();
    public RoomCamera[] cameras;

    public RainWorldGame(bool arena)
    {
        this.IsArenaSession = arena;
        this.cameras = new RoomCamera[] { new RoomCamera(this) };
    }

    /// <summary>
    /// One frame: each camera's room updates, then the camera updates and draws; the keys pressed
    /// this frame stop being down, and the frame count goes up.
    /// </summary>
    public void Update()
    {
        foreach (RoomCamera camera in this.cameras)
        {
            camera.room?.Update();
            camera.Update();
            camera.DrawUpdate(1f);
        }
        Input.EndFrame();
        Time.frameCount++;
    }
}

/// <summary>
/// Every clip counts as working until the host says otherwise.
/// </summary>
public class SoundLoader
{
    public bool[] workingTriggers = Enumerable.Repeat(true, ExtEnum<SoundID>.values.Count).ToArray();
}

public class RainWorld
{
    public static bool ShowLogs;
}

public static class ModManager
{
    public static bool MMF;
    public static bool MSC;
}

public class AbstractRoom
{
    public int index;
    public List<AbstractWorldEntity> entities = new List<AbstractWorldEntity>();

    public AbstractRoom(int index)
    {
        this.index = index;
    }
}

public class Room
{
    public RainWorldGame game;
    public AbstractRoom abstractRoom;
    public AImap aimap;
    public List<UpdatableAndDeletable> updateList = new List<UpdatableAndDeletable>();
    public List<SoundID> playedSounds = new List<SoundID>();
    private static readonly Tile outside = new Tile { Terrain = Tile.TerrainType.Solid };
    private readonly Tile[,] tiles;

    /// <summary>
    /// Builds the room from a text map whose first line is the top row: '#' solid, '/' slope, '|' a
    /// pole, anything else air. Tiles are 20 px; outside the map is solid.
    /// </summary>
    public Room(RainWorldGame game, int index, params string[] map)
    {
        this.game = game;
        this.abstractRoom = new AbstractRoom(index);
        this.tiles = new Tile[map[0].Length, map.Length];
        for (int x = 0; x < this.TileWidth; x++)
        {
            for (int y = 0; y < this.TileHeight; y++)
            {
                char symbol = map[map.Length - 1 - y][x];
                this.tiles[x, y] = new Tile { Terrain = symbol == '#' ? Tile.TerrainType.Solid : symbol == '/' ? Tile.TerrainType.Slope : Tile.TerrainType.Air, verticalBeam = symbol == '|' };
            }
        }
        this.aimap = new AImap(this);
    }

    public int TileWidth => this.tiles.GetLength(0);

    public int TileHeight => this.tiles.GetLength(1);

    public float PixelWidth => this.TileWidth * 20f;

    public float PixelHeight => this.TileHeight * 20f;

    public Tile GetTile(int x, int y) => x >= 0 && y >= 0 && x < this.TileWidth && y < this.TileHeight ? this.tiles[x, y] : outside;

    public Tile GetTile(IntVector2 pos) => this.GetTile(pos.x, pos.y);

    public Tile GetTile(WorldCoordinate pos) => this.GetTile(pos.x, pos.y);

    public Tile GetTile(Vector2 pos) => this.GetTile(this.GetTilePosition(pos));

    public IntVector2 GetTilePosition(Vector2 pos) => new IntVector2((int)Math.Floor(pos.x / 20f), (int)Math.Floor(pos.y / 20f));

    public WorldCoordinate GetWorldCoordinate(Vector2 pos)
    {
        IntVector2 tile = this.GetTilePosition(pos);
        return new WorldCoordinate(this.abstractRoom.index, tile.x, tile.y, -1);
    }

    public Vector2 MiddleOfTile(IntVector2 pos) => new Vector2(pos.x * 20f + 10f, pos.y * 20f + 10f);

    public Vector2 MiddleOfTile(WorldCoordinate pos) => this.MiddleOfTile(pos.Tile);

    /// <summary>
    /// True when no solid tile lies on the straight line between the two tiles.
    /// </summary>
    public bool VisualContact(IntVector2 a, IntVector2 b)
    {
        int steps = Math.Max(Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
        for (int i = 0; i <= steps; i++)
        {
            float t = steps == 0 ? 0f : (float)i / steps;
            if (this.GetTile(Mathf.RoundToInt(a.x + (b.x - a.x) * t), Mathf.RoundToInt(a.y + (b.y - a.y) * t)).Solid)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A camera that shows this room starts drawing the object (a physical object through its
    /// graphics module, which it makes then).
    /// </summary>
    public void AddObject(UpdatableAndDeletable obj)
    {
        obj.room = this;
        this.updateList.Add(obj);
        foreach (RoomCamera camera in this.game.cameras.Where(camera => camera.room == this))
        {
            (obj as PhysicalObject)?.InitiateGraphicsModule();
            IDrawable drawable = obj as IDrawable ?? (obj as PhysicalObject)?.graphicsModule;
            if (drawable != null)
            {
                camera.NewObjectInRoom(drawable);
            }
        }
    }

    /// <summary>
    /// Nothing is heard here; what was played is kept for the host to read.
    /// </summary>
    public void PlaySound(SoundID soundId, Vector2 pos, float vol, float pitch)
    {
        this.playedSounds.Add(soundId);
    }

    public void Update()
    {
        foreach (UpdatableAndDeletable obj in this.updateList.ToArray())
        {
            if (!obj.slatedForDeletetion && obj.room == this)
            {
                obj.Update(false);
            }
        }
        this.updateList.RemoveAll(obj => obj.slatedForDeletetion);
    }

    public class Tile
    {
        public TerrainType Terrain;
        public bool verticalBeam;

        public bool Solid => this.Terrain == TerrainType.Solid;

        public enum TerrainType
        {
            Air,
            Solid,
            Slope
        }
    }
}

public class AItile
{
    public Accessibility acc;
    public int floorAltitude;
    public int terrainProximity;
    public int visibility;
    public bool narrowSpace;

    public enum Accessibility
    {
        OffScreen,
        Floor,
        Corridor,
        Climb,
        Wall,
        Ceiling,
        Air,
        Solid
    }
}

/// <summary>
/// Derived from the room's tiles: how each tile can be moved through, its height over the floor, its
/// distance to the nearest solid tile, how many open tiles it sees, and whether it is narrow.
/// </summary>
public class AImap
{
    private static readonly AItile outside = new AItile { acc = AItile.Accessibility.Solid };
    private readonly AItile[,] tiles;

    public AImap(Room room)
    {
        this.tiles = new AItile[room.TileWidth, room.TileHeight];
        for (int x = 0; x < room.TileWidth; x++)
        {
            for (int y = 0; y < room.TileHeight; y++)
            {
                Func<int, int, bool> solid = (dx, dy) => room.GetTile(x + dx, y + dy).Solid;
                AItile tile = this.tiles[x, y] = new AItile();
                tile.narrowSpace = solid(-1, 0) && solid(1, 0) || solid(0, -1) && solid(0, 1);
                tile.acc = solid(0, 0) ? AItile.Accessibility.Solid
                    : room.GetTile(x, y).verticalBeam ? AItile.Accessibility.Climb
                    : room.GetTile(x, y).Terrain == Room.Tile.TerrainType.Slope || room.GetTile(x, y - 1).Terrain != Room.Tile.TerrainType.Air ? AItile.Accessibility.Floor
                    : solid(-1, 0) && solid(1, 0) ? AItile.Accessibility.Corridor
                    : solid(0, 1) ? AItile.Accessibility.Ceiling
                    : solid(-1, 0) || solid(1, 0) ? AItile.Accessibility.Wall
                    : AItile.Accessibility.Air;
                while (!solid(0, -tile.floorAltitude))
                {
                    tile.floorAltitude++;
                }
                while (!Enumerable.Range(-tile.terrainProximity, tile.terrainProximity * 2 + 1).Any(dx => Enumerable.Range(-tile.terrainProximity, tile.terrainProximity * 2 + 1).Any(dy => solid(dx, dy))))
                {
                    tile.terrainProximity++;
                }
            }
        }
        List<IntVector2> open = Enumerable.Range(0, room.TileWidth * room.TileHeight).Select(i => new IntVector2(i % room.TileWidth, i / room.TileWidth)).Where(pos => !room.GetTile(pos).Solid).ToList();
        foreach (IntVector2 from in open)
        {
            this.tiles[from.x, from.y].visibility = open.Count(to => room.VisualContact(from, to));
        }
    }

    public AItile getAItile(IntVector2 pos) => pos.x >= 0 && pos.y >= 0 && pos.x < this.tiles.GetLength(0) && pos.y < this.tiles.GetLength(1) ? this.tiles[pos.x, pos.y] : outside;

    public AItile getAItile(WorldCoordinate pos) => this.getAItile(pos.Tile);

    public int getTerrainProximity(WorldCoordinate pos) => this.getAItile(pos).terrainProximity;

    /// <summary>
    /// Every creature moves alike here: floors, corridors, poles, walls and ceilings.
    /// </summary>
    public bool TileAccessibleToCreature(IntVector2 pos, CreatureTemplate template)
    {
        AItile.Accessibility acc = this.getAItile(pos).acc;
        return acc != AItile.Accessibility.Air && acc != AItile.Accessibility.Solid && acc != AItile.Accessibility.OffScreen;
    }
}

/// <summary>
/// A spark flies with its velocity until its life runs out; one in ten lives the exceptional time.
/// </summary>
public class Spark : UpdatableAndDeletable
{
    public Vector2 pos;
    public Vector2 vel;
    public Color color;
    public int life;

    public Spark(Vector2 pos, Vector2 vel, Color color, LizardGraphics lizard, int standardLifeTime, int exceptionalLifeTime)
    {
        this.pos = pos;
        this.vel = vel;
        this.color = color;
        this.life = UnityEngine.Random.value < 0.1f ? exceptionalLifeTime : standardLifeTime;
    }

    public override void Update(bool eu)
    {
        this.pos += this.vel;
        if (--this.life <= 0)
        {
            this.Destroy();
        }
    }
}

namespace Smoke
{
    /// <summary>
    /// Keeps the puffs it emits; each drifts with its slowing velocity and fades after a while.
    /// </summary>
    public class FireSmoke : UpdatableAndDeletable
    {
        public List<Spark> puffs = new List<Spark>();

        public FireSmoke(Room room)
        {
            this.room = room;
        }

        public void EmitSmoke(Vector2 pos, Vector2 vel, Color color, int extraLifeTime)
        {
            this.puffs.Add(new Spark(pos, vel, color, null, 40 + extraLifeTime, 40 + extraLifeTime));
        }

        public override void Update(bool eu)
        {
            foreach (Spark puff in this.puffs)
            {
                puff.Update(eu);
                puff.vel *= 0.9f;
            }
            this.puffs.RemoveAll(puff => puff.slatedForDeletetion);
        }
    }
}
