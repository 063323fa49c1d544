// Stand-in for the game's creature table, creatures, lizards and their AI: only the members the
// plugin calls, with plain bodies that the plugin's On.* hooks run around.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RWCustom;
using UnityEngine;

/// <summary>
/// Gives the creature table, creatures, lizards and their AI only the members the mod touches; each
/// method the mod hooks runs its plain body through HookEndpoint.Fold together with the matching
/// On.* hooks.
/// </summary>
public class TileTypeResistance
{
}

public class TileConnectionResistance
{
}

public class BreedParameters
{
}

public class CreatureTemplate
{
    public Type type;
    public string name;
    public CreatureTemplate ancestor;
    public Relationship[] relationships;
    public BreedParameters breedParameters;
    public float baseDamageResistance = 1f;
    public float baseStunResistance = 1f;
    public float[,] damageRestistances;
    public bool smallCreature;
    public float bodySize = 1f;

    public CreatureTemplate(Type type, CreatureTemplate ancestor, List<TileTypeResistance> tileResistances, List<TileConnectionResistance> connectionResistances, Relationship defaultRelationship)
    {
        // Construct never receives the tile and connection resistance lists, so templates made
        // here carry no movement costs; the game's constructor uses those lists to set the
        // template's pathing resistances.
        HookEndpoint.Fold<On.CreatureTemplate.orig_ctor_Type_CreatureTemplate_List1_List1_Relationship>(On.CreatureTemplate.ctor_Type_CreatureTemplate_List1_List1_Relationship, (self, t, a, tiles, connections, relationship) => self.Construct(t, a, relationship))(this, type, ancestor, tileResistances, connectionResistances, defaultRelationship);
    }

    /// <summary>
    /// Its relationship table is as long as the type count at this moment, every entry the default.
    /// </summary>
    private void Construct(Type type, CreatureTemplate ancestor, Relationship defaultRelationship)
    {
        this.type = type;
        this.name = type.value;
        this.ancestor = ancestor;
        this.relationships = Enumerable.Repeat(defaultRelationship, ExtEnum<Type>.values.Count).ToArray();
        this.damageRestistances = new float[Enum.GetValues(typeof(Creature.DamageType)).Length, 2];
    }

    public CreatureTemplate TopAncestor() => this.ancestor == null ? this : this.ancestor.TopAncestor();

    public class Type : ExtEnum<Type>
    {
        public static readonly Type LizardTemplate = new Type("LizardTemplate", true);
        public static readonly Type GreenLizard = new Type("GreenLizard", true);
        public static readonly Type BlueLizard = new Type("BlueLizard", true);
        public static readonly Type Slugcat = new Type("Slugcat", true);
        public static readonly Type Vulture = new Type("Vulture", true);
        public static readonly Type KingVulture = new Type("KingVulture", true);
        public static readonly Type TubeWorm = new Type("TubeWorm", true);
        public static readonly Type Scavenger = new Type("Scavenger", true);
        public static readonly Type CicadaA = new Type("CicadaA", true);
        public static readonly Type LanternMouse = new Type("LanternMouse", true);
        public static readonly Type BigSpider = new Type("BigSpider", true);
        public static readonly Type EggBug = new Type("EggBug", true);
        public static readonly Type JetFish = new Type("JetFish", true);
        public static readonly Type BigEel = new Type("BigEel", true);
        public static readonly Type Centipede = new Type("Centipede", true);
        public static readonly Type BigNeedleWorm = new Type("BigNeedleWorm", true);
        public static readonly Type DaddyLongLegs = new Type("DaddyLongLegs", true);
        public static readonly Type SmallNeedleWorm = new Type("SmallNeedleWorm", true);
        public static readonly Type DropBug = new Type("DropBug", true);
        public static readonly Type RedCentipede = new Type("RedCentipede", true);
        public static readonly Type TentaclePlant = new Type("TentaclePlant", true);
        public static readonly Type Hazer = new Type("Hazer", true);

        public Type(string value, bool register = false) : base(value, register)
        {
        }
    }

    public struct Relationship
    {
        public Type type;
        public float intensity;

        public Relationship(Type type, float intensity)
        {
            this.type = type;
            this.intensity = intensity;
        }

        public enum Type
        {
            Ignores,
            Eats,
            Afraid,
            AgressiveRival,
            SocialDependent
        }
    }
}

public static class StaticWorld
{
    public static CreatureTemplate[] creatureTemplates;

    public static void InitStaticWorld()
    {
        HookEndpoint.Fold<On.StaticWorld.orig_InitStaticWorld>(On.StaticWorld.InitStaticWorld, () => BuildCreatureTemplates())();
    }

    /// <summary>
    /// One template per type the game itself declares, in the order of their indices (they are
    /// registered first); lizard breeds come from LizardBreeds with the lizard template as ancestor.
    /// </summary>
    private static void BuildCreatureTemplates()
    {
        List<CreatureTemplate> templates = new List<CreatureTemplate>();
        CreatureTemplate lizardTemplate = null;
        foreach (FieldInfo field in typeof(CreatureTemplate.Type).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            CreatureTemplate.Type type = (CreatureTemplate.Type)field.GetValue(null);
            // The pink, blue and green templates reach BreedTemplate as null here, so a hook that
            // copies values from them gets nothing; the game passes in the breed templates it has
            // already built.
            CreatureTemplate template = type == CreatureTemplate.Type.GreenLizard || type == CreatureTemplate.Type.BlueLizard
                ? LizardBreeds.BreedTemplate(type, lizardTemplate, null, null, null)
                : new CreatureTemplate(type, null, new List<TileTypeResistance>(), new List<TileConnectionResistance>(), new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Ignores, 0f));
            if (type == CreatureTemplate.Type.LizardTemplate)
            {
                lizardTemplate = template;
            }
            templates.Add(template);
        }
        creatureTemplates = templates.ToArray();
    }

    public static CreatureTemplate GetCreatureTemplate(CreatureTemplate.Type type) => creatureTemplates[(int)type];

    public static void EstablishRelationship(CreatureTemplate.Type a, CreatureTemplate.Type b, CreatureTemplate.Relationship relationship)
    {
        GetCreatureTemplate(a).relationships[(int)b] = relationship;
    }
}

public class LizardBreedParams : BreedParameters
{
    public Color standardColor;
    public float baseSpeed = 4f;
    public SpeedMultiplier[] terrainSpeeds = Enumerable.Repeat(new SpeedMultiplier(1f, 1f, 1f, 1f), Enum.GetValues(typeof(AItile.Accessibility)).Length).ToArray();
    public int[] headGraphics = new int[5];
    public int biteDelay = 10;
    public float biteInFront = 10f;
    public float biteRadBonus;
    public float biteHomingSpeed = 1f;
    public float biteChance = 0.5f;
    public float attemptBiteRadius = 90f;
    public float getFreeBiteChance = 0.5f;
    public float biteDamage = 1f;
    public float biteDamageChance = 0.5f;
    public float loungeTendensy = 0.2f;
    public int tailSegments = 7;
    public float tailLengthFactor = 1f;
    public float floorLeverage = 1f;
    public int regainFootingCounter = 10;
    public float stepLength = 0.5f;
    public float liftFeet;
    public float feetDown;
    public float noGripSpeed = 0.2f;
    public float limbSpeed = 6f;
    public float limbQuickness = 0.5f;
    public int limbGripDelay = 1;
    public float toughness = 1f;

    public class SpeedMultiplier
    {
        public float horizontal;
        public float up;
        public float down;
        public float climbing;

        public SpeedMultiplier(float horizontal, float up, float down, float climbing)
        {
            this.horizontal = horizontal;
            this.up = up;
            this.down = down;
            this.climbing = climbing;
        }
    }
}

public static class LizardBreeds
{
    public static CreatureTemplate BreedTemplate(CreatureTemplate.Type type, CreatureTemplate lizardAncestor, CreatureTemplate pinkTemplate, CreatureTemplate blueTemplate, CreatureTemplate greenTemplate)
    {
        return HookEndpoint.Fold<On.LizardBreeds.orig_BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate>(On.LizardBreeds.BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate, (t, ancestor, pink, blue, green) => BreedTemplateBody(t, ancestor))(type, lizardAncestor, pinkTemplate, blueTemplate, greenTemplate);
    }

    /// <summary>
    /// The Green Lizard is slow and tough, the Blue Lizard quick and frail.
    /// </summary>
    private static CreatureTemplate BreedTemplateBody(CreatureTemplate.Type type, CreatureTemplate lizardAncestor)
    {
        LizardBreedParams breed = new LizardBreedParams();
        if (type == CreatureTemplate.Type.GreenLizard)
        {
            breed.standardColor = new Color(0.2f, 1f, 0f);
            breed.baseSpeed = 3.2f;
            breed.toughness = 5f;
        }
        else if (type == CreatureTemplate.Type.BlueLizard)
        {
            breed.standardColor = new Color(0f, 0.5f, 1f);
            breed.baseSpeed = 4.8f;
            breed.toughness = 0.7f;
        }
        CreatureTemplate template = new CreatureTemplate(type, lizardAncestor, new List<TileTypeResistance>(), new List<TileConnectionResistance>(), new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Ignores, 0f));
        template.breedParameters = breed;
        template.baseDamageResistance = breed.toughness;
        template.baseStunResistance = breed.toughness;
        return template;
    }
}

public struct EntityID
{
    public int number;

    public EntityID(int number)
    {
        this.number = number;
    }

    public int RandomSeed => this.number;
}

public class World
{
    public RainWorldGame game;

    public World(RainWorldGame game)
    {
        this.game = game;
    }
}

public class AbstractWorldEntity
{
    public World world;
    public WorldCoordinate pos;
    public EntityID ID;
}

public class AbstractPhysicalObject : AbstractWorldEntity
{
    public AbstractObjectType type;
    public PhysicalObject realizedObject;
    public List<AbstractObjectStick> stuckObjects = new List<AbstractObjectStick>();

    public virtual void Realize()
    {
    }

    public enum AbstractObjectType
    {
        Creature
    }

    public class AbstractObjectStick
    {
        public AbstractPhysicalObject A;
        public AbstractPhysicalObject B;
    }
}

public class AbstractCreature : AbstractPhysicalObject
{
    public CreatureTemplate creatureTemplate;
    public Personality personality;
    public bool InDen;

    public AbstractCreature(World world, CreatureTemplate creatureTemplate, WorldCoordinate pos, EntityID ID)
    {
        this.world = world;
        this.creatureTemplate = creatureTemplate;
        this.pos = pos;
        this.ID = ID;
        this.type = AbstractObjectType.Creature;
        this.personality.energy = (float)new System.Random(ID.RandomSeed).NextDouble();
    }

    public Creature realizedCreature
    {
        get
        {
            return this.realizedObject as Creature;
        }
        set
        {
            this.realizedObject = value;
        }
    }

    public override void Realize()
    {
        HookEndpoint.Fold<On.AbstractCreature.orig_Realize>(On.AbstractCreature.Realize, self => self.RealizeBody())(this);
    }

    /// <summary>
    /// Lizard breeds become a Lizard, every other type a plain Creature; then the AI starts.
    /// </summary>
    private void RealizeBody()
    {
        if (this.realizedCreature != null)
        {
            return;
        }
        this.realizedCreature = this.creatureTemplate.TopAncestor().type == CreatureTemplate.Type.LizardTemplate ? new Lizard(this, this.world) : new Creature(this, this.world);
        this.InitiateAI();
    }

    public void InitiateAI()
    {
        if (this.realizedCreature is Lizard)
        {
            new LizardAI(this, this.world);
        }
    }

    public struct Personality
    {
        public float energy;
    }
}

public class UpdatableAndDeletable
{
    public Room room;
    public bool slatedForDeletetion;

    public virtual void Update(bool eu)
    {
    }

    public virtual void Destroy()
    {
        this.slatedForDeletetion = true;
    }
}

public class BodyChunk
{
    public Vector2 pos;
    public float rad;

    public BodyChunk(Vector2 pos, float rad)
    {
        this.pos = pos;
        this.rad = rad;
    }
}

public class PhysicalObject : UpdatableAndDeletable
{
    public BodyChunk[] bodyChunks;
    public GraphicsModule graphicsModule;

    public BodyChunk firstChunk => this.bodyChunks[0];

    public virtual void InitiateGraphicsModule()
    {
    }

    /// <summary>
    /// Only the graphics module updates here. No body-chunk physics runs, so chunks never move,
    /// fall or collide, unlike the game's PhysicalObject, whose update moves its chunks.
    /// </summary>
    public override void Update(bool eu)
    {
        this.graphicsModule?.Update();
    }

    public class Appendage
    {
        public class Pos
        {
        }
    }
}

public class CreatureState
{
}

public class HealthState : CreatureState
{
    public float health = 1f;
}

public class Creature : PhysicalObject
{
    public AbstractCreature abstractCreature;
    public Grasp[] grasps = new Grasp[1];
    public bool dead;
    public CreatureState State = new HealthState();

    public Creature(AbstractCreature abstractCreature, World world) : this(abstractCreature, world, 1)
    {
    }

    /// <summary>
    /// Its body chunks start in the middle of the creature's tile.
    /// </summary>
    protected Creature(AbstractCreature abstractCreature, World world, int chunkCount)
    {
        this.abstractCreature = abstractCreature;
        Vector2 start = new Vector2(abstractCreature.pos.x * 20f + 10f, abstractCreature.pos.y * 20f + 10f);
        this.bodyChunks = Enumerable.Range(0, chunkCount).Select(i => new BodyChunk(start, 8f)).ToArray();
    }

    public CreatureTemplate Template => this.abstractCreature.creatureTemplate;

    public BodyChunk mainBodyChunk => this.bodyChunks[0];

    /// <summary>
    /// The damage, divided by the template's damage resistance, comes off the health; at 0 it dies.
    /// </summary>
    public virtual void Violence(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos onAppendagePos, DamageType type, float damage, float stunBonus)
    {
        // The stun bonus, damage type, momentum and hit chunk are ignored here, and nothing is
        // stunned or pushed. The game's Creature.Violence also stuns the creature and applies the
        // momentum to the hit chunk.
        HealthState health = this.State as HealthState;
        health.health -= damage / this.Template.baseDamageResistance;
        if (health.health <= 0f)
        {
            this.Die();
        }
    }

    public void Die()
    {
        this.dead = true;
    }

    public void ReleaseGrasp(int grasp)
    {
        this.grasps[grasp] = null;
    }

    public override void Update(bool eu)
    {
        this.abstractCreature.pos = this.room.GetWorldCoordinate(this.mainBodyChunk.pos);
        base.Update(eu);
    }

    public class Grasp
    {
        public Creature grabber;
        public PhysicalObject grabbed;

        public Grasp(Creature grabber, PhysicalObject grabbed)
        {
            this.grabber = grabber;
            this.grabbed = grabbed;
        }
    }

    public enum DamageType
    {
        Blunt,
        Stab,
        Bite,
        Water,
        Explosion,
        Electric
    }
}

public class Lizard : Creature
{
    public LizardAI AI;
    public Color effectColor;
    public LizardJumpModule jumpModule;
    public float spawnDataEvil;
    public LizardVoice voice;

    public Lizard(AbstractCreature abstractCreature, World world) : base(abstractCreature, world, 3)
    {
        HookEndpoint.Fold<On.Lizard.orig_ctor>(On.Lizard.ctor, (self, creature, w) => self.Construct())(this, abstractCreature, world);
    }

    private void Construct()
    {
        this.effectColor = (this.Template.breedParameters as LizardBreedParams).standardColor;
        this.voice = new LizardVoice(this);
    }

    public override void InitiateGraphicsModule()
    {
        if (this.graphicsModule == null)
        {
            this.graphicsModule = new LizardGraphics(this);
        }
    }

    /// <summary>
    /// Runs the AI, takes the jump the host chose, and now and then speaks.
    /// </summary>
    public override void Update(bool eu)
    {
        this.AI?.Update();
        if (this.jumpModule?.actOnJump != null)
        {
            this.jumpModule.Jump();
            this.jumpModule.actOnJump = null;
        }
        if (!this.dead)
        {
            this.voice.Update();
        }
        base.Update(eu);
    }
}

public class LizardVoice
{
    public Lizard lizard;

    public LizardVoice(Lizard lizard)
    {
        this.lizard = lizard;
    }

    /// <summary>
    /// The game's own breeds' clips are not here, so their voice is silent.
    /// </summary>
    public SoundID GetMyVoiceTrigger()
    {
        return HookEndpoint.Fold<On.LizardVoice.orig_GetMyVoiceTrigger>(On.LizardVoice.GetMyVoiceTrigger, self => SoundID.None)(this);
    }

    public void Update()
    {
        if (UnityEngine.Random.value < 0.01f)
        {
            SoundID trigger = this.GetMyVoiceTrigger();
            if (trigger != SoundID.None)
            {
                this.lizard.room.PlaySound(trigger, this.lizard.mainBodyChunk.pos, 1f, 1f);
            }
        }
    }
}

public class LizardJumpModule
{
    public Lizard lizard;
    public JumpFinder actOnJump;

    public LizardJumpModule(Lizard lizard)
    {
        this.lizard = lizard;
    }

    public Room room => this.lizard.room;

    /// <summary>
    /// The jump finder and the game's own jump physics are not rebuilt: the host sets actOnJump.
    /// </summary>
    public void Jump()
    {
        HookEndpoint.Fold<On.LizardJumpModule.orig_Jump>(On.LizardJumpModule.Jump, self => { })(this);
    }

    public class JumpFinder
    {
        public JumpInstruction bestJump;
    }

    public class JumpInstruction
    {
        public float power;
        public PathFinder.PathingCell goalCell;
    }
}

public class AIModule
{
    public virtual float Utility() => 0f;

    public virtual void Update()
    {
    }
}

public class ArtificialIntelligence
{
    public AbstractCreature creature;
    public PathFinder pathFinder;
    public Tracker tracker;
    public UtilityComparer utilityComparer = new UtilityComparer();
    public List<AIModule> modules = new List<AIModule>();

    public void AddModule(AIModule module)
    {
        this.modules.Add(module);
    }

    public virtual void Update()
    {
        foreach (AIModule module in this.modules)
        {
            module.Update();
        }
    }
}

public class UtilityComparer
{
    private readonly List<(AIModule module, float weight, float exponent)> compared = new List<(AIModule module, float weight, float exponent)>();

    /// <summary>
    /// The smoother is dropped, so HighestUtilityModule compares raw utilities on every call; the
    /// game's comparer smooths each module's utility first.
    /// </summary>
    public void AddComparedModule(AIModule module, object smoother, float weight, float exponent)
    {
        this.compared.Add((module, weight, exponent));
    }

    /// <summary>
    /// The module whose utility, raised to its exponent and times its weight, is highest; null when
    /// none is above 0.
    /// </summary>
    public AIModule HighestUtilityModule()
    {
        AIModule best = null;
        float bestUtility = 0f;
        foreach ((AIModule module, float weight, float exponent) in this.compared)
        {
            float utility = Mathf.Pow(module.Utility(), exponent) * weight;
            if (utility > bestUtility)
            {
                best = module;
                bestUtility = utility;
            }
        }
        return best;
    }
}

/// <summary>
/// The stand-in's pathing: every accessible tile of the creature's own room can be reached and left.
/// </summary>
public class PathFinder
{
    public ArtificialIntelligence AI;

    public PathFinder(ArtificialIntelligence AI)
    {
        this.AI = AI;
    }

    public bool CoordinateReachable(WorldCoordinate coord)
    {
        Room room = this.AI.creature.realizedCreature.room;
        return coord.room == room.abstractRoom.index && room.aimap.TileAccessibleToCreature(coord.Tile, this.AI.creature.creatureTemplate);
    }

    public bool CoordinatePossibleToGetBackFrom(WorldCoordinate coord) => this.CoordinateReachable(coord);

    public class PathingCell
    {
        public WorldCoordinate worldCoordinate;

        public PathingCell(WorldCoordinate worldCoordinate)
        {
            this.worldCoordinate = worldCoordinate;
        }
    }
}

/// <summary>
/// One representation per other creature in the room, with this creature's relationship toward it.
/// </summary>
public class Tracker : AIModule
{
    public ArtificialIntelligence AI;
    private readonly List<CreatureRepresentation> creatures = new List<CreatureRepresentation>();

    public Tracker(ArtificialIntelligence AI)
    {
        this.AI = AI;
    }

    public int CreaturesCount => this.creatures.Count;

    public CreatureRepresentation GetRep(int index) => this.creatures[index];

    public override void Update()
    {
        Creature self = this.AI.creature.realizedCreature;
        // The list is rebuilt from every creature in the room on each update, so all of them are
        // known at once and none is ever lost. The game's tracker learns of creatures through the
        // AI's senses and keeps them between updates.
        this.creatures.Clear();
        foreach (Creature other in self.room.updateList.OfType<Creature>().Where(other => other != self))
        {
            this.creatures.Add(new CreatureRepresentation { representedCreature = other.abstractCreature, dynamicRelationship = new DynamicRelationship { currentRelationship = self.Template.relationships[(int)other.Template.type] } });
        }
    }

    public class CreatureRepresentation
    {
        public AbstractCreature representedCreature;
        public DynamicRelationship dynamicRelationship;

        public WorldCoordinate BestGuessForPosition() => this.representedCreature.pos;
    }

    public class DynamicRelationship
    {
        public CreatureTemplate.Relationship currentRelationship;
    }
}

public class LizardAI : ArtificialIntelligence
{
    public Lizard lizard;
    public Behavior behavior = Behavior.Idle;
    public LurkTracker lurkTracker;

    public LizardAI(AbstractCreature creature, World world)
    {
        HookEndpoint.Fold<On.LizardAI.orig_ctor>(On.LizardAI.ctor, (self, c, w) => self.Construct(c))(this, creature, world);
    }

    private void Construct(AbstractCreature creature)
    {
        this.creature = creature;
        this.lizard = creature.realizedCreature as Lizard;
        this.lizard.AI = this;
        this.pathFinder = new PathFinder(this);
        this.tracker = new Tracker(this);
        this.AddModule(this.tracker);
    }

    /// <summary>
    /// A dead lizard does nothing. Else its modules update, and it lurks while the lurk tracker has
    /// the highest weighted utility.
    /// </summary>
    public override void Update()
    {
        if (this.lizard.dead)
        {
            this.behavior = Behavior.Idle;
            return;
        }
        base.Update();
        this.behavior = this.utilityComparer.HighestUtilityModule() is LurkTracker ? Behavior.Lurk : Behavior.Idle;
    }

    public enum Behavior
    {
        Idle,
        Lurk
    }

    public class LurkTracker : AIModule
    {
        public LizardAI AI;
        public Lizard lizard;
        public WorldCoordinate lurkPosition;

        public LurkTracker(LizardAI AI, Lizard lizard)
        {
            this.AI = AI;
            this.lizard = lizard;
        }

        /// <summary>
        /// The game's own breeds do not lurk in the stand-in.
        /// </summary>
        public override float Utility()
        {
            return HookEndpoint.Fold<On.LizardAI.LurkTracker.orig_Utility>(On.LizardAI.LurkTracker.Utility, self => 0f)(this);
        }

        /// <summary>
        /// For the game's own breeds, the less seen a tile is, the better it hides them.
        /// </summary>
        public float LurkPosScore(WorldCoordinate testLurkPos)
        {
            return HookEndpoint.Fold<On.LizardAI.LurkTracker.orig_LurkPosScore>(On.LizardAI.LurkTracker.LurkPosScore, (self, pos) => -self.lizard.room.aimap.getAItile(pos).visibility)(this, testLurkPos);
        }

        /// <summary>
        /// Scores every tile of the room and keeps the best as the lurk position.
        /// </summary>
        public override void Update()
        {
            Room room = this.lizard.room;
            float best = float.MinValue;
            for (int x = 0; x < room.TileWidth; x++)
            {
                for (int y = 0; y < room.TileHeight; y++)
                {
                    WorldCoordinate coord = new WorldCoordinate(room.abstractRoom.index, x, y, -1);
                    float score = this.LurkPosScore(coord);
                    if (score > best)
                    {
                        best = score;
                        this.lurkPosition = coord;
                    }
                }
            }
        }
    }
}
