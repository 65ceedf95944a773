/*
 * Random sampling helpers that step classes use to build short choice lists. Sample draws distinct
 * entries without replacement inside a pushed Rand state, and Filtered and FilteredCount first
 * apply a prefix of a filter list that shrinks as the widen level grows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Verse;

namespace RimFace.Wizard
{
    /// <summary>
    /// Pool-building helpers for WizardSteps. Uses Verse.Rand for determinism.
    /// </summary>
    public static class ChoicePool
    {
        public const int DefaultSize = 4;

        /// <summary>Take up to N random unique entries from a pool. Deterministic when seed != 0.</summary>
        public static List<T> Sample<T>(IEnumerable<T> source, int count, int seed = 0)
        {
            var list = source as IList<T> ?? source.ToList();
            // Pools no larger than the request come back whole as a new list, in their original
            // order.
            if (list.Count <= count) return list.ToList();

            // Seed 0 means a fresh draw from the global generator; PushState and PopState keep the
            // sampling from shifting the game's own random sequence.
            int drawSeed = seed != 0 ? seed : Rand.Int;
            Rand.PushState(drawSeed);
            var result = new List<T>(count);
            var indexes = Enumerable.Range(0, list.Count).ToList();
            for (int i = 0; i < count; i++)
            {
                // Removing each drawn index keeps picks distinct; e.g. 10 entries and count 4
                // draws from 10, 9, 8 and then 7 remaining indexes.
                int pick = Rand.Range(0, indexes.Count);
                result.Add(list[indexes[pick]]);
                indexes.RemoveAt(pick);
            }
            Rand.PopState();
            return result;
        }

        /// <summary>Filter a pool by progressive widening, then sample.</summary>
        public static List<T> Filtered<T>(
            IEnumerable<T> source,
            List<Func<T, bool>> filters,
            int widenLevel,
            int sampleSize,
            int seed = 0)
        {
            // widenLevel = how many filters to drop from the end
            int activeCount = Math.Max(0, filters.Count - widenLevel);
            IEnumerable<T> q = source;
            // Example: three filters at widen level 1 apply the first two; level 3 or more applies
            // none and keeps the whole source.
            for (int i = 0; i < activeCount; i++) q = q.Where(filters[i]);
            var pool = q.ToList();
            if (pool.Count == 0) return new List<T>();
            return Sample(pool, sampleSize, seed);
        }

        public static int FilteredCount<T>(
            IEnumerable<T> source,
            List<Func<T, bool>> filters,
            int widenLevel)
        {
            int activeCount = Math.Max(0, filters.Count - widenLevel);
            IEnumerable<T> q = source;
            for (int i = 0; i < activeCount; i++) q = q.Where(filters[i]);
            return q.Count();
        }
    }
}
