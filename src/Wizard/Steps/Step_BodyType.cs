/*
 * Lists every body type that is not child-like, with no sampling, each as a choice with an icon
 * from IconHelper.
 */
using System.Collections.Generic;
using System.Linq;
using RimFace.Core;
using RimFace.UI;
using RimWorld;
using UnityEngine;
using Verse;

namespace RimFace.Wizard.Steps
{
    public class Step_BodyType : WizardStep
    {
        public const string StepId = "bodyType";
        public override string Id => StepId;
        public override string Section => "Body";
        public override string Prompt => "What's their build?";

        public override IReadOnlyList<Choice> GetChoices(WizardState s)
        {
            IEnumerable<BodyTypeDef> pool = DefDatabase<BodyTypeDef>.AllDefsListForReading
                .Where(d => !AgeFilter.IsChildLike(d));

            var result = new List<Choice>();
            foreach (var d in pool)
            {
                result.Add(new Choice(
                    d.defName,
                    PrettyLabel(d),
                    d,
                    null,
                    IconHelper.ForDef(d),
                    d.LabelCap.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Compares by reference against five of the engine's known body type defs to give them
        /// friendlier names; any other body type shows its raw defName.
        /// </summary>
        private string PrettyLabel(BodyTypeDef d)
        {
            if (d == BodyTypeDefOf.Thin)   return "Thin";
            if (d == BodyTypeDefOf.Hulk)   return "Hulking";
            if (d == BodyTypeDefOf.Fat)    return "Heavy";
            if (d == BodyTypeDefOf.Male)   return "Masculine";
            if (d == BodyTypeDefOf.Female) return "Feminine";
            return d.defName;
        }
    }
}
