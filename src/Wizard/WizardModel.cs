/*
 * Shared wizard model. Choice is one option, WizardState keeps per-step picks and widen levels
 * keyed by step id, and WizardStep is the base for steps that list choices and store the picked
 * payload. By default OnPick writes the payload under the step's Id, which Has and Get read back.
 */
using System.Collections.Generic;
using RimFace.Core;
using UnityEngine;
using Verse;

namespace RimFace.Wizard
{
    public class Choice
    {
        public string Id;
        public string Label;
        public string Tooltip;
        public Texture2D Icon;
        public Color? SwatchColor;
        public object Payload;

        public Choice(string id, string label, object payload = null, Color? swatch = null, Texture2D icon = null, string tooltip = null)
        {
            // A null payload falls back to the id, so a pick is null only when both are null.
            Id = id; Label = label; Payload = payload ?? id; SwatchColor = swatch; Icon = icon; Tooltip = tooltip;
        }
    }

    public class WizardState
    {
        public Dictionary<string, object> Picks = new Dictionary<string, object>();
        public Dictionary<string, int> WidenLevels = new Dictionary<string, int>();
        public Pawn TargetPawn;

        public T Get<T>(string stepId, T fallback = default(T))
        {
            // Returns the fallback when the step has no pick or the stored value isn't a T. For
            // example, an int pick read as string gives the fallback.
            return Picks.TryGetValue(stepId, out var v) && v is T t ? t : fallback;
        }

        public bool Has(string stepId) => Picks.ContainsKey(stepId);

        /// <summary>
        /// Clearing a step also drops its widen level.
        /// </summary>
        public void Clear(string stepId) { Picks.Remove(stepId); WidenLevels.Remove(stepId); }
        public void ClearAll() { Picks.Clear(); WidenLevels.Clear(); }

        public int WidenLevel(string stepId)
        {
            return WidenLevels.TryGetValue(stepId, out var n) ? n : 0;
        }

        public void Widen(string stepId) { WidenLevels[stepId] = WidenLevel(stepId) + 1; }

        public void Narrow(string stepId)
        {
            int cur = WidenLevel(stepId);
            if (cur <= 0) return;
            // At level 1 the entry is removed rather than stored as 0, so only widened steps keep
            // entries; at level 0 nothing happens.
            if (cur == 1) WidenLevels.Remove(stepId);
            else WidenLevels[stepId] = cur - 1;
        }

        public void ResetWiden(string stepId) => WidenLevels.Remove(stepId);
    }

    public abstract class WizardStep
    {
        public abstract string Id { get; }
        public abstract string Prompt { get; }
        public abstract IReadOnlyList<Choice> GetChoices(WizardState s);
        public virtual string Section => "General";

        public virtual bool ShouldShow(WizardState s) => true;

        public virtual void OnPick(WizardState s, Choice c)
        {
            s.Picks[Id] = c.Payload;
        }

        public virtual bool SupportsWiden => false;
        public virtual bool CanWidenMore(WizardState s) => false;
        /// <summary>
        /// Narrowing is offered whenever the level is above zero, whatever SupportsWiden says.
        /// </summary>
        public virtual bool CanNarrowMore(WizardState s) => s.WidenLevel(Id) > 0;
        public virtual bool SupportsSkip => true;
        /// <summary>
        /// By default only steps that support widening offer shuffle.
        /// </summary>
        public virtual bool SupportsShuffle => SupportsWiden;
    }
}
