using UnityEngine;

namespace ReaperLizard
{
    /// <summary>
    /// The pumpkin the lizard wears on its head in shadow mode. It deletes itself once the lizard is
    /// out of shadow mode, dead or out of its room; the lizard makes a new one when it needs one.
    /// </summary>
    public class PumpkinSuit : UpdatableAndDeletable, IDrawable
    {
        public ReapingLizard lizard;
        public Vector2 pos;

        public PumpkinSuit(Vector2 pos, ReapingLizard lizard)
        {
            this.pos = pos;
            this.lizard = lizard;
        }

        public override void Update(bool eu)
        {
            base.Update(eu);
            if (!this.lizard.shadowMode || this.lizard.dead || this.lizard.room != this.room)
            {
                this.Destroy();
                return;
            }
            this.pos = this.lizard.firstChunk.pos;
        }

        public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            CustomAtlases.FetchAtlas("ReaperLizardSprites");
            sLeaser.sprites = new FSprite[] { new FSprite("ReaperPumpkinIcon") };
        }

        public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            sLeaser.sprites[0].x = this.pos.x - camPos.x;
            sLeaser.sprites[0].y = this.pos.y - camPos.y;
        }

        public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
        {
        }

        public void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
        {
            (newContatiner ?? rCam.ReturnFContainer("Midground")).AddChild(sLeaser.sprites[0]);
        }
    }
}
