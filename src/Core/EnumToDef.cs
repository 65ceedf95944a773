/*
 * Turns the wizard's categories into the game's defs: colour genes by the colour they set, beards
 * by the presence word of Step_BeardPresence, and tattoos by their type.
 */
using System.Collections.Generic;
using System.Linq;
using RimWorld;
using Verse;

namespace RimFace.Core
{
    public static class EnumToDef
    {
        /// <summary>Words in a beard's defName that fit each presence; "none" has no beards.</summary>
        private static readonly Dictionary<string, string[]> BeardWords = new Dictionary<string, string[]>
        {
            { "stubble",   new[] { "stubble" } },
            { "short",     new[] { "short", "goatee" } },
            { "long",      new[] { "long", "full" } },
            { "bushy",     new[] { "bushy", "thick" } },
            { "moustache", new[] { "moustache", "mustache" } }
        };

        public static IEnumerable<GeneDef> AllSkinMelaninGenes() =>
            DefDatabase<GeneDef>.AllDefsListForReading.Where(g => g.skinColorBase.HasValue);

        public static IEnumerable<GeneDef> AllHairColorGenes() =>
            DefDatabase<GeneDef>.AllDefsListForReading.Where(g => g.hairColorOverride.HasValue);

        public static IEnumerable<BeardDef> BeardsByPresence(string presence)
        {
            if (presence == null || !BeardWords.TryGetValue(presence, out var words)) return Enumerable.Empty<BeardDef>();
            return DefDatabase<BeardDef>.AllDefsListForReading
                .Where(b => b != BeardDefOf.NoBeard && words.Any(w => b.defName.ToLowerInvariant().Contains(w)));
        }

        public static IEnumerable<TattooDef> FaceTattoos() =>
            DefDatabase<TattooDef>.AllDefsListForReading.Where(t => t.tattooType == TattooType.Face);

        public static IEnumerable<TattooDef> BodyTattoos() =>
            DefDatabase<TattooDef>.AllDefsListForReading.Where(t => t.tattooType == TattooType.Body);
    }
}
