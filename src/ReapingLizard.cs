/*
 * Defines a lizard that delays the damage it takes, heals by consuming dead prey it holds, and
 * warps to its lurk position. Violence queues each hit as a HoldDamage with a 100-update timer.
 * Update counts those timers down and replays expired hits through Violence while canTakeDamage is
 * briefly true, so they reach the base class. Update also sets shadowMode from the AI's Lurk
 * behaviour, which ReapingLizardGraphics reads, and keeps one FireSmoke object that is dropped
 * when deleted or left in another room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreSlugcats;
using RWCustom;
using UnityEngine;

namespace ReaperLizard
{
    public class ReapingLizard : Lizard
    {
        /// <summary>
        /// Shared by the ambient, feeding and post-meal smoke.
        /// </summary>
        public Smoke.FireSmoke smoke;
        public List<HoldDamage> heldDamage;
        /// <summary>
        /// Gate read by Violence; true only around Update's replay of an expired held hit.
        /// </summary>
        private bool canTakeDamage = false;
        /// <summary>
        /// Updates of smoke left after a meal; set to 40 when prey is consumed.
        /// </summary>
        private int eatSmokeTime = 0;

        public bool shadowMode;

        public PumpkinSuit pumpkin;


        public ReapingLizard(AbstractCreature abstractCreature, World world) : base(abstractCreature, world)
        {
            this.heldDamage = new List<HoldDamage>();

            if (world.game.IsArenaSession)
            {
                this.spawnDataEvil = 0.7f;
            }
        }
        /// <summary>
        /// Moves every body chunk onto warpPos, changing only positions. Each chunk gets three
        /// sparks at its old spot and three at the new one. Spark speed is 2% of the jump measured
        /// from the first chunk, plus up to 10 of random spread, so a 200-unit jump adds a drift of
        /// 4.
        /// </summary>
        public void JumpToPos(Vector2 warpPos)
        {
            Vector2 jumpVector = warpPos - base.firstChunk.pos;
            for (int i = 0; i < bodyChunks.Length; i++)
            {           
                for (int m = 0; m < 3; m++)
                {
                    this.room.AddObject(new Spark(this.bodyChunks[i].pos, jumpVector * 0.02f + UnityEngine.Random.insideUnitCircle * 10f, this.effectColor, null, 10, 50));
                }

                this.bodyChunks[i].pos = warpPos;

                for (int n = 0; n < 3; n++)
                {
                    this.room.AddObject(new Spark(this.bodyChunks[i].pos, jumpVector * 0.02f + UnityEngine.Random.insideUnitCircle * 10f, this.effectColor, null, 10, 50));
                }
            }
        }
        /// <summary>
        /// Pushes every point of each LizardGhostRags cosmetic away from the first chunk by
        /// outForce, and adds addForce. Column 0 of a segment row is read as the point's position
        /// and column 2 receives the push. Requires the graphics module to be a
        /// ReapingLizardGraphics.
        /// </summary>
        public void ShootOutRags(float outForce, Vector2 addForce)
        {
            if (this.graphicsModule != null)
            {
                ReapingLizardGraphics graph = this.graphicsModule as ReapingLizardGraphics;

                for (int i = 0; i < graph.cosmetics.Count; i++)
                {
                    if (graph.cosmetics[i] is LizardGhostRags)
                    {
                        LizardGhostRags rags = graph.cosmetics[i] as LizardGhostRags;

                        for (int j = 0; j < rags.rags.segments.Length; j++)
                        {
                            for (int k = 0; k < rags.rags.segments[j].GetLength(0); k++)
                            {
                                rags.rags.segments[j][k, 2] += addForce + (rags.rags.segments[j][k, 0] - firstChunk.pos).normalized * outForce;
                            }
                        }
                    }
                }
            }
        }

        public override void InitiateGraphicsModule()
        {
            if (this.graphicsModule == null)
            {
                this.graphicsModule = new ReapingLizardGraphics(this);
            }
            this.graphicsModule.Reset();
        }
        public override void Update(bool eu)
        {
            if (this.abstractCreature.InDen)
            {
                return;
            }
            if (this.eatSmokeTime > 0)
            {
                this.eatSmokeTime--;
                if (this.smoke != null && this.graphicsModule != null)
                {
                    smoke.EmitSmoke(base.firstChunk.pos + UnityEngine.Random.insideUnitCircle * 20f, UnityEngine.Random.insideUnitCircle * 7f + Vector2.up * UnityEngine.Random.value * 20f, this.effectColor, 0);
                }
            }
            if (this.heldDamage != null)
            {
                for (int i = 0; i < heldDamage.Count; i++)
                {
                    var hold = heldDamage[i];
                    // A hit whose timer reached zero is replayed. The gate opens just for that
                    // Violence call, so the hit reaches the base instead of being queued again.
                    if (heldDamage[i].useTime <= 0)
                    {
                        this.canTakeDamage = true;
                        this.Violence(hold.source, hold.directionAndMomentum, hold.hitChunk, hold.onAppendagePos, hold.type, hold.damage, hold.stunBonus);
                        heldDamage.RemoveAt(i);
                        this.canTakeDamage = false;
                        this.room.PlaySound(SoundID.Snail_Pop, base.mainBodyChunk.pos, 0.4f, 1.5f);
                    }
                    else
                    {
                        // HoldDamage is a struct, so the decremented copy has to be written back
                        // or the timer would never advance.
                        hold.useTime--;
                        heldDamage[i] = hold;
                    }
                }
            }
            // While the first grasp holds a dead creature, each update has a 5% chance to consume
            // it. The steps are four smoke puffs per prey chunk, +0.25 health capped at 1 (0.5
            // becomes 0.75, 0.9 becomes 1), release, 40 updates of smoke, then the prey is
            // destroyed. State must be a HealthState for the cast.
            if (this.grasps[0] != null && this.grasps[0].grabbed != null && this.grasps[0].grabbed is Creature && (this.grasps[0].grabbed as Creature).dead && UnityEngine.Random.value < 0.05f)
            {
                PhysicalObject prey = this.grasps[0].grabbed;
                if (this.graphicsModule != null && this.smoke != null)
                {
                    for (int k = 0; k < prey.bodyChunks.Length; k++)
                    {
                        for (int l = 0; l < 4; l++)
                        {
                            smoke.EmitSmoke(prey.bodyChunks[k].pos + UnityEngine.Random.insideUnitCircle * prey.bodyChunks[k].rad, UnityEngine.Random.insideUnitCircle * 7f + Vector2.up * UnityEngine.Random.value * 20f, this.effectColor, 0);

                        }
                    }
                }
                (this.State as HealthState).health += 0.25f;
                (this.State as HealthState).health = Mathf.Min((this.State as HealthState).health, 1f);
                this.room.PlaySound(SoundID.Zapper_Zap, base.mainBodyChunk.pos, 0.5f, 1.25f);
                this.ReleaseGrasp(0);
                this.eatSmokeTime = 40;
                prey.Destroy();
            }
            if (this.shadowMode)
            {
                // While in shadow mode a PumpkinSuit is kept in the room, replaced whenever it is
                // missing or slated for deletion.
                if (this.pumpkin == null || (this.pumpkin != null && this.pumpkin.slatedForDeletetion))
                {
                    this.pumpkin = new PumpkinSuit(this.firstChunk.pos, this);
                    this.room.AddObject(pumpkin);
                }
                // && binds tighter than ||, so death ends shadow mode even with no AI; a living
                // lizard leaves it once its AI stops lurking.
                if (this.AI != null && this.AI.behavior != LizardAI.Behavior.Lurk || this.dead)
                {
                    this.shadowMode = false;
                }
            }
            else
            {
                if (this.AI != null && this.AI.behavior == LizardAI.Behavior.Lurk)
                {

                    this.shadowMode = true;
                }
            }

            if (this.AI != null && this.AI.behavior == LizardAI.Behavior.Lurk && AI.lurkTracker.lurkPosition != default && this.AI.lurkTracker.lurkPosition.room == this.room.abstractRoom.index)
            {
                Vector2 tile = this.room.MiddleOfTile(this.AI.lurkTracker.lurkPosition);


                bool above = false;

                // above turns true when any tile 0, 20, 40 or 60 units lower in y than the lurk
                // tile is solid. Because the jump also needs the lurk tile itself to be open, only
                // the three lower tiles can allow it.
                for (int i = 0; i < 4; i++)
                {
                    if (this.room.GetTile(tile - new Vector2(0, i * 20)).Solid)
                    {
                        above = true;
                        break;
                    }
                }
                // The 90-unit threshold stops repeat warps once the lizard is near the spot. &
                // does not short-circuit, but on these bools it gives the same result as &&.
                if (Vector2.Distance(this.firstChunk.pos, tile) > 90f & above && !this.room.GetTile(tile).Solid)
                {
                    this.JumpToPos(tile);

                    this.room.PlaySound(SoundID.Cyan_Lizard_Small_Jump, this.mainBodyChunk.pos, 1f, 0.7f);
                }
            }

            // Outside shadow mode the smoke object is created on demand. A living lizard then
            // emits one puff per body chunk each update, scattered up to 50 units, in the
            // palette's black colour.
            if (this.graphicsModule != null && !this.shadowMode)
            {
                if (this.smoke == null)
                {
                    this.smoke = new Smoke.FireSmoke(this.room);
                    this.room.AddObject(this.smoke);
                }
                if (!this.dead)
                {
                    if (this.smoke != null)
                    {
                        Color reaperCol = (this.graphicsModule as LizardGraphics).palette.blackColor;
                        for (int i = 0; i < base.bodyChunks.Length; i++)
                        {
                            smoke.EmitSmoke(base.bodyChunks[i].pos + UnityEngine.Random.insideUnitCircle * 50f, UnityEngine.Random.insideUnitCircle * 10f, reaperCol, 0);
                        }
                    }
                }
            }
            // Clearing the reference lets the block above build new smoke in the current room the
            // next time shadow mode is off.
            if (this.smoke != null && this.smoke.slatedForDeletetion || this.smoke != null && this.smoke.room != this.room)
            {
                this.smoke = null;
            }
            base.Update(eu);
        }

        public override void Violence(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos onAppendagePos, Creature.DamageType type, float damage, float stunBonus)
        {
            // Every hit outside the replay is queued with the default 100-update delay and a pop
            // at pitch 0.7 instead of being applied. The replay plays the same pop at pitch 1.5.
            if (this.canTakeDamage)
            {
                base.Violence(source, directionAndMomentum, hitChunk, onAppendagePos, type, damage, stunBonus);
            }
            else
            {
                HoldDamage newHold = new HoldDamage(source, directionAndMomentum, hitChunk, onAppendagePos, type, damage, stunBonus);
                this.heldDamage.Add(newHold);
                this.room.PlaySound(SoundID.Snail_Pop, base.mainBodyChunk.pos, 0.4f, 0.7f);
            }
        }
        /// <summary>
        /// Holds one Violence call's arguments plus its countdown. With the default useTime of 100,
        /// a held hit is replayed on about the 101st update after it arrived.
        /// </summary>
        public struct HoldDamage
        {
            public BodyChunk source;
            public Vector2? directionAndMomentum;
            public BodyChunk hitChunk;
            public PhysicalObject.Appendage.Pos onAppendagePos;
            public Creature.DamageType type;
            public float damage;
            public float stunBonus;
            public int useTime;

            public HoldDamage(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos onAppendagePos, Creature.DamageType type, float damage, float stunBonus, int useTime = 100)
            {
                this.source = source;
                this.directionAndMomentum = directionAndMomentum;
                this.hitChunk = hitChunk;
                this.onAppendagePos = onAppendagePos;
                this.type = type;
                this.damage = damage;
                this.stunBonus = stunBonus;
                this.useTime = useTime;
            }
        }
    }
}
