using System;
using System.Collections.Generic;
using BepInEx;
using RWCustom;
using DevInterface.MapPage;
using ReaperLizard;
using DevInterface;
using UnityEngine;
using Debug = UnityEngine.Debug;


namespace ReaperLizard
{
    /// <summary>
    /// Wires the Reaper Lizard into the game: hooks for spawning, map-editor display and template
    /// naming, plus the rebuild of the global template table and the relationship setup.
    /// </summary>
    public static class JALLENIXCreatures
    {
        /// <summary>
        /// Each += adds another handler, so calling this more than once makes every hook run more
        /// than once per call.
        /// </summary>
        public static void  Apply()
        {
            On.AbstractCreature.Realize += RealizePatch;
            On.DevInterface.MapPage.CreatureVis.CritString += CreatureVis_CritString;
            On.DevInterface.MapPage.CreatureVis.CritCol += CreatureVis_CritCol;
            On.CreatureTemplate.ctor_Type_CreatureTemplate_List1_List1_Relationship += CreatureTemplateCtorPatch;
        }

        /// <summary>
        /// Colours the creature's marker in the dev map view. Every other type keeps the colour the
        /// original method returned.
        /// </summary>
        static Color CreatureVis_CritCol(On.DevInterface.MapPage.CreatureVis.orig_CritCol orig, AbstractCreature crit)
        {
            var col = orig(crit);

            CreatureTemplate.Type critType = crit.creatureTemplate.type;

            if (critType == EnumExt_ReaperLizard.ReaperLizard) col = new Color(1f, 1f, 1f);


            return col;

        }

        /// <summary>
        /// Gives the dev map view a short label for the creature.
        /// </summary>
        static string CreatureVis_CritString(On.DevInterface.MapPage.CreatureVis.orig_CritString orig, AbstractCreature crit)
        {
            var str = orig(crit);

            // A non-empty label from the original method always wins. The label is only filled in
            // when the original returned null or empty.
            if (!string.IsNullOrEmpty(str)) return str;

            CreatureTemplate.Type critType = crit.creatureTemplate.type;

            if (critType == EnumExt_ReaperLizard.ReaperLizard) str = "ReL";


            return str;

        }

        /// <summary>
        /// Builds the physical creature for Reaper Lizards. All other types go through the original
        /// method unchanged.
        /// </summary>
        public static void RealizePatch(On.AbstractCreature.orig_Realize orig, AbstractCreature self)
        {
            // An already realized creature is left alone, so a second call never builds a second
            // body.
            if (self.realizedCreature != null)
            {
                return;
            }

            // Only this type is built here. Every other type goes to orig, and the early return
            // stops the AI and stuck-object steps below from running a second time after orig has
            // done its own.
            if (self.creatureTemplate.type == EnumExt_ReaperLizard.ReaperLizard)
            {
                self.realizedCreature = new ReapingLizard(self, self.world);
            }

            else
            {
                orig(self);
                return;
            }

            // The AI is started only after realizedCreature is assigned, since that is the body
            // the AI will drive.
            self.InitiateAI();

            // Both ends of every stuck-object link get realized, so each connection refers to
            // objects that physically exist in the room.
            for (int i = 0; i < self.stuckObjects.Count; i++)
            {
                if (self.stuckObjects[i].A.realizedObject == null)
                {
                    self.stuckObjects[i].A.Realize();
                }
                if (self.stuckObjects[i].B.realizedObject == null)
                {
                    self.stuckObjects[i].B.Realize();
                }
            }
        }
		
		/// <summary>
		/// Runs after the original constructor, so the name set here replaces whatever name orig
		/// assigned for this type.
		/// </summary>
		public static void CreatureTemplateCtorPatch(On.CreatureTemplate.orig_ctor_Type_CreatureTemplate_List1_List1_Relationship orig, CreatureTemplate self, CreatureTemplate.Type type, CreatureTemplate ancestor, List<TileTypeResistance> tileResistances, List<TileConnectionResistance> connectionResistances, CreatureTemplate.Relationship defaultRelationship)
		{
			orig(self, type, ancestor, tileResistances, connectionResistances, defaultRelationship);
			if (type == EnumExt_ReaperLizard.ReaperLizard)
			{
                self.name = "ReaperLizard";
			}
		}

        /// <summary>
        /// Rebuilds StaticWorld.creatureTemplates so that each template sits at the array index
        /// equal to its type's enum index. It also widens every relationship table to the full type
        /// count, then adds the Reaper Lizard's relationships. The template table has to be
        /// complete before relationships are set.
        /// </summary>
        public static void StartPatch()
        {

            List<CreatureTemplate> creatureTemplates = new List<CreatureTemplate>();
            // Works on a copy, because the static array is replaced below.
            creatureTemplates.AddRange(StaticWorld.creatureTemplates);

            // Base lizard template used as the ancestor of the new breed. If it is not found, null
            // is passed on to the breed builder.
            CreatureTemplate lizardAncestor = null;

            foreach (CreatureTemplate template in creatureTemplates)
            {
                if (template.type == CreatureTemplate.Type.LizardTemplate)
                {
                    lizardAncestor = template;
        
                }
            
            }

            // The new template is appended last, which is why the next line can reach it at Count
            // - 1.
            creatureTemplates.Add(LizardBreeds.BreedTemplate(EnumExt_ReaperLizard.ReaperLizard, lizardAncestor, null, null, null));
            creatureTemplates[creatureTemplates.Count - 1].name = "ReaperLizard";

            // The new array starts at the number of registered type values. It only grows if a
            // template's index falls beyond that.
            int sizeBefore = ExtEnum<CreatureTemplate.Type>.values.Count;
            
            StaticWorld.creatureTemplates = new CreatureTemplate[sizeBefore];

            for (int j = 0; j < creatureTemplates.Count; j++)
            {
                int index = (int)creatureTemplates[j].type;

                // An index of -1 means the type has no registered enum value, so that template is
                // left out of the table.
                if (index == -1)
                {
                    continue;
                }

                if (StaticWorld.creatureTemplates.Length <= index)
                {
                    // Grows the array so the index fits. For example, index 50 in a 48-long array
                    // gives a length of 51.
                    Array.Resize(ref StaticWorld.creatureTemplates, index + 1);
                }

                StaticWorld.creatureTemplates[index] = creatureTemplates[j];
            }

            for (int i = 0; i < StaticWorld.creatureTemplates.Length; i++)
            {
                CreatureTemplate creatureTemplate = StaticWorld.creatureTemplates[i];
                // Empty slots get a placeholder template that ignores everything (intensity 0).
                // This keeps every slot non-null for the relationship loop and the logging loop
                // below.
                if (creatureTemplate == null)
                {
                    creatureTemplate = StaticWorld.creatureTemplates[i] = new CreatureTemplate(
                        new CreatureTemplate.Type(ExtEnum<CreatureTemplate.Type>.values.entries[i]), 
                        null, 
                        new List<TileTypeResistance>(), 
                        new List<TileConnectionResistance>(),
                        new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Ignores, 0f));
                }

                // Short relationship tables are padded up to sizeBefore by copying entry 0. For
                // example, a table of length 45 with sizeBefore 48 copies entry 0 into slots 45,
                // 46 and 47.
                int sizeBeforeRel = creatureTemplate.relationships.Length;
                if (sizeBeforeRel < sizeBefore)
                {
                    Array.Resize(ref creatureTemplate.relationships, sizeBefore);
                    for (int j = sizeBeforeRel; j < sizeBefore; j++)
                    {
                        creatureTemplate.relationships[j] = creatureTemplate.relationships[0];
                    }
                }
            }

            // Logs every slot's index, type and relationship count, so gaps or short tables show
            // up in the log.
            for (int i = 0; i < StaticWorld.creatureTemplates.Length; i++)
            {
                CreatureTemplate.Type cType = StaticWorld.creatureTemplates[i].type;
                Debug.Log(string.Format("{0}: {1}, {2} relationships", i, cType, StaticWorld.creatureTemplates[i].relationships?.Length.ToString() ?? "NULL"));
            }

            // Runs last, because the relationships need every template and every full-length
            // relationship table in place.
            ReaperLizardRelationships();
        }

        /// <summary>
        /// Each call sets one direction only, from the first type toward the second. Mutual
        /// behaviour therefore needs two calls with the types swapped.
        /// </summary>
        public static void ReaperLizardRelationships()
        {
            // Relationships are defined by two creature templates, the creature seeking the relationship as
            // the first type and the second being the target, along with the intensity of their opinion of the target,
            // with 1.0f being sky-high intense opinion and 0.0f being no opinion at all.

            // The line below indicates that the Reaper Lizard is an aggressive rival to other lizards with 0.01f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.LizardTemplate, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.AgressiveRival, 0.01f));
            // The line below indicates that other lizards are aggressive rivals to the Reaper Lizard with 0.01f intensity.
            StaticWorld.EstablishRelationship(CreatureTemplate.Type.LizardTemplate, EnumExt_ReaperLizard.ReaperLizard, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.AgressiveRival, 0.01f));
            // The line below indicates that the Reaper Lizard 'wants to hang around' Slugcats with 0.5f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.Slugcat, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.SocialDependent, 0.5f));

            // The line below indicates that the Reaper Lizard 'is afraid of' Vultures with 0.9f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.Vulture, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.9f));
            // The line below indicates that the Reaper Lizard 'is afraid of' King Vultures with 1f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.KingVulture, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 1f));

            // The line below indicates that the Reaper Lizard 'eats' and hunts Tube Worms with 0.025f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.TubeWorm, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.025f));

            // The line below indicates that the Reaper Lizard 'eats' and hunts Scavengers with 0.8f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.Scavenger, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.8f));
            // The line below indicates that the Reaper Lizard 'eats' and hunts Cicada with 0.05f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.CicadaA, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.05f));
            // The line below indicates that the Reaper Lizard 'eats' and hunts Lanternmice with 0.3f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.LanternMouse, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.3f));
            // The line below indicates that the Reaper Lizard 'eats' and hunts Spiders with 0.35f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.BigSpider, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.35f));
            // The line below indicates that the Reaper Lizard 'eats' and hunts Eggbugs with 0.45f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.EggBug, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.45f));
            // The line below indicates that the Reaper Lizard 'eats' and hunts Jetfish with 0.1f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.JetFish, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.1f));

            // The line below indicates that the Reaper Lizard 'is afraid of' Leviathans with 1f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.BigEel, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 1f));

            // The line below indicates that the Reaper Lizard 'eats' and hunts Centipedes with 0.8f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.Centipede, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.8f));
            // The line below indicates that the Reaper Lizard 'eats' and hunts Big Needle Worms with 0.25f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.BigNeedleWorm, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.25f));
            // The line below indicates that the Reaper Lizard 'is afraid of' Long Legs with 1f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.DaddyLongLegs, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 1f));
            // The line below indicates that the Reaper Lizard 'eats' and hunts Small Needle Worms with 0.15f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.SmallNeedleWorm, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.15f));
            // The line below indicates that the Reaper Lizard 'eats' and hunts Drop Bugs with 0.2f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.DropBug, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.2f));
            // The line below indicates that the Reaper Lizard 'eats' and hunts Small Needle Worms with 0.3f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.SmallNeedleWorm, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.3f));
            // The line below indicates that the Reaper Lizard 'is afraid of' Red Centipedes with 0.9f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.RedCentipede, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.9f));
            // The line below indicates that the Reaper Lizard 'is afraid of' Tentacle Plants with 0.2f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.TentaclePlant, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.2f));
            // The line below indicates that the Reaper Lizard 'eats' and hunts Hazers with 0.15f intensity.
            StaticWorld.EstablishRelationship(EnumExt_ReaperLizard.ReaperLizard, CreatureTemplate.Type.Hazer, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.15f));


            // The line below indicates that Lanternmice 'are afraid of' Reaper Lizards with 0.7f intensity.
            StaticWorld.EstablishRelationship(CreatureTemplate.Type.LanternMouse, EnumExt_ReaperLizard.ReaperLizard, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.7f));

            // The line below indicates that the vultures 'hunt' and 'eat' Reaper Lizards with 0.5f intensity.
            StaticWorld.EstablishRelationship(CreatureTemplate.Type.Vulture, EnumExt_ReaperLizard.ReaperLizard, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.5f));


            // The line below indicates that Cicadas are 'afraid of' Reaper Lizards with 0.3f intensity.
            StaticWorld.EstablishRelationship(CreatureTemplate.Type.CicadaA, EnumExt_ReaperLizard.ReaperLizard, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.3f));

            // The line below indicates that Jetfish are 'afraid of' Reaper Lizards with 0.2f intensity.
            StaticWorld.EstablishRelationship(CreatureTemplate.Type.JetFish, EnumExt_ReaperLizard.ReaperLizard, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.2f));

            // The line below indicates that slugcats are 'afraid of' Reaper Lizards with 1f intensity.
            StaticWorld.EstablishRelationship(CreatureTemplate.Type.Slugcat, EnumExt_ReaperLizard.ReaperLizard, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 1f));
            // The line below indicates that scavengers are 'afraid of' Reaper Lizards with 0.5f intensity.
            StaticWorld.EstablishRelationship(CreatureTemplate.Type.Scavenger, EnumExt_ReaperLizard.ReaperLizard, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.5f));

            // The line below indicates that spiders 'hunt' and 'eat' Reaper Lizards with 0.3f intensity.
            StaticWorld.EstablishRelationship(CreatureTemplate.Type.BigSpider, EnumExt_ReaperLizard.ReaperLizard, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.3f));
            // The line below indicates that Long Legs 'hunt' and 'eat' Reaper Lizards with 1f intensity.
            StaticWorld.EstablishRelationship(CreatureTemplate.Type.DaddyLongLegs, EnumExt_ReaperLizard.ReaperLizard, new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 1f));
        }
    }
}
