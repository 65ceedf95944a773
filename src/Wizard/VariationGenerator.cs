/*
 * Produces alternative looks for the variation grid by copying the wizard's current picks and
 * overwriting one or two categories in each copy with a random entry from the game's defs or gene
 * lists. Each tweaker writes under its category's picks key and returns a short label, or null
 * when its source list is empty. Nothing reaches the wizard until ApplyTo copies a variant's keys
 * over the state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RimFace.Core;
using RimWorld;
using UnityEngine;
using Verse;

namespace RimFace.Wizard
{
    /// <summary>
    /// One result cell. <see cref="NewPicks"/> contains full WizardState.Picks
    /// keys for the variant; keys present in the base state but missing here
    /// are carried over unchanged when the user clicks the variant.
    /// </summary>
    public class Variation
    {
        public string Label;
        public Texture2D Portrait;
        public Dictionary<string, object> NewPicks;

        /// <summary>Apply NewPicks onto the wizard state, preserving any key not in the variation.</summary>
        public void ApplyTo(WizardState state)
        {
            // Overwrites or adds each key; since NewPicks starts as a full copy of the state's
            // picks, every key that existed at generation time is set back to that snapshot.
            foreach (var kv in NewPicks) state.Picks[kv.Key] = kv.Value;
        }
    }

    /// <summary>
    /// Generates N variations of the pawn by cloning the wizard's current picks
    /// and mutating 1-2 categories per variation. Every 3rd variant mutates two
    /// categories so the set stays mixed.
    /// </summary>
    public static class VariationGenerator
    {
        public static List<Variation> Generate(WizardState state, int count = 9)
        {
            var result = new List<Variation>();
            var tweakers = BuildTweakers();
            for (int i = 0; i < count; i++)
            {
                // A separate copy per variant, so tweaking one variant never touches the wizard
                // state or the other variants.
                var picks = new Dictionary<string, object>(state.Picks);
                // With the default count of 9, indexes 2, 5 and 8 (the third, sixth and ninth
                // cells) mutate two categories and the rest mutate one.
                int mutateCount = (i % 3 == 2) ? 2 : 1;
                var mutated = new List<string>();
                for (int m = 0; m < mutateCount; m++)
                {
                    // Tweakers are drawn with replacement, so a double mutation can hit the same
                    // category twice; the second value then wins and the label repeats, e.g. hair
                    // + hair.
                    var label = tweakers[Rand.Range(0, tweakers.Count)](picks, state);
                    if (label != null) mutated.Add(label);
                }
                // The label joins the changed categories, e.g. skin + beard, and falls back to a
                // numbered name when every drawn tweaker returned null; Portrait is left unset
                // here.
                result.Add(new Variation
                {
                    Label = mutated.Count > 0 ? string.Join(" + ", mutated) : "Variation " + (i + 1),
                    NewPicks = picks
                });
            }
            return result;
        }

        // ---------------------------------------------------------------
        // Tweakers: each takes a picks dict to mutate and returns a
        // human-readable label for the category it changed (or null on no-op).
        // ---------------------------------------------------------------

        private static List<Func<Dictionary<string, object>, WizardState, string>> BuildTweakers() => new List<Func<Dictionary<string, object>, WizardState, string>>
        {
            TweakHead,
            TweakBody,
            TweakSkin,
            TweakHair,
            TweakHairColor,
            TweakBeard,
            TweakFaceTattoo,
            TweakBodyTattoo
        };

        private static string TweakHead(Dictionary<string, object> picks, WizardState s)
        {
            // Child-like head types and heads whose required genes the pawn lacks are excluded,
            // as in the head shape step.
            var pool = Steps.Step_HeadShape.CompatibleHeads(s.TargetPawn).ToList();
            if (pool.Count == 0) return null;
            picks["headShape"] = pool[Rand.Range(0, pool.Count)];
            return "head";
        }

        private static string TweakBody(Dictionary<string, object> picks, WizardState s)
        {
            var pool = DefDatabase<BodyTypeDef>.AllDefsListForReading
                .Where(b => !AgeFilter.IsChildLike(b)).ToList();
            if (pool.Count == 0) return null;
            picks["bodyType"] = pool[Rand.Range(0, pool.Count)];
            return "body";
        }

        private static string TweakSkin(Dictionary<string, object> picks, WizardState s)
        {
            // The skin and hair colour tweakers draw from the same gene lists their wizard steps
            // show.
            var pool = EnumToDef.AllSkinMelaninGenes().ToList();
            if (pool.Count == 0) return null;
            picks["skinTone"] = pool[Rand.Range(0, pool.Count)];
            return "skin";
        }

        private static string TweakHair(Dictionary<string, object> picks, WizardState s)
        {
            // Same exclusions as the hair style step: no hair without a graphic and nothing
            // child-like.
            var pool = DefDatabase<HairDef>.AllDefsListForReading
                .Where(h => !h.noGraphic && !AgeFilter.IsChildLike(h)).ToList();
            if (pool.Count == 0) return null;
            picks["hairStyle"] = pool[Rand.Range(0, pool.Count)];
            return "hair";
        }

        private static string TweakHairColor(Dictionary<string, object> picks, WizardState s)
        {
            var pool = EnumToDef.AllHairColorGenes().ToList();
            if (pool.Count == 0) return null;
            picks["hairColor"] = pool[Rand.Range(0, pool.Count)];
            return "hair color";
        }

        private static string TweakBeard(Dictionary<string, object> picks, WizardState s)
        {
            var pool = DefDatabase<BeardDef>.AllDefsListForReading.ToList();
            if (pool.Count == 0) return null;
            picks["beardStyle"] = pool[Rand.Range(0, pool.Count)];
            // Presence is set to long so the beard style step stays visible, since it hides itself
            // only when presence is missing or none.
            picks["beardPresence"] = "long";
            return "beard";
        }

        private static string TweakFaceTattoo(Dictionary<string, object> picks, WizardState s)
        {
            var pool = EnumToDef.FaceTattoos().ToList();
            if (pool.Count == 0) return null;
            picks["faceTattoo"] = pool[Rand.Range(0, pool.Count)];
            return "face tat";
        }

        private static string TweakBodyTattoo(Dictionary<string, object> picks, WizardState s)
        {
            var pool = EnumToDef.BodyTattoos().ToList();
            if (pool.Count == 0) return null;
            picks["bodyTattoo"] = pool[Rand.Range(0, pool.Count)];
            return "body tat";
        }
    }
}
