/*
 * Runs the wizard as a cursor over an ordered step list, stopping only on steps whose ShouldShow
 * is true for the picks made so far. Each step's choices are built once and cached by step id, so
 * repeated renders show the same options until Reroll, Widen, Narrow or Restart drops the entry.
 * Each forward move through Advance or Skip pushes the cursor it left onto a history stack, which
 * Back pops, clearing picks as it goes. RandomEverything drives the same public calls to finish
 * every remaining step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Verse;

namespace RimFace.Wizard
{
    /// <summary>
    /// Drives the wizard. Holds state + queue + history. Each step shows
    /// a cached set of choices, supports skip / pick / back /
    /// reroll / restart / widen / randomize-all.
    /// </summary>
    public class WizardController
    {
        private readonly List<WizardStep> _queue;
        /// <summary>
        /// Cursor positions of steps left by Advance or Skip, newest last; Back pops from the end.
        /// </summary>
        private readonly List<int>        _history = new List<int>();
        /// <summary>
        /// Keyed by step Id and not cleared by Back, so a revisited step shows the pool it had
        /// before.
        /// </summary>
        private readonly Dictionary<string, IReadOnlyList<Choice>> _choiceCache = new Dictionary<string, IReadOnlyList<Choice>>();

        /// <summary>
        /// Starts at -1 so the constructor's AdvanceToNext lands on index 0 or the first visible
        /// step after it.
        /// </summary>
        private int _cursor = -1;

        public WizardState State { get; }
        public bool Done => _cursor >= _queue.Count;
        public WizardStep Current => Done ? null : _queue[_cursor];
        public int VisitedCount => _history.Count;
        /// <summary>
        /// Approximate because ShouldShow depends on current picks; the beard style step, for
        /// example, only counts once a beard presence other than none is picked.
        /// </summary>
        public int TotalApprox => _queue.Count(s => s.ShouldShow(State));

        public WizardController(List<WizardStep> steps, WizardState state)
        {
            _queue = steps;
            State = state;
            AdvanceToNext();
        }

        public IReadOnlyList<Choice> CurrentChoices()
        {
            if (Done) return null;
            var step = Current;
            // Stable per-step pool so prev/next renders identical options.
            if (!_choiceCache.TryGetValue(step.Id, out var pool))
            {
                pool = step.GetChoices(State);
                _choiceCache[step.Id] = pool;
            }
            return pool;
        }

        public void Select(Choice c) { if (!Done) Current.OnPick(State, c); }

        /// <summary>Advance only if the current step has a selection.
        /// Returns silently when nothing is picked yet.</summary>
        public void Advance()
        {
            if (Done) return;
            if (!State.Has(Current.Id)) return;     // require a pick
            State.ResetWiden(Current.Id);
            // Pushed before moving so Back returns to this exact step.
            _history.Add(_cursor);
            AdvanceToNext();
        }

        /// <summary>Older convenience: pick + advance in one call.</summary>
        public void Pick(Choice c) { Select(c); Advance(); }

        public void Back()
        {
            if (_history.Count == 0) return;
            // Example: on hair colour after leaving hair style, Back clears the hair colour pick,
            // returns to hair style and clears that pick too, so it must be chosen again.
            int back = _history[_history.Count - 1];
            _history.RemoveAt(_history.Count - 1);
            // If wizard is already done (cursor past the queue), currentStep
            // is null; only wipe its value when there IS a current step.
            if (!Done) State.Clear(Current.Id);
            _cursor = back;
            State.Clear(Current.Id);       // re-entering the step starts fresh
        }

        /// <summary>Wipe every state value and jump back to step 0.</summary>
        public void Restart()
        {
            State.ClearAll();
            _history.Clear();
            _choiceCache.Clear();
            _cursor = -1;
            AdvanceToNext();
        }

        /// <summary>
        /// Only drops the cached pool; the next CurrentChoices call rebuilds it, giving a fresh
        /// sample for sampling steps and the same list for fixed ones.
        /// </summary>
        public void Reroll() { if (!Done) _choiceCache.Remove(Current.Id); }

        public void Skip()
        {
            if (Done) return;
            if (!Current.SupportsSkip) return;
            _history.Add(_cursor);
            AdvanceToNext();
        }

        public void Widen()
        {
            if (Done) return;
            if (!Current.SupportsWiden) return;
            State.Widen(Current.Id);
            // Dropping the cache entry lets the new widen level take effect on the next
            // CurrentChoices call.
            _choiceCache.Remove(Current.Id);
        }

        public void Narrow()
        {
            if (Done) return;
            if (!Current.CanNarrowMore(State)) return;
            State.Narrow(Current.Id);
            _choiceCache.Remove(Current.Id);
        }

        /// <summary>Hit Random on every remaining step. Stops at end-of-queue.</summary>
        public void RandomEverything()
        {
            // Cap iterations to avoid infinite loop on unexpected state
            int budget = 200;
            while (!Done && budget-- > 0)
            {
                var step = Current;
                if (step.SupportsWiden)
                {
                    // A high level sends hair style and beard style to their full unsampled lists
                    // before drawing; steps without widen support keep their level.
                    State.WidenLevels[step.Id] = 99;
                    _choiceCache.Remove(step.Id);
                }
                var choices = CurrentChoices();
                if (choices == null || choices.Count == 0)
                {
                    // No choices: auto-skip if step allows, otherwise bail.
                    if (!step.SupportsSkip) break;
                    Skip();
                    continue;
                }
                // Verse Rand.Range on ints excludes the upper bound, so any index of the list can
                // be drawn.
                var c = choices[Rand.Range(0, choices.Count)];
                Pick(c);
            }
        }

        private void AdvanceToNext()
        {
            _cursor++;
            // ShouldShow sees picks made so far, which is why beard style is judged only after
            // beard presence.
            while (_cursor < _queue.Count && !_queue[_cursor].ShouldShow(State))
                _cursor++;
        }
    }
}
