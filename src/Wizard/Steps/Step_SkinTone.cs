/*
 * Offers every skin melanin gene from EnumToDef as a choice with a colour swatch, with no
 * sampling.
 */
using System.Collections.Generic;
using RimFace.Core;

namespace RimFace.Wizard.Steps
{
    public class Step_SkinTone : WizardStep
    {
        public const string StepId = "skinTone";
        public override string Id => StepId;
        public override string Section => "Body";
        public override string Prompt => "Pick a skin tone.";

        public override IReadOnlyList<Choice> GetChoices(WizardState s)
        {
            var result = new List<Choice>();
            foreach (var gene in EnumToDef.AllSkinMelaninGenes())
            {
                // Genes without a base skin colour get a gray swatch instead of none.
                var color = gene.skinColorBase ?? UnityEngine.Color.gray;
                result.Add(new Choice(gene.defName, gene.LabelCap.ToString(), gene, color, null, gene.description));
            }
            return result;
        }
    }
}
