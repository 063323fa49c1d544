// Stand-in for the game's camera, sprite leasers and lizard graphics with their cosmetics: only what
// the plugin calls. Nothing is rendered; a sprite keeps its element, colour, place and container.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives drawables a camera to be drawn by. NewObjectInRoom wraps an IDrawable in a SpriteLeaser,
/// whose constructor calls InitiateSprites, then AddToContainer with no container, then
/// ApplyPalette, in that order. Each DrawUpdate then calls DrawSprites, or, once the owner is
/// deleted or out of the camera's room, strips that leaser's sprites and drops it. LizardGraphics
/// sizes its sprite array as twenty body sprites plus the extraSprites that AddCosmetic has summed,
/// so every cosmetic has to be added before the leaser is made; each cosmetic then fills and draws
/// its own slice from startSprite. Its constructor runs through the On.LizardGraphics.ctor
/// handlers, so a handler can add cosmetics after orig has created the list.
/// </summary>
public interface IDrawable
{
    void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);

    void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);

    void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);

    void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
}

public struct RoomPalette
{
    public Color blackColor;
}

public class RoomCamera
{
    public RainWorldGame game;
    public Room room;
    public Vector2 pos;
    public float voidSeaGoldFilter;
    public RoomPalette currentPalette = new RoomPalette { blackColor = new Color(0.05f, 0.04f, 0.04f) };
    public List<SpriteLeaser> spriteLeasers = new List<SpriteLeaser>();
    private readonly Dictionary<string, FContainer> containers = new Dictionary<string, FContainer>();

    public RoomCamera(RainWorldGame game)
    {
        this.game = game;
    }

    public FContainer ReturnFContainer(string layerName)
    {
        if (!this.containers.TryGetValue(layerName, out FContainer container))
        {
            container = this.containers[layerName] = new FContainer();
        }
        return container;
    }

    /// <summary>
    /// The camera stays where the host put it.
    /// </summary>
    public void Update()
    {
        HookEndpoint.Fold<On.RoomCamera.orig_Update>(On.RoomCamera.Update, self => { })(this);
    }

    public void NewObjectInRoom(IDrawable obj)
    {
        this.spriteLeasers.Add(new SpriteLeaser(obj, this));
    }

    /// <summary>
    /// Draws every object of its room; one that was deleted or left the room loses its sprites.
    /// </summary>
    public void DrawUpdate(float timeStacker)
    {
        foreach (SpriteLeaser sLeaser in this.spriteLeasers.ToArray())
        {
            UpdatableAndDeletable owner = sLeaser.drawableObject as UpdatableAndDeletable ?? (sLeaser.drawableObject as GraphicsModule)?.owner;
            if (owner != null && (owner.slatedForDeletetion || owner.room != this.room))
            {
                foreach (FSprite sprite in sLeaser.sprites)
                {
                    sprite.RemoveFromContainer();
                }
                this.spriteLeasers.Remove(sLeaser);
            }
            else
            {
                sLeaser.drawableObject.DrawSprites(sLeaser, this, timeStacker, this.pos);
            }
        }
    }

    public class SpriteLeaser
    {
        public IDrawable drawableObject;
        public FSprite[] sprites;

        public SpriteLeaser(IDrawable obj, RoomCamera rCam)
        {
            this.drawableObject = obj;
            obj.InitiateSprites(this, rCam);
            obj.AddToContainer(this, rCam, null);
            obj.ApplyPalette(this, rCam, rCam.currentPalette);
        }

        public void MoveSpritesTo(FContainer container)
        {
            foreach (FSprite sprite in this.sprites)
            {
                container.AddChild(sprite);
            }
        }
    }
}

public class GraphicsModule : IDrawable
{
    public PhysicalObject owner;

    public GraphicsModule(PhysicalObject owner)
    {
        this.owner = owner;
    }

    public virtual void Update()
    {
    }

    public virtual void Reset()
    {
    }

    public virtual void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        sLeaser.sprites = new FSprite[0];
    }

    public virtual void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
    }

    public virtual void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
    }

    /// <summary>
    /// Moves every sprite into the container, or into "Midground" when none is given.
    /// </summary>
    public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
    {
        sLeaser.MoveSpritesTo(newContatiner ?? rCam.ReturnFContainer("Midground"));
    }
}

public class LizardGraphics : GraphicsModule
{
    public Lizard lizard;
    public int startOfExtraSprites;
    public int extraSprites;
    public List<LizardCosmetics.Template> cosmetics;
    public RoomPalette palette;

    public LizardGraphics(PhysicalObject ow) : base(ow)
    {
        HookEndpoint.Fold<On.LizardGraphics.orig_ctor>(On.LizardGraphics.ctor, (self, o) => self.Construct())(this, ow);
    }

    /// <summary>
    /// Twenty body sprites come first; the cosmetics' sprites follow them.
    /// </summary>
    private void Construct()
    {
        this.lizard = this.owner as Lizard;
        this.cosmetics = new List<LizardCosmetics.Template>();
        this.startOfExtraSprites = 20;
    }

    public Color effectColor => this.lizard.effectColor;

    public int AddCosmetic(int spriteIndex, LizardCosmetics.Template cosmetic)
    {
        this.cosmetics.Add(cosmetic);
        this.extraSprites += cosmetic.numberOfSprites;
        return spriteIndex + cosmetic.numberOfSprites;
    }

    public override void Update()
    {
        this.cosmetics.ForEach(cosmetic => cosmetic.Update());
    }

    public override void Reset()
    {
        this.cosmetics.ForEach(cosmetic => cosmetic.Reset());
    }

    public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        sLeaser.sprites = new FSprite[this.startOfExtraSprites + this.extraSprites];
        for (int i = 0; i < this.startOfExtraSprites; i++)
        {
            sLeaser.sprites[i] = new FSprite("Futile_White");
        }
        this.cosmetics.ForEach(cosmetic => cosmetic.InitiateSprites(sLeaser, rCam));
    }

    /// <summary>
    /// Every frame the body sprites follow the body chunks in the palette's black, the head sprites
    /// (16 to 19) in the effect colour; then the cosmetics draw.
    /// </summary>
    public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        for (int i = 0; i < this.startOfExtraSprites; i++)
        {
            Vector2 pos = this.lizard.bodyChunks[i % this.lizard.bodyChunks.Length].pos - camPos;
            sLeaser.sprites[i].x = pos.x;
            sLeaser.sprites[i].y = pos.y;
            sLeaser.sprites[i].color = i >= 16 ? this.effectColor : this.palette.blackColor;
        }
        this.cosmetics.ForEach(cosmetic => cosmetic.DrawSprites(sLeaser, rCam, timeStacker, camPos));
    }

    public override void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
        this.palette = palette;
    }
}

namespace LizardCosmetics
{
    /// <summary>
    /// A cosmetic's sprites run from startSprite on; the game's own ones sit on the head in the
    /// lizard's effect colour.
    /// </summary>
    public class Template
    {
        public LizardGraphics lGraphics;
        public int startSprite;
        public int numberOfSprites;

        public Template(LizardGraphics lGraphics, int startSprite)
        {
            this.lGraphics = lGraphics;
            this.startSprite = startSprite;
        }

        public virtual void Update()
        {
        }

        public virtual void Reset()
        {
        }

        public virtual void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            for (int i = this.startSprite; i < this.startSprite + this.numberOfSprites; i++)
            {
                sLeaser.sprites[i] = new FSprite("Futile_White");
            }
        }

        public virtual void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            for (int i = this.startSprite; i < this.startSprite + this.numberOfSprites; i++)
            {
                sLeaser.sprites[i].x = this.lGraphics.lizard.mainBodyChunk.pos.x - camPos.x;
                sLeaser.sprites[i].y = this.lGraphics.lizard.mainBodyChunk.pos.y - camPos.y;
                sLeaser.sprites[i].color = this.lGraphics.effectColor;
            }
        }
    }

    public class AxolotlGills : Template
    {
        public AxolotlGills(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            this.numberOfSprites = 6;
        }
    }

    public class LongHeadScales : Template
    {
        public LongHeadScales(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            this.numberOfSprites = 2;
        }
    }

    public class TailGeckoScales : Template
    {
        public TailGeckoScales(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            this.numberOfSprites = 8;
        }
    }
}
