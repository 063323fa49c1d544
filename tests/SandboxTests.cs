/*
 * Checks how the reaper is registered for the sandbox and the dev map: its unlock entry, its
 * default kill score, its symbol's creature type, colour and sprite, and its dev-map label and
 * colour.
 */
using DevInterface.MapPage;
using ReaperLizard;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SandboxTests
    {
        /// <summary>
        /// The reaper's default kill score must be 8 while the green lizard's stays 10. The symbol
        /// must map back to the same unlock, take the breed's standard colour, and use the
        /// ReaperPumpkinIcon element, which must already be present in Futile's atlas manager.
        /// </summary>
        [Fact]
        public void SandboxOffersTheReaperLizardWithItsScoreSymbolAndIcon()
        {
            MultiplayerUnlocks.SandboxUnlockID unlock = EnumExt_ReaperLizard.ReaperLizardUnlock;
            Assert.Contains(unlock, MultiplayerUnlocks.CreatureUnlockList);
            int[] killScores = new int[ExtEnum<MultiplayerUnlocks.SandboxUnlockID>.values.Count];
            Menu.SandboxSettingsInterface.DefaultKillScores(ref killScores);
            Assert.Equal(8, killScores[(int)unlock]);
            Assert.Equal(10, killScores[(int)MultiplayerUnlocks.SandboxUnlockID.GreenLizard]);
            Assert.True(new MultiplayerUnlocks().SandboxItemUnlocked(unlock));
            IconSymbol.IconSymbolData symbol = MultiplayerUnlocks.SymbolDataForSandboxUnlock(unlock);
            Assert.Equal(EnumExt_ReaperLizard.ReaperLizard, symbol.critType);
            Assert.Equal(unlock, MultiplayerUnlocks.SandboxUnlockForSymbolData(symbol));
            Color standardColor = ((LizardBreedParams)StaticWorld.GetCreatureTemplate(EnumExt_ReaperLizard.ReaperLizard).breedParameters).standardColor;
            Assert.Equal(standardColor, CreatureSymbol.ColorOfCreature(symbol));
            Assert.Equal("ReaperPumpkinIcon", CreatureSymbol.SpriteNameOfCreature(symbol));
            Assert.True(Futile.atlasManager.DoesContainElementWithName("ReaperPumpkinIcon"));
            // Fetching the same atlas twice must return one instance.
            Assert.Same(CustomAtlases.FetchAtlas("ReaperLizardSprites"), CustomAtlases.FetchAtlas("ReaperLizardSprites"));
        }

        /// <summary>
        /// The reaper must get its own label and a white colour, while a green lizard keeps the
        /// game's gL label.
        /// </summary>
        [Fact]
        public void DevMapLabelsTheReaperLizardInWhiteAndKeepsTheGamesLabels()
        {
            Room room = Host.NewRoom();
            AbstractCreature reaper = Host.Spawn(room, EnumExt_ReaperLizard.ReaperLizard, 3, 1);
            Assert.Equal("ReL", CreatureVis.CritString(reaper));
            Assert.Equal("gL", CreatureVis.CritString(Host.Spawn(room, CreatureTemplate.Type.GreenLizard, 5, 2)));
            Assert.Equal(new Color(1f, 1f, 1f), CreatureVis.CritCol(reaper));
        }
    }
}
