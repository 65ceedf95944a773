/*
 * Offers beard styles for the picked presence, shown only when a presence other than none has been
 * chosen. At widen level 0 it samples four beards matching that presence; once widened it lists
 * every beard def except the no-beard entry, whatever the presence.
 */
using System.Collections.Generic;
using System.Linq;
using RimFace.Core;
using RimFace.UI;
using RimWorld;
using Verse;

namespace RimFace.Wizard.Steps
{
    public class Step_BeardStyle : WizardStep
    {
        public const string StepId = "beardStyle";
        public override string Id => StepId;
        public override string Section => "Beard";
        public override string Prompt => "Pick a beard style.";

        public override bool ShouldShow(WizardState s)
        {
            // No presence pick yet means hidden, so the controller's approximate step count leaves
            // this step out until then.
            if (!s.Has("beardPresence")) return false;
            return s.Get<string>("beardPresence") != "none";
        }

        public override bool SupportsWiden { get; } = true;
        /// <summary>
        /// Only one widen step exists, from the presence-matched sample to the full list.
        /// </summary>
        public override bool CanWidenMore(WizardState s) => s.WidenLevel(Id) == 0;

        // Same widen-then-sample pattern as Step_HairStyle.
        public override IReadOnlyList<Choice> GetChoices(WizardState s)
        {
            string presence = s.Get<string>("beardPresence");

            // Filter chain: presence -> sample 4 styles of that presence.
            // Widen: anything except the engine's NoBeard entry, all shown.
            List<BeardDef> pool;
            if (s.WidenLevel(Id) == 0)
            {
                // If fewer than four beards match, Sample returns all of them, and if none match
                // the step has no choices.
                pool = EnumToDef.BeardsByPresence(presence).ToList();
                pool = ChoicePool.Sample(pool, ChoicePool.DefaultSize);
            }
            else
            {
                pool = DefDatabase<BeardDef>.AllDefsListForReading
                    .Where(b => b != BeardDefOf.NoBeard)
                    .ToList();
            }

            var result = new List<Choice>();
            foreach (var b in pool)
            {
                result.Add(new Choice(
                    b.defName,
                    b.LabelCap.ToString(),
                    b,
                    null,
                    IconHelper.ForDef(b),
                    b.LabelCap.ToString()));
            }
            return result;
        }
    }
}
