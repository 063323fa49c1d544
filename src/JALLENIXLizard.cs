/*
 * Gives one added creature type, ReaperLizard, its own lizard behaviour by hooking the game's
 * lizard code: its breed template, effect colour and jump module, AI lurking, jump handling,
 * cosmetics and voice. Every hook calls or returns the game's original method and changes the
 * result only when the lizard's template type is ReaperLizard, so all other lizards keep their
 * behaviour. The template hook serves the LizardBreeds.BreedTemplate call that
 * JALLENIXCreatures.StartPatch makes, so Apply must have run by then. The jump hook depends on the
 * jump module set up in the Lizard constructor hook and on the ReapingLizard body that
 * RealizePatch creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using RWCustom;
using UnityEngine;

namespace ReaperLizard
{
    public static class JALLENIXLizard
    {
        /// <summary>
        /// Registers the eight hooks; nothing below takes effect until this has run.
        /// </summary>
        public static void Apply()
        {
            On.LizardBreeds.BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate += LizardBreeds_BreedTemplate;
            On.Lizard.ctor += Lizard_ctor;
            On.LizardAI.ctor += LizardAI_ctor;
            On.LizardAI.LurkTracker.Utility += LizardAI_LurkTracker_Utility;
            On.LizardAI.LurkTracker.LurkPosScore += LizardAI_LurkTracker_LurkPosScore;
            On.LizardJumpModule.Jump += LizardJumpModule_Jump;
            On.LizardGraphics.ctor += LizardGraphics_ctor;
            On.LizardVoice.GetMyVoiceTrigger += LizardVoice_GetMyVoiceTrigger;
        }

        public static CreatureTemplate LizardBreeds_BreedTemplate(On.LizardBreeds.orig_BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate orig, CreatureTemplate.Type type, CreatureTemplate lizardAncestor, CreatureTemplate pinkTemplate, CreatureTemplate blueTemplate, CreatureTemplate greenTemplate)
        {

            if (type == EnumExt_ReaperLizard.ReaperLizard)
            {

                // The Green breed is built first as the base, and its type is overwritten on the
                // next lines so the returned template identifies as ReaperLizard.
                CreatureTemplate creatureTemplate = orig(CreatureTemplate.Type.GreenLizard, lizardAncestor, pinkTemplate, blueTemplate, greenTemplate);

                LizardBreedParams liz = creatureTemplate.breedParameters as LizardBreedParams;

                creatureTemplate.type = type;

                liz.baseSpeed = 6.7f;
                // Each SpeedMultiplier is indexed by the accessibility value cast to int, so each
                // line replaces the entry for one terrain kind.
                liz.terrainSpeeds[(int)AItile.Accessibility.Floor] = new LizardBreedParams.SpeedMultiplier(1f, 1f, 1f, 1f);
                liz.terrainSpeeds[(int)AItile.Accessibility.Corridor] = new LizardBreedParams.SpeedMultiplier(1f, 1f, 1f, 1f);
                liz.terrainSpeeds[(int)AItile.Accessibility.Climb] = new LizardBreedParams.SpeedMultiplier(1f, 1f, 1f, 1f);
                // Wall and ceiling speeds cut the first multiplier to 0.1. Floor, corridor and
                // climb speeds are set to a neutral 1.
                liz.terrainSpeeds[(int)AItile.Accessibility.Wall] = new LizardBreedParams.SpeedMultiplier(0.1f, 1f, 1f, 1f);
                liz.terrainSpeeds[(int)AItile.Accessibility.Ceiling] = new LizardBreedParams.SpeedMultiplier(0.1f, 1f, 1f, 1f);
                liz.headGraphics = new int[5];
                liz.standardColor = new Color(0.7f, 0.3f, 0f);
                liz.biteDelay = 4;
                liz.biteInFront = 20f;
                liz.biteRadBonus = 25f;
                liz.biteHomingSpeed = 2.7f;
                liz.biteChance = 0.5f;
                liz.attemptBiteRadius = 100f;
                liz.getFreeBiteChance = 0.9f;
                liz.biteDamage = 3f;
                liz.biteDamageChance = 1f;
                liz.loungeTendensy = 0f;
                liz.tailSegments = 10;
                liz.tailLengthFactor = 1.4f;
                liz.floorLeverage = 0.5f;
                liz.regainFootingCounter = 10;
                liz.stepLength = 0.5f;
                liz.liftFeet = 0.3f;
                liz.feetDown = 0.5f;
                liz.noGripSpeed = 0.2f;
                liz.limbSpeed = 6f;
                liz.limbQuickness = 0.5f;
                liz.limbGripDelay = 1;


                // toughness is not set above, so both resistances follow whatever value the Green
                // breed call left, with damage resistance at twice that value.
                creatureTemplate.baseDamageResistance = liz.toughness * 2f;
                creatureTemplate.baseStunResistance = liz.toughness;
                // Overrides both columns of the bite row of the damage resistance table, after the
                // base values above are set.
                creatureTemplate.damageRestistances[(int)Creature.DamageType.Bite, 0] = 2.5f;
                creatureTemplate.damageRestistances[(int)Creature.DamageType.Bite, 1] = 3f;

                return creatureTemplate;
            }
            else
            {
                // Any other breed type passes straight through with its arguments unchanged.
                return orig(type, lizardAncestor, pinkTemplate, blueTemplate, greenTemplate);
            }

        }

        public static void Lizard_ctor(On.Lizard.orig_ctor orig, Lizard self, AbstractCreature abstractCreature, World world)
        {
            orig(self, abstractCreature, world);

            if (self.Template.type == EnumExt_ReaperLizard.ReaperLizard)
            {

                // The global Unity seed is swapped for one taken from the creature's ID, so a
                // given creature gets the same effect colour each time it is built; restoring the
                // old seed afterwards leaves other random draws unaffected.
                int oldSeed = UnityEngine.Random.seed;
                UnityEngine.Random.seed = abstractCreature.ID.RandomSeed;
                // Hue varies around 0.07 and wraps, saturation is 1, and lightness varies around
                // 0.5 but is clamped, before conversion to RGB.
                self.effectColor = Custom.HSL2RGB(Custom.WrappedRandomVariation(0.07f, 0.1f, 0.6f), 1f, Custom.ClampedRandomVariation(0.5f, 0.15f, 0.1f));
                // The jump hook below relies on this module to reach its actOnJump data.
                self.jumpModule = new LizardJumpModule(self);
                UnityEngine.Random.seed = oldSeed;

            }
        }

        public static void LizardAI_ctor(On.LizardAI.orig_ctor orig, LizardAI self, AbstractCreature abstractCreature, World world)
        {
            orig(self, abstractCreature, world);

            if (self.lizard.Template.type == EnumExt_ReaperLizard.ReaperLizard)
            {
                // Adds a lurk tracker to the AI and gives it a place in the utility comparison.
                // The weight falls as energy rises: energy 0 gives 0.2, energy 1 gives 0.15, and
                // energy 0.5 gives 0.175.
                self.lurkTracker = new LizardAI.LurkTracker(self, self.lizard);
                self.AddModule(self.lurkTracker);
                self.utilityComparer.AddComparedModule(self.lurkTracker, null, Mathf.Lerp(0.2f, 0.15f, self.creature.personality.energy), 1f);
            }
        }

        public static float LizardAI_LurkTracker_Utility(On.LizardAI.LurkTracker.orig_Utility orig, LizardAI.LurkTracker self)
        {
            if (self.lizard.Template.type == EnumExt_ReaperLizard.ReaperLizard)
            {
                // Lurking gets a fixed utility of 0.5, whatever the situation.
                return 0.5f;
            }
            return orig(self);
        }

        public static float LizardAI_LurkTracker_LurkPosScore(On.LizardAI.LurkTracker.orig_LurkPosScore orig, LizardAI.LurkTracker self, WorldCoordinate testLurkPos)
        {
            if (self.lizard.Template.type == EnumExt_ReaperLizard.ReaperLizard)
            {
                // Any of the rejections below returns -100000: a tile the lizard can't use, a
                // slope, another room, a spot it can't reach or can't get back from, a spot
                // without usable tiles both to its left and right, or a climb tile.
                if (!self.lizard.room.aimap.TileAccessibleToCreature(testLurkPos.Tile, self.lizard.Template))
                {
                    return -100000f;
                }

                if (self.lizard.room.GetTile(testLurkPos).Terrain == Room.Tile.TerrainType.Slope)
                {
                    return -100000f;
                }

                if (testLurkPos.room != self.lizard.abstractCreature.pos.room)
                {
                    return -100000f;
                }

                if (!self.AI.pathFinder.CoordinateReachable(testLurkPos) || !self.AI.pathFinder.CoordinatePossibleToGetBackFrom(testLurkPos))
                {
                    return -100000f;
                }

                if (!(self.lizard.room.aimap.TileAccessibleToCreature(testLurkPos.Tile + new IntVector2(1, 0), self.lizard.Template) && self.lizard.room.aimap.TileAccessibleToCreature(testLurkPos.Tile - new IntVector2(1, 0), self.lizard.Template)))
                {
                    return -100000f;
                }

                // Floor altitude is clamped to 1–5 and then divided by terrain proximity; altitude
                // 8 with proximity 2 gives 5 / 2 = 2.5.
                float score = Mathf.Clamp(self.lizard.room.aimap.getAItile(testLurkPos).floorAltitude, 1f, 5f);
                score /= self.lizard.room.aimap.getTerrainProximity(testLurkPos);
                if (self.lizard.room.aimap.getAItile(testLurkPos).acc == AItile.Accessibility.Climb)
                {
                    return -100000f;
                }

                int visibility = self.lizard.room.aimap.getAItile(testLurkPos).visibility;
                // The spot's own visibility lowers the score (visibility 500 costs 0.5), while
                // each of the eight directions that has a clear line to a tile ten tiles away adds
                // that tile's visibility divided by 8000.
                score -= visibility / 1000f;
                for (int i = 0; i < 8; i++)
                {
                    if (self.lizard.room.VisualContact(testLurkPos.Tile, testLurkPos.Tile + Custom.eightDirections[i] * 10))
                    {
                        score += self.lizard.room.aimap.getAItile(testLurkPos.Tile + Custom.eightDirections[i] * 10).visibility / 8000f;
                    }
                }
                if (self.lizard.room.aimap.getAItile(testLurkPos).narrowSpace)
                {
                    // Narrow spaces lose 10000, which still scores them above outright rejections
                    // but below any open spot.
                    score -= 10000f;
                }
                // Counts only tracked creatures that are in the same room, are not small, are not
                // prey (relationship other than Eats), are under 20 tiles away and have at least
                // 0.8 times this lizard's body size. Each adds its distance divided by 10, so one
                // 15 tiles away adds 1.5.
                for (int j = 0; j < self.AI.tracker.CreaturesCount; j++)
                {
                    if (self.AI.tracker.GetRep(j).BestGuessForPosition().room == testLurkPos.room && !self.AI.tracker.GetRep(j).representedCreature.creatureTemplate.smallCreature && self.AI.tracker.GetRep(j).dynamicRelationship.currentRelationship.type != CreatureTemplate.Relationship.Type.Eats && self.AI.tracker.GetRep(j).BestGuessForPosition().Tile.FloatDist(testLurkPos.Tile) < 20f && self.AI.tracker.GetRep(j).representedCreature.creatureTemplate.bodySize >= self.lizard.Template.bodySize * 0.8f)
                    {
                        score += self.AI.tracker.GetRep(j).BestGuessForPosition().Tile.FloatDist(testLurkPos.Tile) / 10f;
                    }
                }
                return score;
            }
            
            return orig(self, testLurkPos);
        }

        public static void LizardJumpModule_Jump(On.LizardJumpModule.orig_Jump orig, LizardJumpModule self)
        {
            if (self.lizard.Template.type == EnumExt_ReaperLizard.ReaperLizard)
            {
                // Without a chosen best jump there is nothing to do, so no sound plays and no jump
                // happens.
                if (self.actOnJump == null || self.actOnJump.bestJump == null)
                {
                    return;
                }
                // The sound follows the jump's power: above 0.75 plays the powerful jump, above
                // 0.25 the medium one, and anything else the small one, each with the same
                // trailing arguments 1 and 0.7.
                if (self.actOnJump.bestJump.power > 0.75f)
                {
                    self.room.PlaySound(SoundID.Cyan_Lizard_Powerful_Jump, self.lizard.mainBodyChunk.pos, 1f, 0.7f);
                }
                else if (self.actOnJump.bestJump.power > 0.25f)
                {
                    self.room.PlaySound(SoundID.Cyan_Lizard_Medium_Jump, self.lizard.mainBodyChunk.pos, 1f, 0.7f);
                }
                else
                {
                    self.room.PlaySound(SoundID.Cyan_Lizard_Small_Jump, self.lizard.mainBodyChunk.pos, 1f, 0.7f);
                }
                // The lizard is sent to the middle of the goal cell's tile through
                // ReapingLizard.JumpToPos, and the original jump code is not run.
                Vector2 to = self.room.MiddleOfTile(self.actOnJump.bestJump.goalCell.worldCoordinate.Tile);

                (self.lizard as ReapingLizard).JumpToPos(to);
            }
            else
            {
                orig(self);
            }
        }

        public static void LizardGraphics_ctor(On.LizardGraphics.orig_ctor orig, LizardGraphics self, PhysicalObject ow)
        {
            orig(self, ow);

            // The ID-based seed makes each creature's optional cosmetics come out the same every
            // time; the old seed is put back for every lizard, including other breeds.
            int oldSeed = UnityEngine.Random.seed;
            UnityEngine.Random.seed = self.lizard.abstractCreature.ID.RandomSeed;
            // New cosmetics go after the existing extra sprites, and each AddCosmetic call returns
            // the next free sprite index, which is passed to the following one.
            int newCosmeticStartIndex = self.startOfExtraSprites + self.extraSprites;

            if (self.lizard.Template.type == EnumExt_ReaperLizard.ReaperLizard)
            {
                // Gills and ghost rags are always added, long head scales on 40% of seeds, and
                // tail gecko scales on 50%.
                newCosmeticStartIndex = self.AddCosmetic(newCosmeticStartIndex, new LizardCosmetics.AxolotlGills(self, newCosmeticStartIndex));
                if (UnityEngine.Random.value < 0.4)
                {
                    newCosmeticStartIndex = self.AddCosmetic(newCosmeticStartIndex, new LizardCosmetics.LongHeadScales(self, newCosmeticStartIndex));
                }
                if (UnityEngine.Random.value < 0.5f)
                {
                    newCosmeticStartIndex = self.AddCosmetic(newCosmeticStartIndex, new LizardCosmetics.TailGeckoScales(self, newCosmeticStartIndex));
                }
                newCosmeticStartIndex = self.AddCosmetic(newCosmeticStartIndex, new LizardGhostRags(self, newCosmeticStartIndex));
            }
            UnityEngine.Random.seed = oldSeed;
        }

        public static SoundID LizardVoice_GetMyVoiceTrigger(On.LizardVoice.orig_GetMyVoiceTrigger orig, LizardVoice self)
        {

            if (self.lizard.Template.type == EnumExt_ReaperLizard.ReaperLizard)
            {
                // Tries the five names Lizard_Voice_Pink_A through Lizard_Voice_Pink_E; a name
                // that fails to parse falls back to SoundID.None.
                string voice = "Pink";
                string[] letters = new string[]
                {
                    "A",
                    "B",
                    "C",
                    "D",
                    "E"
                };
                List<SoundID> triggers = new List<SoundID>();
                for (int i = 0; i < 5; i++)
                {
                    SoundID soundID;
                    try
                    {
                        soundID = Custom.ParseEnum<SoundID>("Lizard_Voice_" + voice + "_" + letters[i]);
                    }
                    catch
                    {
                        soundID = SoundID.None;
                    }
                    // Only triggers that the sound loader marks as working are kept.
                    if (self.lizard.abstractCreature.world.game.soundLoader.workingTriggers[(int)soundID])
                    {
                        triggers.Add(soundID);
                    }
                }
                if (triggers.Count == 0)
                {
                    // If none of the five works, the lizard stays silent.
                    return SoundID.None;
                }
                // The integer form of Range excludes its upper bound, so each working trigger is
                // equally likely; this draw uses the current global seed, not the creature's ID.
                return triggers[UnityEngine.Random.Range(0, triggers.Count)];

            }
            else
            {
                return orig(self);
            }

        }
    }
}
