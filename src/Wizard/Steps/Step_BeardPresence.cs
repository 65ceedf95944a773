/*
 * Fixed set of six facial hair levels whose values are plain strings; none makes the beard style
 * step hide itself, any other value shows it, and the variation generator sets long when it
 * changes a beard.
 */
using System.Collections.Generic;

namespace RimFace.Wizard.Steps
{
    public class Step_BeardPresence : WizardStep
    {
        public const string StepId = "beardPresence";
        public override string Id => StepId;
        public override string Section => "Beard";
        public override string Prompt => "Any facial hair?";

        public override IReadOnlyList<Choice> GetChoices(WizardState s) => new[]
        {
            new Choice("none",      "Clean shaven", "none"),
            new Choice("stubble",   "Stubble",      "stubble"),
            new Choice("short",     "Short beard",  "short"),
            new Choice("long",      "Long beard",   "long"),
            new Choice("bushy",     "Bushy",        "bushy"),
            new Choice("moustache", "Moustache",    "moustache"),
        };
    }
}
