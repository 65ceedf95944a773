/*
 * Offers every face tattoo from EnumToDef with its icon, with no sampling.
 */
using System.Collections.Generic;
using RimFace.Core;
using RimFace.UI;

namespace RimFace.Wizard.Steps
{
    public class Step_FaceTattoo : WizardStep
    {
        /// <summary>
        /// The key under which this step's pick is stored, read back by WizardPayloadBuilder and
        /// listed by PicksSummary.
        /// </summary>
        public const string StepId = "faceTattoo";
        public override string Id => StepId;
        public override string Section => "Tattoos";
        public override string Prompt => "Any face tattoo?";

        public override IReadOnlyList<Choice> GetChoices(WizardState s)
        {
            var result = new List<Choice>();
            // A new list each call, one choice per face tattoo; the state isn't read, so earlier
            // picks never narrow it.
            foreach (var t in EnumToDef.FaceTattoos())
                result.Add(new Choice(t.defName, t.LabelCap.ToString(), t, null, IconHelper.ForDef(t), t.description));
            return result;
        }
    }
}
