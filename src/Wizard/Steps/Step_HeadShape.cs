/*
 * Shows every adult head type the target pawn can use, grouped by gender category and sorted by
 * name, with no sampling and widening switched off. A head qualifies when it is not child-like and
 * each gene it requires is present on the pawn.
 */
using System.Collections.Generic;
using System.Linq;
using RimFace.Core;
using RimFace.UI;
using RimWorld;
using Verse;

namespace RimFace.Wizard.Steps
{
    public class Step_HeadShape : WizardStep
    {
        public const string StepId = "headShape";
        public override string Id => StepId;
        public override string Section => "Face";
        public override string Prompt => "What head shape?";
        public override bool SupportsWiden => false;

        public override IReadOnlyList<Choice> GetChoices(WizardState s)
        {
            IEnumerable<HeadTypeDef> pool = CompatibleHeads(s.TargetPawn);

            // Sort by category so each category stays contiguous in the grid.
            var ordered = pool.OrderBy(h => CategoryKey(h))
                              .ThenBy(h => h.defName)
                              .ToList();

            // Compatible heads are never sampled - user must see every
            // valid option organized by category.
            var choices = new List<Choice>();
            foreach (var d in ordered)
            {
                choices.Add(new Choice(
                    d.defName,
                    HeadLabels.Pretty(d),
                    d,
                    null,
                    IconHelper.ForDef(d),
                    d.defName));
            }
            return choices;
        }

        /// <summary>
        /// Show only heads whose required genes are ALL present on the target
        /// pawn. A head with empty requiredGenes is always safe; one with
        /// requirements only applies when the pawn has every listed gene.
        /// </summary>
        internal static IEnumerable<HeadTypeDef> CompatibleHeads(Pawn pawn)
        {
            return DefDatabase<HeadTypeDef>.AllDefsListForReading
                .Where(h => !AgeFilter.IsChildLike(h))
                .Where(h => PawnSatisfiesGeneRequirements(pawn, h));
        }

        private static bool PawnSatisfiesGeneRequirements(Pawn pawn, HeadTypeDef h)
        {
            // Null or empty requiredGenes passes for any pawn, even a missing one.
            if (h.requiredGenes.NullOrEmpty()) return true;
            // A head with requirements is dropped when there is no pawn or the pawn has no gene
            // tracker.
            if (pawn?.genes == null) return false;
            // One missing gene is enough to reject the head.
            foreach (var g in h.requiredGenes)
                if (pawn.genes.GetGene(g) == null) return false;
            return true;
        }

        // Groups heads by gender (any, male, female), then by defName.
        private static string CategoryKey(HeadTypeDef h)
        {
            // The numeric prefixes set group order: any-gender heads first, then male, then
            // female; e.g. a female head named Foo gets 2_Female_Foo and sorts after all male
            // heads.
            string gender = h.gender == Gender.Male ? "1_Male"
                         : h.gender == Gender.Female ? "2_Female"
                         : "0_Any";
            return gender + "_" + h.defName;
        }
    }
}
