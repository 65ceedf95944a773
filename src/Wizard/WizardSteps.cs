/*
 * Builds the fixed order of steps the controller walks, as new step instances on each call; the
 * controller passes over any step whose ShouldShow is false, such as beard style after a
 * clean-shaven pick.
 */
using System.Collections.Generic;
using RimFace.Wizard.Steps;

namespace RimFace.Wizard
{
    public static class WizardSteps
    {
        public static List<WizardStep> BuildDefault()
        {
            return new List<WizardStep>
            {
                new Step_Gender(),
                new Step_Age(),
                new Step_BodyType(),
                new Step_SkinTone(),
                new Step_HeadShape(),
                new Step_HairStyle(),
                new Step_HairColor(),
                new Step_BeardPresence(),
                new Step_BeardStyle(),
                new Step_FaceTattoo(),
                new Step_BodyTattoo()
            };
        }
    }
}
