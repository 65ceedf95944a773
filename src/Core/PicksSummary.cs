/*
 * The text of the "All set!" screen: one line a pick, in step order, with a readable value.
 */
using System.Collections.Generic;
using System.Linq;
using RimFace.Wizard;
using Verse;

namespace RimFace.Core
{
    public static class PicksSummary
    {
        /// <summary>
        /// Output follows this order, not the order picks were made; each key is a step id, as
        /// faceTattoo and bodyTattoo are for the tattoo steps.
        /// </summary>
        private static readonly (string key, string title)[] Lines =
        {
            ("gender", "Gender"), ("age", "Age"), ("bodyType", "Build"), ("skinTone", "Skin"),
            ("headShape", "Head"), ("hairStyle", "Hair"), ("hairColor", "Hair color"),
            ("beardPresence", "Facial hair"), ("beardStyle", "Beard style"),
            ("faceTattoo", "Face tattoo"), ("bodyTattoo", "Body tattoo")
        };

        public static string Build(WizardState s)
        {
            var lines = Lines.Where(l => s.Has(l.key)).Select(l => $"{l.title}: {Readable(s.Picks[l.key])}").ToList();
            // With nothing picked, a fixed line stands in for the list.
            return lines.Count == 0 ? "No picks yet." : string.Join("\n", lines);
        }

        private static string Readable(object value)
        {
            switch (value)
            {
                // Checked before the Def case, which a HeadTypeDef would also match:
                // Female_AverageNormal prints "Average Normal (Female)".
                case HeadTypeDef head: return HeadLabels.Pretty(head);
                case Def def: return def.LabelCap;
                case int years: return years + " years";
                // A string such as the beard presence prints as it is; null prints "-".
                default: return value?.ToString() ?? "-";
            }
        }
    }
}
