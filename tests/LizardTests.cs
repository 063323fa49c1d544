/*
 * Tests the reaper lizard's template, realization, lurk scoring, jump module, delayed damage,
 * healing by eating and shadow mode. Each test builds a fresh room through Host, spawns a reaper
 * into it, and then drives it directly with Update, Jump, Violence or room.game.Update before
 * checking the state that results. No test depends on another, because each one creates its own
 * room and creatures.
 */
using System.Linq;
using ReaperLizard;
using RWCustom;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LizardTests
    {
        /// <summary>
        /// The reaper's damage resistance is tied to the green lizard's toughness, so changing the
        /// green breed's toughness also changes the value this test expects.
        /// </summary>
        [Fact]
        public void BreedCarriesItsStatsOverTheGreenLizard()
        {
            CreatureTemplate reaper = StaticWorld.GetCreatureTemplate(EnumExt_ReaperLizard.ReaperLizard);
            LizardBreedParams breed = (LizardBreedParams)reaper.breedParameters;
            LizardBreedParams green = (LizardBreedParams)StaticWorld.GetCreatureTemplate(CreatureTemplate.Type.GreenLizard).breedParameters;
            Assert.Equal(6.7f, breed.baseSpeed);
            Assert.Equal((0.7f, 0.3f, 0f), (breed.standardColor.r, breed.standardColor.g, breed.standardColor.b));
            Assert.Equal(green.toughness * 2f, reaper.baseDamageResistance);
            Assert.Equal("ReaperLizard", reaper.name);
        }

        /// <summary>
        /// Calling Realize on a creature that is already realized must keep the same ReapingLizard
        /// instance. The last assert spawns a second reaper in a new non-arena room with the same
        /// final argument 7 and expects the same effect colour.
        /// </summary>
        [Fact]
        public void RealizeBuildsAReapingLizardOnceWithItsAIAndColourByID()
        {
            Room room = Host.NewRoom(arena: true);
            AbstractCreature creature = Host.Spawn(room, EnumExt_ReaperLizard.ReaperLizard, 3, 7);
            ReapingLizard lizard = Assert.IsType<ReapingLizard>(creature.realizedCreature);
            creature.Realize();
            Assert.Same(lizard, creature.realizedCreature);
            Assert.NotNull(lizard.AI.lurkTracker);
            Assert.NotNull(lizard.jumpModule);
            Assert.Equal(0.7f, lizard.spawnDataEvil);
            Assert.Equal(lizard.effectColor, Host.SpawnReaper(Host.NewRoom(), 7).effectColor);
        }

        /// <summary>
        /// A score of -100000 marks a rejected lurk position. Tiles 1 and 6 on row 1 must get that
        /// score and tile 15 must not. One room.Update must be enough to put the AI into Lurk, and
        /// the lurkPosition it chose must itself score above the rejection value.
        /// </summary>
        [Fact]
        public void LurkScoreRejectsSlopesAndPolesAndTheLizardLurksOnAnAcceptedTile()
        {
            Room room = Host.NewRoom();
            ReapingLizard lizard = Host.SpawnReaper(room);
            LizardAI.LurkTracker tracker = lizard.AI.lurkTracker;
            Assert.Equal(-100000f, tracker.LurkPosScore(new WorldCoordinate(0, 1, 1, -1)));
            Assert.Equal(-100000f, tracker.LurkPosScore(new WorldCoordinate(0, 6, 1, -1)));
            Assert.True(tracker.LurkPosScore(new WorldCoordinate(0, 15, 1, -1)) > -100000f);
            room.Update();
            Assert.Equal(LizardAI.Behavior.Lurk, lizard.AI.behavior);
            Assert.True(tracker.LurkPosScore(tracker.lurkPosition) > -100000f);
        }

        /// <summary>
        /// The first Jump call, made before actOnJump is set, must play no sound. With a JumpFinder
        /// whose best jump targets tile (20,1), every body chunk must be placed at that tile's
        /// middle and exactly one sound must be played, chosen by the jump's power.
        /// </summary>
        [Theory]
        [InlineData(0.9f, "Cyan_Lizard_Powerful_Jump")]
        [InlineData(0.5f, "Cyan_Lizard_Medium_Jump")]
        [InlineData(0.1f, "Cyan_Lizard_Small_Jump")]
        public void JumpWarpsToTheGoalWithSparksAndTheSoundOfItsPower(float power, string sound)
        {
            Room room = Host.NewRoom();
            ReapingLizard lizard = Host.SpawnReaper(room);
            lizard.jumpModule.Jump();
            Assert.Empty(room.playedSounds);
            WorldCoordinate goal = new WorldCoordinate(0, 20, 1, -1);
            lizard.jumpModule.actOnJump = new LizardJumpModule.JumpFinder { bestJump = new LizardJumpModule.JumpInstruction { power = power, goalCell = new PathFinder.PathingCell(goal) } };
            lizard.jumpModule.Jump();
            Assert.All(lizard.bodyChunks, chunk => Assert.Equal(room.MiddleOfTile(goal), chunk.pos));
            // Six Sparks are expected per body chunk, so with three chunks the room's update list
            // must hold 18 Sparks.
            Assert.Equal(lizard.bodyChunks.Length * 6, room.updateList.OfType<Spark>().Count());
            Assert.Equal(sound, room.playedSounds.Single().value);
        }

        /// <summary>
        /// A lurk target on row 5 must leave the lizard on tile (3,1). A target on row 1 must move
        /// the first chunk exactly to that tile's middle. Behavior is set back to Lurk before each
        /// Update so that both cases start from the same state.
        /// </summary>
        [Fact]
        public void LurkingItLeapsOnlyToAFloorBackedTileFarAway()
        {
            Room room = Host.NewRoom();
            ReapingLizard lizard = Host.SpawnReaper(room);
            lizard.AI.behavior = LizardAI.Behavior.Lurk;
            lizard.AI.lurkTracker.lurkPosition = new WorldCoordinate(0, 20, 5, -1);
            lizard.Update(false);
            Assert.Equal(new IntVector2(3, 1), room.GetTilePosition(lizard.firstChunk.pos));
            lizard.AI.behavior = LizardAI.Behavior.Lurk;
            lizard.AI.lurkTracker.lurkPosition = new WorldCoordinate(0, 20, 1, -1);
            lizard.Update(false);
            Assert.Equal(room.MiddleOfTile(new IntVector2(20, 1)), lizard.firstChunk.pos);
        }

        /// <summary>
        /// Violence must change nothing for 100 updates, and the 101st update applies the damage
        /// scaled by the template's base damage resistance. For example, with a resistance of 2,
        /// damage of 1 leaves the health at 0.5.
        /// </summary>
        [Fact]
        public void HitLandsAHundredUpdatesLate()
        {
            ReapingLizard lizard = Host.SpawnReaper(Host.NewRoom());
            HealthState state = (HealthState)lizard.State;
            lizard.Violence(null, null, lizard.firstChunk, null, Creature.DamageType.Bite, 1f, 0f);
            for (int i = 0; i < 100; i++)
            {
                lizard.Update(false);
            }
            Assert.Equal(1f, state.health);
            lizard.Update(false);
            Assert.Equal(1f - 1f / lizard.Template.baseDamageResistance, state.health);
        }

        /// <summary>
        /// Health starts at 0.6. The first dead slugcat adds 0.25 to reach 0.85, and the second
        /// would reach 1.1 but is capped at 1. Each eating loop stops when the grasp is released or
        /// after 1000 updates, so a lizard that never finishes eating fails the asserts instead of
        /// hanging the test.
        /// </summary>
        [Fact]
        public void EatingDeadPreyHealsByAQuarterUpToFull()
        {
            Room room = Host.NewRoom();
            ReapingLizard lizard = Host.SpawnReaper(room);
            HealthState state = (HealthState)lizard.State;
            state.health = 0.6f;
            foreach (float expected in new[] { 0.85f, 1f })
            {
                Creature prey = Host.Spawn(room, CreatureTemplate.Type.Slugcat, 4, 1).realizedCreature;
                prey.Die();
                lizard.grasps[0] = new Creature.Grasp(lizard, prey);
                for (int i = 0; i < 1000 && lizard.grasps[0] != null; i++)
                {
                    lizard.Update(false);
                }
                Assert.Null(lizard.grasps[0]);
                Assert.True(prey.slatedForDeletetion);
                // Comparing to five decimal places absorbs float rounding in 0.6 + 0.25.
                Assert.Equal(expected, state.health, 5);
            }
        }

        /// <summary>
        /// Three game updates must put an idle reaper into shadow mode and add exactly one
        /// PumpkinSuit to the room. After Die, three more updates must end shadow mode and slate
        /// that suit for deletion.
        /// </summary>
        [Fact]
        public void LurkingItTurnsToShadowWithAPumpkinUntilItDies()
        {
            Room room = Host.NewRoom();
            ReapingLizard lizard = Host.SpawnReaper(room);
            for (int i = 0; i < 3; i++)
            {
                room.game.Update();
            }
            Assert.True(lizard.shadowMode);
            PumpkinSuit pumpkin = Assert.Single(room.updateList.OfType<PumpkinSuit>());
            lizard.Die();
            for (int i = 0; i < 3; i++)
            {
                room.game.Update();
            }
            Assert.False(lizard.shadowMode);
            Assert.True(pumpkin.slatedForDeletetion);
        }
    }
}
