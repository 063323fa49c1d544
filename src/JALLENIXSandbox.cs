/*
 * Hooks the sandbox menu and icon lookups so the reaper lizard gets a sandbox entry, a kill score,
 * an icon sprite and an icon colour. Apply installs every hook and appends the unlock ID to
 * MultiplayerUnlocks.CreatureUnlockList. Each unlock and icon hook checks for the lizard's
 * creature type or unlock ID, and otherwise returns the original method's result.
 */
using MoreSlugcats;
using RWCustom;
using UnityEngine;

namespace ReaperLizard
{
    public class JALLENIXSandbox
    {
        public static void Apply()
        {
            On.Menu.SandboxSettingsInterface.DefaultKillScores += SandboxSettingsInterface_DefaultKillScores;

            On.MultiplayerUnlocks.SandboxUnlockForSymbolData += SandboxUnlockForSymbolData;
            On.MultiplayerUnlocks.SymbolDataForSandboxUnlock += SandboxIcon;

            On.CreatureSymbol.ColorOfCreature += CreatureSymbol_ColorOfCreature;
            On.CreatureSymbol.SpriteNameOfCreature += CreatureSymbol_SpriteNameOfCreature;

            On.MultiplayerUnlocks.SandboxItemUnlocked += Unlock;
            // Each call to Apply adds the hooks and this list entry again.
            MultiplayerUnlocks.CreatureUnlockList.Add(EnumExt_ReaperLizard.ReaperLizardUnlock);
        }


        private static void SandboxSettingsInterface_DefaultKillScores(On.Menu.SandboxSettingsInterface.orig_DefaultKillScores orig, ref int[] killScores)
        {
            orig(ref killScores);
            // The original fills in the defaults first, then the lizard's slot is overwritten with
            // 8. That slot is indexed by the unlock ID's integer value, so killScores must be long
            // enough to contain that index.
            killScores[(int)EnumExt_ReaperLizard.ReaperLizardUnlock] = 8;
        }
        #region Icon

        private static bool Unlock(On.MultiplayerUnlocks.orig_SandboxItemUnlocked orig, MultiplayerUnlocks self, MultiplayerUnlocks.SandboxUnlockID unlock)
        {
            // The lizard's unlock always counts as unlocked without asking the original; any other
            // ID is answered by the original.
            return unlock == EnumExt_ReaperLizard.ReaperLizardUnlock || orig(self, unlock);
        }

        /// <summary>
        /// This hook and SandboxIcon below map the lizard's creature type and its unlock ID to each
        /// other, so both must change together.
        /// </summary>
        private static MultiplayerUnlocks.SandboxUnlockID SandboxUnlockForSymbolData(On.MultiplayerUnlocks.orig_SandboxUnlockForSymbolData orig, IconSymbol.IconSymbolData data)
        {
            if (data.critType == EnumExt_ReaperLizard.ReaperLizard)
            {
                return EnumExt_ReaperLizard.ReaperLizardUnlock;
            }
            else return orig(data);
        }
        private static IconSymbol.IconSymbolData SandboxIcon(On.MultiplayerUnlocks.orig_SymbolDataForSandboxUnlock orig, MultiplayerUnlocks.SandboxUnlockID unlockID)
        {
            if (unlockID == EnumExt_ReaperLizard.ReaperLizardUnlock)
            {
                return new IconSymbol.IconSymbolData(EnumExt_ReaperLizard.ReaperLizard, AbstractPhysicalObject.AbstractObjectType.Creature, 0);
            }
            else return orig(unlockID); 
        }

        private static Color CreatureSymbol_ColorOfCreature(On.CreatureSymbol.orig_ColorOfCreature orig, IconSymbol.IconSymbolData iconData)
        {
            if (iconData.critType == EnumExt_ReaperLizard.ReaperLizard)
            {
                // The colour is the standardColor of the lizard's registered template, which
                // requires that template's breedParameters to be LizardBreedParams.
                return (StaticWorld.GetCreatureTemplate(iconData.critType).breedParameters as LizardBreedParams).standardColor;
            }
            else return orig(iconData);
        }
        private static string CreatureSymbol_SpriteNameOfCreature(On.CreatureSymbol.orig_SpriteNameOfCreature orig, IconSymbol.IconSymbolData iconData)
        {
            // The atlas is fetched on every call, for every creature, before the type check.
            CustomAtlases.FetchAtlas("ReaperLizardSprites");
            if (iconData.critType == EnumExt_ReaperLizard.ReaperLizard)
            {
                return "ReaperPumpkinIcon";
            }
            else return orig(iconData);
        }
        #endregion
    }
}
