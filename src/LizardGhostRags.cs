using UnityEngine;

namespace ReaperLizard
{
    /// <summary>
    /// Ghostly rags hanging from the lizard's body. Each rag is a chain of points, the first held to
    /// a body chunk; the others move by their velocity, fall, and are pulled after the point before
    /// them. Every point is drawn as one sprite in the lizard's effect colour.
    /// </summary>
    public class LizardGhostRags : LizardCosmetics.Template
    {
        public GhostRags rags;

        private const int PointsPerRag = 6;
        private const float SegmentLength = 8f;

        public LizardGhostRags(LizardGraphics lGraphics, int startSprite) : base(lGraphics, startSprite)
        {
            this.rags = new GhostRags(UnityEngine.Random.Range(3, 6));
            this.numberOfSprites = this.rags.segments.Length * PointsPerRag;
            this.Reset();
        }

        private Vector2 Anchor(int rag)
        {
            return this.lGraphics.lizard.bodyChunks[rag % this.lGraphics.lizard.bodyChunks.Length].pos;
        }

        public override void Reset()
        {
            for (int j = 0; j < this.rags.segments.Length; j++)
            {
                Vector2 anchor = this.Anchor(j);
                for (int k = 0; k < PointsPerRag; k++)
                {
                    this.rags.segments[j][k, 0] = anchor;
                    this.rags.segments[j][k, 1] = anchor;
                    this.rags.segments[j][k, 2] = default(Vector2);
                }
            }
        }

        public override void Update()
        {
            for (int j = 0; j < this.rags.segments.Length; j++)
            {
                Vector2[,] rag = this.rags.segments[j];
                rag[0, 1] = rag[0, 0];
                rag[0, 0] = this.Anchor(j);
                rag[0, 2] = default(Vector2);
                for (int k = 1; k < PointsPerRag; k++)
                {
                    rag[k, 1] = rag[k, 0];
                    rag[k, 2] = rag[k, 2] * 0.9f + new Vector2(0f, -0.9f);
                    rag[k, 0] += rag[k, 2];
                    Vector2 fromPrevious = rag[k, 0] - rag[k - 1, 0];
                    if (fromPrevious.magnitude > SegmentLength)
                    {
                        Vector2 pulled = rag[k - 1, 0] + fromPrevious.normalized * SegmentLength;
                        rag[k, 2] += (pulled - rag[k, 0]) * 0.5f;
                        rag[k, 0] = pulled;
                    }
                }
            }
        }

        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            for (int j = 0; j < this.rags.segments.Length; j++)
            {
                Vector2[,] rag = this.rags.segments[j];
                for (int k = 0; k < PointsPerRag; k++)
                {
                    Vector2 pos = rag[k, 1] + (rag[k, 0] - rag[k, 1]) * timeStacker - camPos;
                    FSprite sprite = sLeaser.sprites[this.startSprite + j * PointsPerRag + k];
                    sprite.x = pos.x;
                    sprite.y = pos.y;
                    sprite.color = this.lGraphics.effectColor;
                }
            }
        }

        /// <summary>
        /// Each rag's points: the position at [k, 0], the last position at [k, 1] and the velocity at
        /// [k, 2].
        /// </summary>
        public class GhostRags
        {
            public Vector2[][,] segments;

            public GhostRags(int count)
            {
                this.segments = new Vector2[count][,];
                for (int i = 0; i < count; i++)
                {
                    this.segments[i] = new Vector2[PointsPerRag, 3];
                }
            }
        }
    }
}
