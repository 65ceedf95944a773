/*
 * Everything the wizard and its name fields change on a pawn, captured once and put back as often
 * as needed: name, gender, biological age, body, head, hair and its colour, skin colour with the
 * skin and hair colour genes, beard and tattoos.
 */
using System.Collections.Generic;
using System.Linq;
using RimWorld;
using UnityEngine;
using Verse;

namespace RimFace.Core
{
    public class PawnSnapshot
    {
        private Name _name;
        private Gender _gender;
        private long _ageTicks;
        private BodyTypeDef _bodyType;
        private HeadTypeDef _headType;
        private HairDef _hair;
        private Color _hairColor;
        private Color _skinColor;
        private List<GeneDef> _colorGenes;
        private BeardDef _beard;
        private TattooDef _faceTattoo;
        private TattooDef _bodyTattoo;

        private static bool IsColorGene(GeneDef g) => g.skinColorBase.HasValue || g.hairColorOverride.HasValue;

        public static PawnSnapshot Capture(Pawn pawn)
        {
            return new PawnSnapshot
            {
                _name = pawn.Name,
                _gender = pawn.gender,
                _ageTicks = pawn.ageTracker.AgeBiologicalTicks,
                _bodyType = pawn.story.bodyType,
                _headType = pawn.story.headType,
                _hair = pawn.story.hairDef,
                _hairColor = pawn.story.HairColor,
                _skinColor = pawn.story.SkinColorBase,
                _colorGenes = pawn.genes?.GenesListForReading.Select(g => g.def).Where(IsColorGene).ToList(),
                _beard = pawn.style.beardDef,
                _faceTattoo = pawn.style.FaceTattoo,
                _bodyTattoo = pawn.style.BodyTattoo
            };
        }

        public void Restore(Pawn pawn)
        {
            pawn.Name = _name;
            pawn.gender = _gender;
            pawn.ageTracker.AgeBiologicalTicks = _ageTicks;
            pawn.story.bodyType = _bodyType;
            pawn.story.headType = _headType;
            pawn.story.hairDef = _hair;
            pawn.story.HairColor = _hairColor;
            pawn.story.SkinColorBase = _skinColor;
            if (pawn.genes != null)
            {
                // Only colour genes the pawn didn't have are removed, and only missing ones added.
                foreach (var gene in pawn.genes.GenesListForReading.Where(g => IsColorGene(g.def) && !_colorGenes.Contains(g.def)).ToList())
                    pawn.genes.RemoveGene(gene);
                foreach (var def in _colorGenes.Where(d => pawn.genes.GetGene(d) == null))
                    pawn.genes.AddGene(def, false);
            }
            pawn.style.beardDef = _beard;
            pawn.style.FaceTattoo = _faceTattoo;
            pawn.style.BodyTattoo = _bodyTattoo;
            // A portrait rendered before the restore shows a look the pawn no longer has.
            PortraitsCache.SetDirty(pawn);
        }
    }
}
