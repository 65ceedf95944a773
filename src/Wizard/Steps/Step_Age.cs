/*
 * Fixed age step where each bracket carries one representative age in years, e.g. Adult (30s-40s)
 * carries 35 and Ancient (80+) carries 85; nothing is sampled, so rerolling gives the same five
 * options.
 */
using System.Collections.Generic;

namespace RimFace.Wizard.Steps
{
    public class Step_Age : WizardStep
    {
        public const string StepId = "age";
        public override string Id => StepId;
        public override string Section => "Identity";
        public override string Prompt => "How old are they?";

        public override IReadOnlyList<Choice> GetChoices(WizardState s) => new[]
        {
            new Choice("young",  "Young Adult (20s)", 24),
            new Choice("adult",  "Adult (30s-40s)",  35),
            new Choice("middle", "Middle-Aged (50s)", 55),
            new Choice("elder",  "Elder (60s-70s)",  68),
            new Choice("ancient","Ancient (80+)",    85),
        };
    }
}
