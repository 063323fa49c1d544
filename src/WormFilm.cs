/*
 * Adds keyboard controls for capturing a grid of camera screenshots and for pausing void worms,
 * and replaces the void sea scene constructor with one that builds a single worm. Left Shift
 * toggles a free camera placed on screen-sized cells of 1366 by 768 pixels. W, A, S and D step it
 * through those cells, and each newly reached cell is recorded. Backspace then moves the camera
 * along the recorded cells every 11 updates, calling ReaperLizard.Screenshot with a name built
 * from the cell's offset to origin. X toggles a pause that skips void worm updates. All this state
 * is static, so every camera and worm shares it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreSlugcats;
using RWCustom;
using UnityEngine;
using VoidSea;

namespace ReaperLizard
{
    public class WormFilm
    {

        public static void Apply()
        {
            On.RoomCamera.Update += RoomCameraUpdate;
            On.VoidSea.VoidWorm.DrawSprites += WormDrawSprites;
            On.VoidSea.VoidWorm.Update += WormUpdate;
            On.VoidSea.VoidSeaScene.ctor += SceneCtor;
        }

        /// <summary>
        /// Cells visited with the free camera, without duplicates; emptied each time the free
        /// camera is switched on.
        /// </summary>
        public static List<Vector2Int> pointsToScreenshot = new List<Vector2Int>();

        /// <summary>
        /// Index of the next recorded cell to move to during a capture.
        /// </summary>
        public static int shotOn = 0;

        /// <summary>
        /// Updates since the last shot; a shot fires once it passes 10, so every 11 updates.
        /// </summary>
        public static int waitBetweenTime = 0;

        public static bool pauseVoidWorm;
        public static int pauseToggledFrame = -1;
        public static bool freeCam;
        public static bool freeCamKeyDown;

        /// <summary>
        /// Camera position in cells; multiplied by 1366 and 768 to get pixels.
        /// </summary>
        public static Vector2Int freeCamPos;

        public static bool startShooting;

        /// <summary>
        /// The smallest x and the smallest y over the recorded cells, taken separately, so it need
        /// not be a recorded cell: (3, 1) and (2, 4) give (2, 1).
        /// </summary>
        public static Vector2Int origin;


        public static void RoomCameraUpdate(On.RoomCamera.orig_Update orig, RoomCamera self)
        {
            orig(self);
            if (Input.GetKeyDown(KeyCode.LeftShift))
            {
                freeCam = !freeCam;
                if (freeCam)
                {
                    // Rounds the camera's pixel position to the nearest cell, e.g. (2800, 1000)
                    // becomes (2, 1).
                    freeCamPos = new Vector2Int(Mathf.RoundToInt(self.pos.x / 1366f), Mathf.RoundToInt(self.pos.y / 768f));
                    pointsToScreenshot = new List<Vector2Int>();
                }
            }
            // Backspace starts a capture even with the free camera off, but the capture only
            // advances while it is on.
            if(Input.GetKeyDown(KeyCode.Backspace) && pointsToScreenshot.Count > 0)
            {
                startShooting = true;
                shotOn = 0;
                waitBetweenTime = 0;

                origin = pointsToScreenshot[0];

                for(int i = 0; i < pointsToScreenshot.Count; i++)
                {
                    if (pointsToScreenshot[i].x < origin.x)
                        origin.x = pointsToScreenshot[i].x;
                    if (pointsToScreenshot[i].y < origin.y)
                        origin.y = pointsToScreenshot[i].y;
                }
            }
            if (freeCam)
            {
                if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.A))
                {
                    // The latch clears only when all four keys are up. Holding keys therefore
                    // moves one cell, and keys held together combine into one diagonal step.
                    if (!freeCamKeyDown)
                    {
                        if (Input.GetKey(KeyCode.W))
                        {
                            freeCamPos.y += 1;
                        }
                        if (Input.GetKey(KeyCode.S))
                        {
                            freeCamPos.y -= 1;
                        }
                        if (Input.GetKey(KeyCode.D))
                        {
                            freeCamPos.x += 1;
                        }
                        if (Input.GetKey(KeyCode.A))
                        {
                            freeCamPos.x -= 1;
                        }

                        if (!pointsToScreenshot.Contains(freeCamPos))
                        {
                            pointsToScreenshot.Add(freeCamPos);
                        }
                        freeCamKeyDown = true;
                    }
                }
                else
                {
                    freeCamKeyDown = false;
                }
                if (startShooting)
                {
                    waitBetweenTime++;

                    if(waitBetweenTime > 10)
                    {
                        waitBetweenTime = 0;
                        if (shotOn < pointsToScreenshot.Count)
                        {
                            // Each shot is named for the cell the camera is on before it moves to
                            // the next recorded one. A run of n cells therefore gives n + 1 shots:
                            // the starting cell, then every recorded cell in order.
                            ReaperLizard.Screenshot("x" + (freeCamPos.x - origin.x).ToString() + "y" + (freeCamPos.y - origin.y).ToString());
                            freeCamPos = pointsToScreenshot[shotOn];
                            shotOn++;
                        }
                        else
                        {
                            ReaperLizard.Screenshot("x" + (freeCamPos.x - origin.x).ToString() + "y" + (freeCamPos.y - origin.y).ToString());
                            startShooting = false;
                        }

                    }
                }
                // Set after orig(self), so this overrides the position the camera chose this
                // update.
                self.pos = new Vector2(freeCamPos.x * 1366, freeCamPos.y * 768);
            }
        }
        public static void WormDrawSprites(On.VoidSea.VoidWorm.orig_DrawSprites orig, VoidWorm self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            if (pauseVoidWorm)
            {
                // While paused, drawing uses a fixed timeStacker of 1 instead of the frame's
                // value.
                timeStacker = 1f;
            }
            orig(self, sLeaser, rCam, timeStacker, camPos);
        }

        public static void WormUpdate(On.VoidSea.VoidWorm.orig_Update orig, VoidWorm self, bool eu)
        {
            // X is read only here, so it toggles once on the frame it is pressed, however many
            // worms update on that frame.
            if(Input.GetKeyDown(KeyCode.X) && pauseToggledFrame != Time.frameCount)
            {
                pauseVoidWorm = !pauseVoidWorm;
                pauseToggledFrame = Time.frameCount;
            }
            // Paused worms skip their update entirely.
            if (pauseVoidWorm)
            {

            }
            else orig(self, eu);
        }

        /// <summary>
        /// orig is never called, so this body alone initialises the scene.
        /// </summary>
        private static void SceneCtor(On.VoidSea.VoidSeaScene.orig_ctor orig, VoidSeaScene self, Room room)
        {
            self.room = room;
            self.elements = new List<BackgroundScene.BackgroundSceneElement>();
            if (ModManager.MMF)
            {
                self.meltingObjects = new List<VoidSeaScene.MeltingItem>();
                foreach (AbstractWorldEntity entity in self.room.abstractRoom.entities)
                {
                    // Only realized non-creature objects that MeltingItem.Valid accepts are
                    // registered as melting.
                    if (entity is AbstractPhysicalObject && (entity as AbstractPhysicalObject).type != AbstractPhysicalObject.AbstractObjectType.Creature && (entity as AbstractPhysicalObject).realizedObject != null && VoidSeaScene.MeltingItem.Valid((entity as AbstractPhysicalObject).realizedObject, self.room))
                    {
                        if (RainWorld.ShowLogs)
                        {
                            Debug.Log("Add premelt object " + (entity as AbstractPhysicalObject));
                        }
                        self.AddMeltObject((entity as AbstractPhysicalObject).realizedObject);
                    }
                }
            }
            if (ModManager.MSC)
            {
                self.saintEndPhase = VoidSeaScene.SaintEndingPhase.Inactive;
            }
            // Inverted scenes put the worms 30000 above the room top and the origin on the top
            // edge. Normal scenes put the worms at -11000 and the origin on the bottom edge. Both
            // are centred horizontally.
            if (self.Inverted)
            {
                self.voidWormsAltitude = room.PixelHeight + 30000;
                self.playerY = -10000f;
                self.sceneOrigo = new Vector2(room.PixelWidth / 2f, room.PixelHeight);
            }
            else
            {
                self.voidWormsAltitude = -11000f;
                self.playerY = 10000f;
                self.sceneOrigo = new Vector2(room.PixelWidth / 2f, 0f);
            }
            self.voidSeaBackground = new VoidSeaScene.VoidSeaBkg(self);
            self.AddElement(self.voidSeaBackground);
            self.AddElement(new VoidSeaScene.VoidSeaFade(self));
            self.theEgg = new VoidSeaScene.TheEgg(self, new Vector2(-200000f, -200000f));
            self.AddElement(self.theEgg);
            for (int i = 0; i < 20; i++)
            {
                // Twenty ceiling layers cycle through clouds1 to clouds3, with depth going from
                // 1.5 to 25 along f to the power 1.5. Layer 9 has f ≈ 0.474 and depth ≈ 1.5 + 23.5
                // × 0.326 ≈ 9.2.
                float f = i / 19f;
                float ceilingHeight = 580f;
                if (self.Inverted)
                {
                    ceilingHeight = 22000f;
                }
                self.AddElement(new VoidSeaScene.VoidCeiling(self, "clouds" + (i % 3 + 1).ToString(), new Vector2(0f, ceilingHeight), Mathf.Lerp(1.5f, 25f, Mathf.Pow(f, 1.5f)), i));
            }
            for (int j = 0; j < 150; j++)
            {
                // Squaring the random value skews the 150 sprite depths toward the near end of 0.5
                // to 15.
                self.AddElement(new VoidSeaScene.VoidSprite(self, Mathf.Lerp(0.5f, 15f, Mathf.Pow(UnityEngine.Random.value, 2f)), j));
            }
            self.lastVoidSeaModes = new bool[room.game.cameras.Length];
            // One worm is built, and as the first it gets true for the fourth constructor
            // argument.
            int wormCount = 1;
            self.worms = new List<VoidWorm>();
            for (int k = 0; k < wormCount; k++)
            {
                self.worms.Add(new VoidWorm(self, default, 1f, k == 0));
                self.AddElement(self.worms[self.worms.Count - 1]);
            }
            int backgroundWormCount = 0;
            // With both counts at 0, this loop and the distant-light loop add nothing. Their count
            // - 1 divisor needs a count of at least 2 to give a finite fraction.
            for (int l = 0; l < backgroundWormCount; l++)
            {
                float f3 = (float)l / (backgroundWormCount - 1);
                self.worms.Add(new VoidWorm(self, default, Mathf.Lerp(8f, 50f, Mathf.Pow(f3, 0.75f)), false));
                self.AddElement(self.worms[self.worms.Count - 1]);
            }
            int distantWormLightCount = 0;
            for (int m = 0; m < distantWormLightCount; m++)
            {
                float t = (float)m / (distantWormLightCount - 1);
                float d = Mathf.Lerp(0.030303031f, 0.0010204081f, t);
                // At t = 0, 1/d is 33 and the inner Lerp is 33, so depth is 33; at t = 1 both are
                // 980.
                float depth = Mathf.Lerp(1f / d, Mathf.Lerp(33f, 980f, t), 0.85f);
                self.AddElement(new DistantWormLight(self, depth, m));
            }
            if (self.Inverted)
            {
                self.storedJourneyIllustration = new BackgroundScene.SaintsJourneyIllustration(9, self, new Vector2(683f, 384f));
                self.AddElement(self.storedJourneyIllustration);
            }
            // The gold filter is set on the first camera only.
            room.game.cameras[0].voidSeaGoldFilter = 1f;
            // All three sound loops start at volume 0.
            self.wooshLoop = new DisembodiedDynamicSoundLoop(self);
            self.wooshLoop.sound = SoundID.Void_Sea_Worm_Swimby_Woosh_LOOP;
            self.wooshLoop.VolumeGroup = 1;
            self.wooshLoop.Volume = 0f;
            self.wormsLoop = new DisembodiedDynamicSoundLoop(self);
            self.wormsLoop.sound = SoundID.Void_Sea_Worms_Bkg_LOOP;
            self.wormsLoop.VolumeGroup = 1;
            self.wormsLoop.Volume = 0f;
            self.swimLoop = new DisembodiedDynamicSoundLoop(self);
            self.swimLoop.sound = SoundID.Void_Sea_Swim_LOOP;
            self.swimLoop.VolumeGroup = 1;
            self.swimLoop.Volume = 0f;
            Debug.Log("void sea spawning");
        }
    }
}
