/*
 * Sets each part of the pawn that the payload holds through the game's own fields. Skin and hair
 * colour come from the picked gene, which takes the place of the pawn's former gene of that kind.
 */
using System;
using System.Linq;
using RimWorld;
using Verse;

namespace RimFace.Core
{
    public static class PawnApplicator
    {
        public static void Apply(Pawn pawn, PawnLookPayload p)
        {
            if (p.Gender.HasValue) pawn.gender = p.Gender.Value;
            if (p.AgeYears.HasValue) pawn.ageTracker.AgeBiologicalTicks = (long)p.AgeYears.Value * GenDate.TicksPerYear;
            if (p.BodyType != null) pawn.story.bodyType = p.BodyType;
            if (p.HeadType != null) pawn.story.headType = p.HeadType;
            if (p.Hair != null) pawn.story.hairDef = p.Hair;
            if (p.SkinGene != null)
            {
                ReplaceGene(pawn, p.SkinGene, g => g.skinColorBase.HasValue);
                pawn.story.SkinColorBase = p.SkinGene.skinColorBase.Value;
            }
            if (p.HairColorGene != null)
            {
                ReplaceGene(pawn, p.HairColorGene, g => g.hairColorOverride.HasValue);
                pawn.story.HairColor = p.HairColorGene.hairColorOverride.Value;
            }
            if (p.Beard != null) pawn.style.beardDef = p.Beard;
            if (p.FaceTattoo != null) pawn.style.FaceTattoo = p.FaceTattoo;
            if (p.BodyTattoo != null) pawn.style.BodyTattoo = p.BodyTattoo;
        }

        /// <summary>Removes the pawn's genes of one kind and gives it the picked gene instead.</summary>
        private static void ReplaceGene(Pawn pawn, GeneDef picked, Func<GeneDef, bool> ofKind)
        {
            if (pawn.genes == null) return;
            foreach (var gene in pawn.genes.GenesListForReading.Where(g => ofKind(g.def)).ToList())
                pawn.genes.RemoveGene(gene);
            pawn.genes.AddGene(picked, false);
        }
    }
}
