/*
 * The look the wizard's picks describe, read from the picks under the step ids. A part left null
 * has no pick, and PawnApplicator leaves that part of the pawn as it is.
 */
using RimFace.Wizard;
using RimFace.Wizard.Steps;
using RimWorld;
using Verse;

namespace RimFace.Core
{
    public class PawnLookPayload
    {
        public Gender? Gender;
        public int? AgeYears;
        public BodyTypeDef BodyType;
        public GeneDef SkinGene;
        public HeadTypeDef HeadType;
        public HairDef Hair;
        public GeneDef HairColorGene;
        public BeardDef Beard;
        public TattooDef FaceTattoo;
        public TattooDef BodyTattoo;
    }

    public static class WizardPayloadBuilder
    {
        public static PawnLookPayload Build(WizardState s)
        {
            var payload = new PawnLookPayload
            {
                Gender = s.Has(Step_Gender.StepId) ? s.Get<Gender>(Step_Gender.StepId) : (Gender?)null,
                AgeYears = s.Has(Step_Age.StepId) ? s.Get<int>(Step_Age.StepId) : (int?)null,
                BodyType = s.Get<BodyTypeDef>(Step_BodyType.StepId),
                SkinGene = s.Get<GeneDef>(Step_SkinTone.StepId),
                HeadType = s.Get<HeadTypeDef>(Step_HeadShape.StepId),
                Hair = s.Get<HairDef>(Step_HairStyle.StepId),
                HairColorGene = s.Get<GeneDef>(Step_HairColor.StepId),
                FaceTattoo = s.Get<TattooDef>(Step_FaceTattoo.StepId),
                BodyTattoo = s.Get<TattooDef>(Step_BodyTattoo.StepId)
            };
            // Clean shaven means no beard whatever style was picked before; any other presence
            // uses the picked style.
            payload.Beard = s.Get<string>(Step_BeardPresence.StepId) == "none"
                ? BeardDefOf.NoBeard
                : s.Get<BeardDef>(Step_BeardStyle.StepId);
            return payload;
        }
    }
}
