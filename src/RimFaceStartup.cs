/*
 * The mod's start: the game runs this static constructor once it has loaded, and it applies every
 * Harmony patch in this assembly, among them the character card's "Pawn Maker" button.
 */
using HarmonyLib;
using Verse;

namespace RimFace
{
    [StaticConstructorOnStartup]
    public static class RimFaceStartup
    {
        static RimFaceStartup()
        {
            new Harmony("rimface.pawnmaker").PatchAll();
        }
    }
}
