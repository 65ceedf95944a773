/*
 * The rules the jobs rest on: which defs count as child-like, which beards fit each presence, and
 * a snapshot that gives back a pawn with every part changed.
 */
using System.Linq;
using RimFace.Core;
using RimFace.Example;
using RimWorld;
using Verse;
using Xunit;

namespace RimFace.Tests
{
    [Collection("game")]
    public class RuleTests
    {
        public RuleTests() { Host.Start(); }

        /// <summary>
        /// The stub database returns null for an unknown defName, so a misspelled name here passes
        /// null to the code under test.
        /// </summary>
        private static T Named<T>(string defName) where T : Def => DefDatabase<T>.GetNamedSilentFail(defName);

        [Fact]
        public void ChildLikeDefsAreTheChildAndBabyBodiesAndDefsNamedForChildren()
        {
            // Child-like covers the Child and Baby bodies and defs named for children, such as
            // Child_Average and KidBowl; Thin and Gaunt are not child-like.
            Assert.True(AgeFilter.IsChildLike(BodyTypeDefOf.Child));
            Assert.True(AgeFilter.IsChildLike(BodyTypeDefOf.Baby));
            Assert.True(AgeFilter.IsChildLike(Named<HeadTypeDef>("Child_Average")));
            Assert.True(AgeFilter.IsChildLike(Named<HairDef>("KidBowl")));
            Assert.False(AgeFilter.IsChildLike(BodyTypeDefOf.Thin));
            Assert.False(AgeFilter.IsChildLike(Named<HeadTypeDef>("Gaunt")));
        }

        [Fact]
        public void EachBeardPresenceGetsItsOwnBeardsAndNoneGetsNone()
        {
            // defNames are joined in the order BeardsByPresence returns them, so the two long
            // beards must come back as Beard_Long and then Beard_Full.
            string Beards(string presence) => string.Join(",", EnumToDef.BeardsByPresence(presence).Select(b => b.defName));
            Assert.Equal("Stubble", Beards("stubble"));
            Assert.Equal("Short_Goatee", Beards("short"));
            Assert.Equal("Beard_Long,Beard_Full", Beards("long"));
            Assert.Equal("Bushy", Beards("bushy"));
            Assert.Equal("Moustache_Handlebar", Beards("moustache"));
            Assert.Empty(EnumToDef.BeardsByPresence("none"));
        }

        [Fact]
        public void SnapshotGivesBackAPawnWithEveryPartChanged()
        {
            var pawn = Host.Pawns[0];
            // Gene names are sorted, so the comparison does not depend on the order in which genes
            // are added back.
            string Genes() => string.Join(",", pawn.genes.GenesListForReading.Select(g => g.def.defName).OrderBy(n => n));
            var look = PortraitsCache.Describe(pawn);
            var genes = Genes();
            // The snapshot is taken before the name is set directly and before Apply changes every
            // part of the look.
            var snapshot = PawnSnapshot.Capture(pawn);

            pawn.Name = new NameTriple("A", "B", "C");
            PawnApplicator.Apply(pawn, new PawnLookPayload
            {
                Gender = Gender.Male, AgeYears = 70, BodyType = BodyTypeDefOf.Hulk, SkinGene = Named<GeneDef>("Skin_Dark"),
                HeadType = Named<HeadTypeDef>("Gaunt"), Hair = Named<HairDef>("Mohawk"), HairColorGene = Named<GeneDef>("Hair_Red"),
                Beard = Named<BeardDef>("Bushy"), FaceTattoo = Named<TattooDef>("Face_Circuit"), BodyTattoo = Named<TattooDef>("Body_Barcode")
            });
            Assert.Equal("Male, 70y, Hulk body, Gaunt head, Mohawk hair #B2331A, skin #664026, Bushy beard, tattoos Face_Circuit/Body_Barcode",
                PortraitsCache.Describe(pawn));
            // After Apply, the pawn's genes are exactly the new skin and hair-color genes.
            Assert.Equal("Hair_Red,Skin_Dark", Genes());

            // Restore must bring back the look, the gene list and the name, even though the name
            // was changed outside Apply.
            snapshot.Restore(pawn);
            Assert.Equal(look, PortraitsCache.Describe(pawn));
            Assert.Equal(genes, Genes());
            Assert.Equal("Jane 'Jay' Doe", pawn.Name.ToStringFull);
        }
    }
}
