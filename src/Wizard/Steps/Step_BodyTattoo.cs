/*
 * Offers every body tattoo from EnumToDef with its icon, with no sampling.
 */
using System.Collections.Generic;
using RimFace.Core;
using RimFace.UI;

namespace RimFace.Wizard.Steps
{
    public class Step_BodyTattoo : WizardStep
    {
        /// <summary>
        /// The key under which this step's pick is stored, read back by WizardPayloadBuilder and
        /// listed by PicksSummary.
        /// </summary>
        public const string StepId = "bodyTattoo";
        public override string Id => StepId;
        public override string Section => "Tattoos";
        public override string Prompt => "Any body tattoo?";

        public override IReadOnlyList<Choice> GetChoices(WizardState s)
        {
            var result = new List<Choice>();
            // A new list each call, one choice per body tattoo; the state isn't read, so earlier
            // picks never narrow it.
            foreach (var t in EnumToDef.BodyTattoos())
                result.Add(new Choice(t.defName, t.LabelCap.ToString(), t, null, IconHelper.ForDef(t), t.description));
            return result;
        }
    }
}
