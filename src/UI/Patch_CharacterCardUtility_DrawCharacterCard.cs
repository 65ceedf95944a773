/*
 * A Harmony postfix on CharacterCardUtility.DrawCharacterCard that draws a "Pawn Maker" button on
 * humanlike pawns' cards and opens Dialog_PawnWizard for that pawn.
 */
using HarmonyLib;
using RimWorld;
using Verse;
using UnityEngine;

namespace RimFace.UI
{
    // Inject a "Pawn Maker" button into the upper right of the character card.
    [HarmonyPatch(typeof(CharacterCardUtility), "DrawCharacterCard")]
    public static class Patch_CharacterCardUtility_DrawCharacterCard
    {
        private const float ButtonW = 120f;
        private const float ButtonH = 28f;

        [HarmonyPostfix]
        public static void Postfix(Rect rect, Pawn pawn)
        {
            if (pawn == null) return;
            if (!pawn.RaceProps.Humanlike) return;

            // xMax − 120 − 56 = xMax − 176, so the 120 px button ends 56 px inside the card's
            // right edge.
            var btnRect = new Rect(rect.xMax - ButtonW - 56f, rect.y + 4f, ButtonW, ButtonH);
            if (Widgets.ButtonText(btnRect, "Pawn Maker"))
            {
                Find.WindowStack.Add(new Dialog_PawnWizard(pawn));
            }
        }
    }
}
