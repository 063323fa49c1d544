/*
 * Draws the lizard as near-black sprites in the camera's Shadows container while the owning
 * ReapingLizard's shadowMode is on. DrawSprites compares that flag with inShadow each frame, so
 * each switch runs once. AddToContainer chooses the container from the same flag.
 */
using MoreSlugcats;
using RWCustom;
using UnityEngine;

namespace ReaperLizard
{
    public class ReapingLizardGraphics : LizardGraphics
    {
        public ReapingLizardGraphics(PhysicalObject ow) : base(ow)
        {
        }

        /// <summary>
        /// Which look is currently applied; it differs from shadowMode only on the frame a switch
        /// is due.
        /// </summary>
        public bool inShadow;

        public bool shadowMode
        {
            get
            {
                return (this.lizard as ReapingLizard).shadowMode;
            }
        }
        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            if (!this.inShadow)
            {
                if (this.shadowMode)
                {
                    this.EnterShadowMode(sLeaser, rCam, true);
                    this.inShadow = true;
                }
            }
            else
            {
                if (!this.shadowMode)
                {
                    // Leaving shadow mode restores effectColor on sprites 16 to 19, then reapplies
                    // the palette and moves the sprites back to the default container.
                    for (int j = 7; j < 7 + 4; j++)
                    {
                        sLeaser.sprites[j + 9].color = this.effectColor;
                    }
                    this.ApplyPalette(sLeaser, rCam, this.palette);
                    this.AddToContainer(sLeaser, rCam, null);
                    this.inShadow = false;
                }
            }

            base.DrawSprites(sLeaser, rCam, timeStacker, camPos);
            // The shadow colour is set after base.DrawSprites each frame, so it overrides any
            // colour the base call set.
            if (this.inShadow)
            {
                for (int i = 0; i < sLeaser.sprites.Length; i++)
                {
                    sLeaser.sprites[i].color = new Color(0.003921569f, 0f, 0f);
                }
            }
        }

        private void EnterShadowMode(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, bool changeContainer)
        {
            for (int i = 0; i < sLeaser.sprites.Length; i++)
            {
                sLeaser.sprites[i].color = new Color(0.003921569f, 0f, 0f);
            }
            if (changeContainer)
            {
                this.AddToContainer(sLeaser, rCam, null);
            }
        }
        public override void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
        {
            // Shadow mode forces Shadows even when a container is passed in; otherwise a null
            // container falls back to Midground.
            if (this.shadowMode)
            {
                newContatiner = rCam.ReturnFContainer("Shadows");
            }
            else if (newContatiner == null)
            {
                newContatiner = rCam.ReturnFContainer("Midground");
            }
            base.AddToContainer(sLeaser, rCam, newContatiner);
        }


    }
}
