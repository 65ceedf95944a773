/*
 * Offers every hair colour gene from EnumToDef, each with a swatch taken from the gene's hair
 * colour override, with no sampling.
 */
using System.Collections.Generic;
using RimFace.Core;

namespace RimFace.Wizard.Steps
{
    public class Step_HairColor : WizardStep
    {
        public const string StepId = "hairColor";
        public override string Id => StepId;
        public override string Section => "Hair";
        public override string Prompt => "What color hair?";

        public override IReadOnlyList<Choice> GetChoices(WizardState s)
        {
            var result = new List<Choice>();
            // The list is not filtered by any earlier pick, so a reroll returns the same genes.
            foreach (var gene in EnumToDef.AllHairColorGenes())
                result.Add(new Choice(gene.defName, gene.LabelCap.ToString(), gene, gene.hairColorOverride.Value, null, gene.description));
            return result;
        }
    }
}
