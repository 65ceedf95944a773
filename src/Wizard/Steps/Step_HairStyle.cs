/*
 * Offers hair styles that have a graphic and are not child-like, four at a time by default or the
 * whole list once widened.
 */
using System.Collections.Generic;
using System.Linq;
using RimFace.Core;
using RimFace.UI;
using RimWorld;
using Verse;

namespace RimFace.Wizard.Steps
{
    public class Step_HairStyle : WizardStep
    {
        public const string StepId = "hairStyle";
        public override string Id => StepId;
        public override string Section => "Hair";
        public override string Prompt => "Which hairstyle?";

        // Widen only jumps to the full visible pool - no more sampling.
        public override bool SupportsWiden { get; } = true;
        /// <summary>
        /// Widening is possible only from level 0, so one widen switches to the full list and
        /// further widens are reported as unavailable.
        /// </summary>
        public override bool CanWidenMore(WizardState s) => s.WidenLevel(Id) == 0;

        public override IReadOnlyList<Choice> GetChoices(WizardState s)
        {
            // The sample uses seed 0, so each rebuild after a controller reroll draws a new random
            // four, while the controller's cache keeps them fixed between rebuilds.
            var all = DefDatabase<HairDef>.AllDefsListForReading
                .Where(h => !h.noGraphic && !AgeFilter.IsChildLike(h))
                .ToList();

            // Default: sample 4 per refresh. Widened: every visible entry.
            var pool = s.WidenLevel(Id) == 0
                ? ChoicePool.Sample(all, ChoicePool.DefaultSize)
                : all;

            var result = new List<Choice>();
            foreach (var h in pool)
            {
                result.Add(new Choice(
                    h.defName,
                    h.LabelCap.ToString(),
                    h,
                    null,
                    IconHelper.ForDef(h),
                    h.LabelCap.ToString()));
            }
            return result;
        }
    }
}
