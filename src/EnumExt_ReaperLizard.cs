/*
 * Registers an extensible creature type and a sandbox unlock ID, which the other files compare
 * against to recognise this lizard.
 */
using System;
using MoreSlugcats;
using RWCustom;
using UnityEngine;

namespace ReaperLizard
{
    public static class EnumExt_ReaperLizard
    {
        public static CreatureTemplate.Type ReaperLizard = new CreatureTemplate.Type("ReaperLizard", true);
        public static MultiplayerUnlocks.SandboxUnlockID ReaperLizardUnlock = new MultiplayerUnlocks.SandboxUnlockID("ReaperLizardUnlock", true);
    }
}
