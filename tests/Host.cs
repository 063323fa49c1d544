using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BepInEx;
using BepInEx.Bootstrap;
using ReaperLizard;
using Xunit;

// Every Apply() adds its hooks again and the game's state is static, so the plugin is loaded once
// and no two tests run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Plays the host's part once for the whole run, as the game does: BepInEx loads and enables the
    /// plugin, then the game builds its creature table. Each test makes its own room.
    /// </summary>
    internal static class Host
    {
        public static List<BaseUnityPlugin> Plugins;

        [ModuleInitializer]
        internal static void Start()
        {
            Plugins = Chainloader.LoadPlugins(typeof(EnumExt_ReaperLizard).Assembly);
            StaticWorld.InitStaticWorld();
        }

        /// <summary>
        /// A room of five open rows over the floor, with a slope at (1, 1) and a pole at (6, 1).
        /// </summary>
        public static Room NewRoom(bool arena = true)
        {
            RainWorldGame game = new RainWorldGame(arena);
            Room room = new Room(game, 0,
                "##############################",
                "#............................#",
                "#............................#",
                "#............................#",
                "#............................#",
                "#/....|......................#",
                "##############################");
            game.cameras[0].room = room;
            return room;
        }

        public static AbstractCreature Spawn(Room room, CreatureTemplate.Type type, int x, int id)
        {
            AbstractCreature creature = new AbstractCreature(new World(room.game), StaticWorld.GetCreatureTemplate(type), new WorldCoordinate(0, x, 1, -1), new EntityID(id));
            creature.Realize();
            room.AddObject(creature.realizedCreature);
            return creature;
        }

        public static ReapingLizard SpawnReaper(Room room, int id = 7)
        {
            return (ReapingLizard)Spawn(room, EnumExt_ReaperLizard.ReaperLizard, 3, id).realizedCreature;
        }
    }
}
