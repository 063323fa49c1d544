/*
 * Checks what loading the plugin leaves in place: exactly one plugin, one Realize hook, the
 * reaper's named slot in the template table, relationship arrays sized to the extended creature
 * count, and slugcats fully afraid of the reaper.
 */
using System.Linq;
using ReaperLizard;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadedPluginGivesTheReaperLizardItsSlotNameAndRelationships()
        {
            Assert.IsType<ReaperLizard.ReaperLizard>(Assert.Single(Host.Plugins));
            // Only one handler may be attached to AbstractCreature.Realize, so a second
            // subscription would make this assert fail.
            Assert.Single(On.AbstractCreature.Realize.GetInvocationList());
            int typeCount = ExtEnum<CreatureTemplate.Type>.values.Count;
            Assert.Equal("ReaperLizard", StaticWorld.creatureTemplates[(int)EnumExt_ReaperLizard.ReaperLizard].name);
            Assert.DoesNotContain(null, StaticWorld.creatureTemplates);
            // Every template, not only the reaper's, must hold one relationship entry for each
            // creature type, including the reaper's added type.
            Assert.All(StaticWorld.creatureTemplates, template => Assert.Equal(typeCount, template.relationships.Length));
            CreatureTemplate.Relationship slugcatToReaper = StaticWorld.GetCreatureTemplate(CreatureTemplate.Type.Slugcat).relationships[(int)EnumExt_ReaperLizard.ReaperLizard];
            Assert.Equal(CreatureTemplate.Relationship.Type.Afraid, slugcatToReaper.type);
            Assert.Equal(1f, slugcatToReaper.intensity);
        }
    }
}
