/*
 * Checks how the reaper is drawn and heard: sprite colour and container in shadow mode, cosmetics
 * chosen by spawn ID, the effect of ShootOutRags on its rags, and the pink voice clips. Sprites
 * are read from the camera's sprite leaser for the lizard's graphics module after DrawUpdate is
 * called directly.
 */
using System.Linq;
using LizardCosmetics;
using ReaperLizard;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LooksTests
    {
        /// <summary>
        /// While shadowMode is set, every sprite must take one shared near-black colour and sit in
        /// the Shadows container. Clearing the flag must move every sprite back to Midground and
        /// change every red channel on the next DrawUpdate.
        /// </summary>
        [Fact]
        public void ShadowModeDrawsNearBlackInShadowsAndColoursComeBackAfter()
        {
            Room room = Host.NewRoom();
            ReapingLizard lizard = Host.SpawnReaper(room);
            RoomCamera camera = room.game.cameras[0];
            RoomCamera.SpriteLeaser sLeaser = camera.spriteLeasers.Single(leaser => leaser.drawableObject == lizard.graphicsModule);
            lizard.shadowMode = true;
            camera.DrawUpdate(1f);
            Assert.All(sLeaser.sprites, sprite => Assert.Equal((0.003921569f, 0f, 0f), (sprite.color.r, sprite.color.g, sprite.color.b)));
            Assert.All(sLeaser.sprites, sprite => Assert.Same(camera.ReturnFContainer("Shadows"), sprite.container));
            lizard.shadowMode = false;
            camera.DrawUpdate(1f);
            Assert.All(sLeaser.sprites, sprite => Assert.NotEqual(0.003921569f, sprite.color.r));
            Assert.All(sLeaser.sprites, sprite => Assert.Same(camera.ReturnFContainer("Midground"), sprite.container));
        }

        /// <summary>
        /// Two reapers spawned with 11 must carry the same cosmetic types in the same order, with
        /// AxolotlGills among them. Each rag point's third slot is zeroed, and ShootOutRags(2,
        /// (1,0)) must then set it to (1,2) for every point, whatever that point's position.
        /// </summary>
        [Fact]
        public void CosmeticsFollowTheIDAndShootOutRagsPushesEveryRagPoint()
        {
            LizardGraphics graphics = (LizardGraphics)Host.SpawnReaper(Host.NewRoom(), 11).graphicsModule;
            LizardGraphics twin = (LizardGraphics)Host.SpawnReaper(Host.NewRoom(), 11).graphicsModule;
            Assert.Contains(graphics.cosmetics, cosmetic => cosmetic is AxolotlGills);
            Assert.Equal(graphics.cosmetics.Select(cosmetic => cosmetic.GetType()), twin.cosmetics.Select(cosmetic => cosmetic.GetType()));
            LizardGhostRags rags = Assert.Single(graphics.cosmetics.OfType<LizardGhostRags>());
            ReapingLizard lizard = (ReapingLizard)graphics.lizard;
            foreach (Vector2[,] rag in rags.rags.segments)
            {
                for (int k = 0; k < rag.GetLength(0); k++)
                {
                    // The points are stacked 10 units apart above the first chunk, so each point
                    // starts from a different place.
                    rag[k, 0] = lizard.firstChunk.pos + new Vector2(0f, 10f * (k + 1));
                    rag[k, 2] = default(Vector2);
                }
            }
            lizard.ShootOutRags(2f, new Vector2(1f, 0f));
            Assert.All(rags.rags.segments, rag => Assert.All(Enumerable.Range(0, rag.GetLength(0)), k => Assert.Equal(new Vector2(1f, 2f), rag[k, 2])));
        }

        /// <summary>
        /// The voice must pick a Pink lizard clip while the loader marks its triggers as working,
        /// and must return SoundID.None once every entry of workingTriggers is false.
        /// </summary>
        [Fact]
        public void VoiceUsesThePinkClipsTheLoaderHas()
        {
            ReapingLizard lizard = Host.SpawnReaper(Host.NewRoom());
            bool[] working = lizard.abstractCreature.world.game.soundLoader.workingTriggers;
            Assert.StartsWith("Lizard_Voice_Pink_", lizard.voice.GetMyVoiceTrigger().value);
            for (int i = 0; i < working.Length; i++)
            {
                working[i] = false;
            }
            Assert.Equal(SoundID.None, lizard.voice.GetMyVoiceTrigger());
        }
    }
}
