// Stand-in for the generated On.* hook events: for each hooked member, its orig_X and hook_X delegate
// types and a static hook_X field that handlers are added to; the member runs its body through them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;

/// <summary>
/// Runs a hooked member's handlers in the way On.* events do. Each member passes its static hook
/// field and its plain body to Fold, which returns a delegate of the orig type that the member then
/// calls. For example, with handlers A then B added, the invocation list is A, B, and the loop
/// wraps the body as o1 = args =&gt; A(body, args), then o2 = args =&gt; B(o1, args); so B runs
/// first and reaches A only through orig, and A reaches the body. Every orig type is a distinct
/// delegate, so each member gets its own cache slot in Chain, and the chain is rebuilt whenever the
/// field holds a different delegate object. Since += and -= each produce a new delegate, a change
/// in handlers is picked up on the next call. Handlers go into a public static field here, not into
/// an event as in MonoMod's generated hooks, so code can also assign or clear the field outright.
/// </summary>
public static class HookEndpoint
{
    /// <summary>
    /// Folds the handlers added to a hook field around the member's own body: the one added last is
    /// called first and gets the next one as orig; the innermost orig is the body. The body must not
    /// capture anything, since the fold is kept until the field changes.
    /// </summary>
    public static TOrig Fold<TOrig>(Delegate hooks, TOrig body) where TOrig : Delegate
    {
        if (hooks == null)
        {
            return body;
        }
        if (!ReferenceEquals(Chain<TOrig>.hooks, hooks))
        {
            Delegate orig = body;
            foreach (Delegate hook in hooks.GetInvocationList())
            {
                ParameterExpression[] parameters = typeof(TOrig).GetMethod("Invoke").GetParameters().Select(parameter => Expression.Parameter(parameter.ParameterType, parameter.Name)).ToArray();
                orig = Expression.Lambda<TOrig>(Expression.Invoke(Expression.Constant(hook), new Expression[] { Expression.Constant(orig, typeof(TOrig)) }.Concat(parameters)), parameters).Compile();
            }
            Chain<TOrig>.hooks = hooks;
            Chain<TOrig>.folded = (TOrig)orig;
        }
        return Chain<TOrig>.folded;
    }

    private static class Chain<TOrig>
    {
        public static Delegate hooks;
        public static TOrig folded;
    }
}

namespace On
{
    public static class StaticWorld
    {
        public delegate void orig_InitStaticWorld();
        public delegate void hook_InitStaticWorld(orig_InitStaticWorld orig);
        public static hook_InitStaticWorld InitStaticWorld;
    }

    public static class CreatureTemplate
    {
        public delegate void orig_ctor_Type_CreatureTemplate_List1_List1_Relationship(global::CreatureTemplate self, global::CreatureTemplate.Type type, global::CreatureTemplate ancestor, List<TileTypeResistance> tileResistances, List<TileConnectionResistance> connectionResistances, global::CreatureTemplate.Relationship defaultRelationship);
        public delegate void hook_ctor_Type_CreatureTemplate_List1_List1_Relationship(orig_ctor_Type_CreatureTemplate_List1_List1_Relationship orig, global::CreatureTemplate self, global::CreatureTemplate.Type type, global::CreatureTemplate ancestor, List<TileTypeResistance> tileResistances, List<TileConnectionResistance> connectionResistances, global::CreatureTemplate.Relationship defaultRelationship);
        public static hook_ctor_Type_CreatureTemplate_List1_List1_Relationship ctor_Type_CreatureTemplate_List1_List1_Relationship;
    }

    public static class LizardBreeds
    {
        public delegate global::CreatureTemplate orig_BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate(global::CreatureTemplate.Type type, global::CreatureTemplate lizardAncestor, global::CreatureTemplate pinkTemplate, global::CreatureTemplate blueTemplate, global::CreatureTemplate greenTemplate);
        public delegate global::CreatureTemplate hook_BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate(orig_BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate orig, global::CreatureTemplate.Type type, global::CreatureTemplate lizardAncestor, global::CreatureTemplate pinkTemplate, global::CreatureTemplate blueTemplate, global::CreatureTemplate greenTemplate);
        public static hook_BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate;
    }

    public static class AbstractCreature
    {
        public delegate void orig_Realize(global::AbstractCreature self);
        public delegate void hook_Realize(orig_Realize orig, global::AbstractCreature self);
        public static hook_Realize Realize;
    }

    public static class Lizard
    {
        public delegate void orig_ctor(global::Lizard self, global::AbstractCreature abstractCreature, World world);
        public delegate void hook_ctor(orig_ctor orig, global::Lizard self, global::AbstractCreature abstractCreature, World world);
        public static hook_ctor ctor;
    }

    public static class LizardAI
    {
        public delegate void orig_ctor(global::LizardAI self, global::AbstractCreature creature, World world);
        public delegate void hook_ctor(orig_ctor orig, global::LizardAI self, global::AbstractCreature creature, World world);
        public static hook_ctor ctor;

        public static class LurkTracker
        {
            public delegate float orig_Utility(global::LizardAI.LurkTracker self);
            public delegate float hook_Utility(orig_Utility orig, global::LizardAI.LurkTracker self);
            public static hook_Utility Utility;

            public delegate float orig_LurkPosScore(global::LizardAI.LurkTracker self, WorldCoordinate testLurkPos);
            public delegate float hook_LurkPosScore(orig_LurkPosScore orig, global::LizardAI.LurkTracker self, WorldCoordinate testLurkPos);
            public static hook_LurkPosScore LurkPosScore;
        }
    }

    public static class LizardJumpModule
    {
        public delegate void orig_Jump(global::LizardJumpModule self);
        public delegate void hook_Jump(orig_Jump orig, global::LizardJumpModule self);
        public static hook_Jump Jump;
    }

    public static class LizardGraphics
    {
        public delegate void orig_ctor(global::LizardGraphics self, PhysicalObject ow);
        public delegate void hook_ctor(orig_ctor orig, global::LizardGraphics self, PhysicalObject ow);
        public static hook_ctor ctor;
    }

    public static class LizardVoice
    {
        public delegate SoundID orig_GetMyVoiceTrigger(global::LizardVoice self);
        public delegate SoundID hook_GetMyVoiceTrigger(orig_GetMyVoiceTrigger orig, global::LizardVoice self);
        public static hook_GetMyVoiceTrigger GetMyVoiceTrigger;
    }

    public static class RoomCamera
    {
        public delegate void orig_Update(global::RoomCamera self);
        public delegate void hook_Update(orig_Update orig, global::RoomCamera self);
        public static hook_Update Update;
    }

    public static class MultiplayerUnlocks
    {
        public delegate bool orig_SandboxItemUnlocked(global::MultiplayerUnlocks self, global::MultiplayerUnlocks.SandboxUnlockID unlock);
        public delegate bool hook_SandboxItemUnlocked(orig_SandboxItemUnlocked orig, global::MultiplayerUnlocks self, global::MultiplayerUnlocks.SandboxUnlockID unlock);
        public static hook_SandboxItemUnlocked SandboxItemUnlocked;

        public delegate global::MultiplayerUnlocks.SandboxUnlockID orig_SandboxUnlockForSymbolData(IconSymbol.IconSymbolData data);
        public delegate global::MultiplayerUnlocks.SandboxUnlockID hook_SandboxUnlockForSymbolData(orig_SandboxUnlockForSymbolData orig, IconSymbol.IconSymbolData data);
        public static hook_SandboxUnlockForSymbolData SandboxUnlockForSymbolData;

        public delegate IconSymbol.IconSymbolData orig_SymbolDataForSandboxUnlock(global::MultiplayerUnlocks.SandboxUnlockID unlockID);
        public delegate IconSymbol.IconSymbolData hook_SymbolDataForSandboxUnlock(orig_SymbolDataForSandboxUnlock orig, global::MultiplayerUnlocks.SandboxUnlockID unlockID);
        public static hook_SymbolDataForSandboxUnlock SymbolDataForSandboxUnlock;
    }

    public static class CreatureSymbol
    {
        public delegate Color orig_ColorOfCreature(IconSymbol.IconSymbolData iconData);
        public delegate Color hook_ColorOfCreature(orig_ColorOfCreature orig, IconSymbol.IconSymbolData iconData);
        public static hook_ColorOfCreature ColorOfCreature;

        public delegate string orig_SpriteNameOfCreature(IconSymbol.IconSymbolData iconData);
        public delegate string hook_SpriteNameOfCreature(orig_SpriteNameOfCreature orig, IconSymbol.IconSymbolData iconData);
        public static hook_SpriteNameOfCreature SpriteNameOfCreature;
    }
}

namespace On.Menu
{
    public static class SandboxSettingsInterface
    {
        public delegate void orig_DefaultKillScores(ref int[] killScores);
        public delegate void hook_DefaultKillScores(orig_DefaultKillScores orig, ref int[] killScores);
        public static hook_DefaultKillScores DefaultKillScores;
    }
}

namespace On.DevInterface.MapPage
{
    public static class CreatureVis
    {
        public delegate string orig_CritString(global::AbstractCreature crit);
        public delegate string hook_CritString(orig_CritString orig, global::AbstractCreature crit);
        public static hook_CritString CritString;

        public delegate Color orig_CritCol(global::AbstractCreature crit);
        public delegate Color hook_CritCol(orig_CritCol orig, global::AbstractCreature crit);
        public static hook_CritCol CritCol;
    }
}

namespace On.VoidSea
{
    public static class VoidWorm
    {
        public delegate void orig_Update(global::VoidSea.VoidWorm self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::VoidSea.VoidWorm self, bool eu);
        public static hook_Update Update;

        public delegate void orig_DrawSprites(global::VoidSea.VoidWorm self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, Vector2 camPos);
        public delegate void hook_DrawSprites(orig_DrawSprites orig, global::VoidSea.VoidWorm self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, Vector2 camPos);
        public static hook_DrawSprites DrawSprites;
    }

    public static class VoidSeaScene
    {
        public delegate void orig_ctor(global::VoidSea.VoidSeaScene self, Room room);
        public delegate void hook_ctor(orig_ctor orig, global::VoidSea.VoidSeaScene self, Room room);
        public static hook_ctor ctor;
    }
}
