/*
 * The icon the game gives a def: style items (hair, beards, tattoos) have one; body and head types
 * have none, and their tiles show the label alone.
 */
using RimWorld;
using UnityEngine;
using Verse;

namespace RimFace.UI
{
    public static class IconHelper
    {
        public static Texture2D ForDef(Def def) => (def as StyleItemDef)?.Icon;
    }
}
