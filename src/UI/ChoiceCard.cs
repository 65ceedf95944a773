/*
 * One tile of a step's grid: the choice's icon or colour swatch above its label, a tooltip, a mark
 * on the current pick, and true when the tile is clicked.
 */
using RimFace.Wizard;
using UnityEngine;
using Verse;

namespace RimFace.UI
{
    public static class ChoiceCard
    {
        private const float LabelH = 28f;

        public static bool Draw(Rect tile, Choice c, bool isCurrent)
        {
            if (isCurrent) Widgets.DrawHighlightSelected(tile);
            else if (Mouse.IsOver(tile)) Widgets.DrawHighlight(tile);

            Rect art = new Rect(tile.x + 8f, tile.y + 8f, tile.width - 16f, tile.height - LabelH - 12f);
            if (c.Icon != null) GUI.DrawTexture(art, c.Icon, ScaleMode.ScaleToFit);
            else if (c.SwatchColor.HasValue) Widgets.DrawBoxSolid(art, c.SwatchColor.Value);

            TextAnchor before = Text.Anchor;
            Text.Anchor = TextAnchor.MiddleCenter;
            Widgets.Label(new Rect(tile.x, tile.yMax - LabelH, tile.width, LabelH), c.Label);
            Text.Anchor = before;

            if (!c.Tooltip.NullOrEmpty()) TooltipHandler.TipRegion(tile, c.Tooltip);
            return Widgets.ButtonInvisible(tile);
        }
    }
}
