/*
 * Fixed first identity step with two choices whose values are the engine's Gender enum; the list
 * never changes, so a reroll shows the same pair.
 */
using System.Collections.Generic;
using Verse;

namespace RimFace.Wizard.Steps
{
    public class Step_Gender : WizardStep
    {
        public const string StepId = "gender";
        public override string Id => StepId;
        public override string Section => "Identity";
        public override string Prompt => "Are they a man or a woman?";

        public override IReadOnlyList<Choice> GetChoices(WizardState s) => new[]
        {
            new Choice("male",   "Man",   Gender.Male),
            new Choice("female", "Woman", Gender.Female)
        };
    }
}
