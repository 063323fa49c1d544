using BepInEx;
using UnityEngine;

namespace ReaperLizard
{
    /// <summary>
    /// The plugin BepInEx loads. Once enabled it adds every hook of the mod, and runs StartPatch
    /// right after the game has built its creature table.
    /// </summary>
    [BepInPlugin("jallenix.reaperlizard", "Reaper Lizard", "1.0.0")]
    public class ReaperLizard : BaseUnityPlugin
    {
        public void OnEnable()
        {
            JALLENIXCreatures.Apply();
            JALLENIXLizard.Apply();
            JALLENIXSandbox.Apply();
            WormFilm.Apply();
            On.StaticWorld.InitStaticWorld += StaticWorld_InitStaticWorld;
        }

        private static void StaticWorld_InitStaticWorld(On.StaticWorld.orig_InitStaticWorld orig)
        {
            orig();
            JALLENIXCreatures.StartPatch();
        }

        /// <summary>
        /// Saves the screen as "name.png".
        /// </summary>
        public static void Screenshot(string name)
        {
            ScreenCapture.CaptureScreenshot(name + ".png");
        }
    }
}
