/*
 * Checks the filming keys by stepping the stub game frame by frame: Tap presses a key for one
 * update and releases it over the next, so GetKeyDown is true in exactly one frame. One test
 * toggles the free camera, checks its screen-sized steps and the screenshot files it leaves, then
 * toggles it off; the other pauses and resumes the one worm of a void-sea scene with X and checks
 * its drawn sprite while paused.
 */
using System.IO;
using System.Linq;
using ReaperLizard;
using UnityEngine;
using VoidSea;
using Xunit;

namespace Tests
{
    public class FilmTests
    {
        private static void Tap(RainWorldGame game, KeyCode key)
        {
            Input.Press(key);
            game.Update();
            Input.Release(key);
            game.Update();
        }

        [Fact]
        public void FreeCameraStepsByScreensAndShootsEachVisitedScreen()
        {
            RainWorldGame game = Host.NewRoom().game;
            RoomCamera camera = game.cameras[0];
            // Screenshots go to relative file names, so the process-wide working folder is moved
            // to a fresh temp folder to collect them and put back in finally.
            string folder = Directory.CreateTempSubdirectory().FullName;
            string workingFolder = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(folder);
            try
            {
                Tap(game, KeyCode.LeftShift);
                Tap(game, KeyCode.D);
                // One D tap moves the camera by one full 1366-pixel screen width; the W tap below
                // adds one 768-pixel screen height.
                Assert.Equal(new Vector2(1366f, 0f), camera.pos);
                Tap(game, KeyCode.W);
                Assert.Equal(new Vector2(1366f, 768f), camera.pos);
                Tap(game, KeyCode.Backspace);
                // Forty plain frames give the shooting run time to finish; the folder must then
                // hold exactly these two files.
                for (int i = 0; i < 40; i++)
                {
                    game.Update();
                }
                Assert.Equal(new[] { "x0y0.png", "x0y1.png" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(name => name));
                Tap(game, KeyCode.LeftShift);
                Assert.False(WormFilm.freeCam);
            }
            finally
            {
                Directory.SetCurrentDirectory(workingFolder);
            }
        }

        [Fact]
        public void XPausesTheOneWormOfTheVoidSea()
        {
            Room room = Host.NewRoom();
            RoomCamera camera = room.game.cameras[0];
            VoidSeaScene scene = new VoidSeaScene(room);
            room.AddObject(scene);
            VoidWorm worm = Assert.Single(scene.worms);
            Assert.Equal(1f, camera.voidSeaGoldFilter);
            room.game.Update();
            Input.Press(KeyCode.X);
            room.game.Update();
            Input.Release(KeyCode.X);
            float pausedAt = worm.pos.x;
            room.game.Update();
            Assert.Equal(pausedAt, worm.pos.x);
            camera.DrawUpdate(0.5f);
            // While paused, the worm's first sprite sits exactly at its position minus the
            // camera's, even with a timeStacker of 0.5.
            Assert.Equal(worm.pos.x - camera.pos.x, camera.spriteLeasers.Single(leaser => leaser.drawableObject == worm).sprites[0].x);
            Input.Press(KeyCode.X);
            room.game.Update();
            Input.Release(KeyCode.X);
            Assert.NotEqual(pausedAt, worm.pos.x);
        }
    }
}
