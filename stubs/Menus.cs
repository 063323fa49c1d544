// Stand-in for the game's sandbox menus, creature icons, dev map and void sea scene: only the members
// the plugin calls or sets, with plain bodies for the game's own values that the hooks run around.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Supplies the game-side calls that the hooks wrap in sandbox unlocks, creature icons, kill
/// scores, the dev map and the void sea; each hooked member hands its body to HookEndpoint.Fold
/// with its On.* field, so the values below are what orig returns to a handler that calls through.
/// Creature unlocks and icon data map to each other by the type's string value, so a
/// SandboxUnlockID made from a creature type has an index other than -1 only if that name was also
/// registered as an unlock. DefaultKillScores writes at the two lizards' unlock indexes, 0 and 1 in
/// registration order, so the array needs at least two slots. VoidSeaScene's constructor, through
/// its hook, creates five VoidWorms at depths 1, 13.25, 25.5, 37.75 and 50, and the plain Update
/// moves each worm right by 10 divided by its depth, 10 units for the first and 0.2 for the last.
/// </summary>
public class MultiplayerUnlocks
{
    public static List<SandboxUnlockID> CreatureUnlockList = new List<SandboxUnlockID> { SandboxUnlockID.GreenLizard, SandboxUnlockID.BlueLizard };

    /// <summary>
    /// The unlocks this save has earned.
    /// </summary>
    public List<SandboxUnlockID> earned = new List<SandboxUnlockID>();

    public bool SandboxItemUnlocked(SandboxUnlockID unlock)
    {
        return HookEndpoint.Fold<On.MultiplayerUnlocks.orig_SandboxItemUnlocked>(On.MultiplayerUnlocks.SandboxItemUnlocked, (self, id) => self.earned.Contains(id))(this, unlock);
    }

    /// <summary>
    /// A creature's unlock carries the creature type's name.
    /// </summary>
    public static SandboxUnlockID SandboxUnlockForSymbolData(IconSymbol.IconSymbolData data)
    {
        return HookEndpoint.Fold<On.MultiplayerUnlocks.orig_SandboxUnlockForSymbolData>(On.MultiplayerUnlocks.SandboxUnlockForSymbolData, symbol => new SandboxUnlockID(symbol.critType.value))(data);
    }

    public static IconSymbol.IconSymbolData SymbolDataForSandboxUnlock(SandboxUnlockID unlockID)
    {
        return HookEndpoint.Fold<On.MultiplayerUnlocks.orig_SymbolDataForSandboxUnlock>(On.MultiplayerUnlocks.SymbolDataForSandboxUnlock, id => new IconSymbol.IconSymbolData(new CreatureTemplate.Type(id.value), AbstractPhysicalObject.AbstractObjectType.Creature, 0))(unlockID);
    }

    public class SandboxUnlockID : ExtEnum<SandboxUnlockID>
    {
        public static readonly SandboxUnlockID GreenLizard = new SandboxUnlockID("GreenLizard", true);
        public static readonly SandboxUnlockID BlueLizard = new SandboxUnlockID("BlueLizard", true);

        public SandboxUnlockID(string value, bool register = false) : base(value, register)
        {
        }
    }
}

public class IconSymbol
{
    public struct IconSymbolData
    {
        public CreatureTemplate.Type critType;
        public AbstractPhysicalObject.AbstractObjectType itemType;
        public int intData;

        public IconSymbolData(CreatureTemplate.Type critType, AbstractPhysicalObject.AbstractObjectType itemType, int intData)
        {
            this.critType = critType;
            this.itemType = itemType;
            this.intData = intData;
        }
    }
}

public class CreatureSymbol : IconSymbol
{
    /// <summary>
    /// The game's own lizards show their breed's colour; every other creature is grey.
    /// </summary>
    public static Color ColorOfCreature(IconSymbolData iconData)
    {
        return HookEndpoint.Fold<On.CreatureSymbol.orig_ColorOfCreature>(On.CreatureSymbol.ColorOfCreature, data => data.critType == CreatureTemplate.Type.GreenLizard || data.critType == CreatureTemplate.Type.BlueLizard ? (StaticWorld.GetCreatureTemplate(data.critType).breedParameters as LizardBreedParams).standardColor : new Color(0.66f, 0.66f, 0.66f))(iconData);
    }

    /// <summary>
    /// A creature's icon element is named after its type.
    /// </summary>
    public static string SpriteNameOfCreature(IconSymbolData iconData)
    {
        return HookEndpoint.Fold<On.CreatureSymbol.orig_SpriteNameOfCreature>(On.CreatureSymbol.SpriteNameOfCreature, data => "Kill_" + data.critType.value)(iconData);
    }
}

public class DisembodiedDynamicSoundLoop
{
    public UpdatableAndDeletable owner;
    public SoundID sound;
    public int VolumeGroup;
    public float Volume;

    public DisembodiedDynamicSoundLoop(UpdatableAndDeletable owner)
    {
        this.owner = owner;
    }
}

public class BackgroundScene : UpdatableAndDeletable
{
    public List<BackgroundSceneElement> elements;

    public void AddElement(BackgroundSceneElement element)
    {
        this.elements.Add(element);
        this.room.AddObject(element);
    }

    public class BackgroundSceneElement : UpdatableAndDeletable, IDrawable
    {
        public BackgroundScene scene;
        public Vector2 pos;
        public float depth;

        public BackgroundSceneElement(BackgroundScene scene, Vector2 pos, float depth)
        {
            this.scene = scene;
            this.pos = pos;
            this.depth = depth;
        }

        public virtual void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            sLeaser.sprites = new FSprite[0];
        }

        public virtual void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
        }

        public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
        {
        }

        public void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
        {
            sLeaser.MoveSpritesTo(newContatiner ?? rCam.ReturnFContainer("Background"));
        }
    }

    public class SaintsJourneyIllustration : BackgroundSceneElement
    {
        public SaintsJourneyIllustration(int index, BackgroundScene scene, Vector2 pos) : base(scene, pos, 1f)
        {
        }
    }
}

namespace Menu
{
    public class SandboxSettingsInterface
    {
        public static void DefaultKillScores(ref int[] killScores)
        {
            HookEndpoint.Fold<On.Menu.SandboxSettingsInterface.orig_DefaultKillScores>(On.Menu.SandboxSettingsInterface.DefaultKillScores, (ref int[] scores) => DefaultKillScoresBody(ref scores))(ref killScores);
        }

        /// <summary>
        /// The game's own scores: a Green Lizard is worth 10, a Blue Lizard 6.
        /// </summary>
        private static void DefaultKillScoresBody(ref int[] killScores)
        {
            killScores[(int)MultiplayerUnlocks.SandboxUnlockID.GreenLizard] = 10;
            killScores[(int)MultiplayerUnlocks.SandboxUnlockID.BlueLizard] = 6;
        }
    }
}

namespace DevInterface.MapPage
{
    public class CreatureVis
    {
        /// <summary>
        /// The game labels its own lizards; any other creature gets an empty label.
        /// </summary>
        public static string CritString(AbstractCreature crit)
        {
            return HookEndpoint.Fold<On.DevInterface.MapPage.CreatureVis.orig_CritString>(On.DevInterface.MapPage.CreatureVis.CritString, c => c.creatureTemplate.type == CreatureTemplate.Type.GreenLizard ? "gL" : c.creatureTemplate.type == CreatureTemplate.Type.BlueLizard ? "bL" : "")(crit);
        }

        /// <summary>
        /// Lizards are marked in their breed's colour, other creatures in grey.
        /// </summary>
        public static Color CritCol(AbstractCreature crit)
        {
            return HookEndpoint.Fold<On.DevInterface.MapPage.CreatureVis.orig_CritCol>(On.DevInterface.MapPage.CreatureVis.CritCol, c => c.creatureTemplate.breedParameters is LizardBreedParams breed ? breed.standardColor : new Color(0.5f, 0.5f, 0.5f))(crit);
        }
    }
}

namespace MoreSlugcats
{
    /// <summary>
    /// The plugin only imports this namespace; nothing in it is called.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace VoidSea
{
    public class VoidSeaScene : BackgroundScene
    {
        public List<MeltingItem> meltingObjects;
        public SaintEndingPhase saintEndPhase;
        public bool Inverted;
        public float voidWormsAltitude;
        public float playerY;
        public Vector2 sceneOrigo;
        public VoidSeaBkg voidSeaBackground;
        public TheEgg theEgg;
        public bool[] lastVoidSeaModes;
        public List<VoidWorm> worms;
        public SaintsJourneyIllustration storedJourneyIllustration;
        public DisembodiedDynamicSoundLoop wooshLoop;
        public DisembodiedDynamicSoundLoop wormsLoop;
        public DisembodiedDynamicSoundLoop swimLoop;

        public VoidSeaScene(Room room)
        {
            HookEndpoint.Fold<On.VoidSea.VoidSeaScene.orig_ctor>(On.VoidSea.VoidSeaScene.ctor, (self, r) => self.Construct(r))(this, room);
        }

        /// <summary>
        /// Five worms below the room, each deeper than the one before; the first is the main worm.
        /// </summary>
        private void Construct(Room room)
        {
            this.room = room;
            this.elements = new List<BackgroundSceneElement>();
            this.worms = new List<VoidWorm>();
            for (int i = 0; i < 5; i++)
            {
                this.worms.Add(new VoidWorm(this, new Vector2(room.PixelWidth / 2f, -11000f), Mathf.Lerp(1f, 50f, i / 4f), i == 0));
                this.AddElement(this.worms[i]);
            }
        }

        public void AddMeltObject(PhysicalObject obj)
        {
            this.meltingObjects.Add(new MeltingItem(obj));
        }

        public class MeltingItem
        {
            public PhysicalObject meltingObject;

            public MeltingItem(PhysicalObject meltingObject)
            {
                this.meltingObject = meltingObject;
            }

            public static bool Valid(PhysicalObject obj, Room room) => obj.room == room && !obj.slatedForDeletetion;
        }

        public enum SaintEndingPhase
        {
            Inactive
        }

        public class VoidSeaBkg : BackgroundSceneElement
        {
            public VoidSeaBkg(VoidSeaScene scene) : base(scene, default(Vector2), 1f)
            {
            }
        }

        public class VoidSeaFade : BackgroundSceneElement
        {
            public VoidSeaFade(VoidSeaScene scene) : base(scene, default(Vector2), 1f)
            {
            }
        }

        public class TheEgg : BackgroundSceneElement
        {
            public TheEgg(VoidSeaScene scene, Vector2 pos) : base(scene, pos, 1f)
            {
            }
        }

        public class VoidCeiling : BackgroundSceneElement
        {
            public VoidCeiling(VoidSeaScene scene, string assetName, Vector2 pos, float depth, int index) : base(scene, pos, depth)
            {
            }
        }

        public class VoidSprite : BackgroundSceneElement
        {
            public VoidSprite(VoidSeaScene scene, float depth, int index) : base(scene, default(Vector2), depth)
            {
            }
        }
    }

    public class DistantWormLight : BackgroundScene.BackgroundSceneElement
    {
        public DistantWormLight(VoidSeaScene scene, float depth, int index) : base(scene, default(Vector2), depth)
        {
        }
    }

    public class VoidWorm : BackgroundScene.BackgroundSceneElement
    {
        public Vector2 lastPos;
        public bool mainWorm;

        public VoidWorm(VoidSeaScene scene, Vector2 pos, float depth, bool mainWorm) : base(scene, pos, depth)
        {
            this.lastPos = pos;
            this.mainWorm = mainWorm;
        }

        /// <summary>
        /// Swims sideways, the slower the deeper it is.
        /// </summary>
        public override void Update(bool eu)
        {
            HookEndpoint.Fold<On.VoidSea.VoidWorm.orig_Update>(On.VoidSea.VoidWorm.Update, (self, e) => self.Swim())(this, eu);
        }

        private void Swim()
        {
            this.lastPos = this.pos;
            this.pos.x += 10f / this.depth;
        }

        public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            sLeaser.sprites = new FSprite[] { new FSprite("Futile_White") };
        }

        /// <summary>
        /// The sprite sits between the last and the current place, as far as timeStacker says.
        /// </summary>
        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            HookEndpoint.Fold<On.VoidSea.VoidWorm.orig_DrawSprites>(On.VoidSea.VoidWorm.DrawSprites, (self, s, c, t, p) => self.Draw(s, t, p))(this, sLeaser, rCam, timeStacker, camPos);
        }

        private void Draw(RoomCamera.SpriteLeaser sLeaser, float timeStacker, Vector2 camPos)
        {
            sLeaser.sprites[0].x = Mathf.Lerp(this.lastPos.x, this.pos.x, timeStacker) - camPos.x;
            sLeaser.sprites[0].y = Mathf.Lerp(this.lastPos.y, this.pos.y, timeStacker) - camPos.y;
        }
    }
}
