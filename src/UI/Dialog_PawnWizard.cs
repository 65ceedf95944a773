/*
 * A modal window that edits one pawn in place while a WizardController walks through the default
 * wizard steps, and that can put the pawn back from a snapshot taken in the constructor. Each
 * frame it draws one of three views: the current step's tile grid with its button row, a summary
 * once the controller reports Done, or a 3x3 variations screen. Selecting, advancing, going back,
 * skipping, restarting, random-all and applying a variant all end in ReapplyAll, which rebuilds
 * the pawn from the snapshot plus every current pick rather than stacking edits. The variation
 * portraits are rendered by applying each variant to the same pawn and then rebuilding it from the
 * controller state. PreClose frees the variant textures and restores the snapshot unless Confirm
 * set the committed flag first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Verse;
using RimWorld;
using RimFace.Core;
using RimFace.Wizard;
using RimFace.Wizard.Steps;

namespace RimFace.UI
{
    // Main wizard window.
    // Layout: wizard steps on the left, name fields and live pawn preview on the right.
    public class Dialog_PawnWizard : Window
    {
        /// <summary>
        /// The single pawn that is edited live; the preview portrait and every variant render are
        /// taken from this same object.
        /// </summary>
        private readonly Pawn _pawn;
        private readonly WizardController _controller;
        /// <summary>
        /// Baseline for ReapplyAll, RegenerateVariations and PreClose; captured once and never
        /// replaced.
        /// </summary>
        private readonly PawnSnapshot _snapshot;
        /// <summary>
        /// While true, DoWindowContents draws only the variations screen and
        /// HandleKeyboardShortcuts ignores keys.
        /// </summary>
        private bool _showVariations = false;

        public override Vector2 InitialSize => new Vector2(1092f, 660f);

        /// <summary>
        /// Holds up to the nine generated variants; their Portrait textures belong to this window
        /// and are destroyed by DisposeVariationTextures.
        /// </summary>
        private List<Variation> _variations = new List<Variation>();
        /// <summary>
        /// Name field buffers. UpdateName writes them to the pawn, and ReapplyAll calls it after
        /// each snapshot restore so typed names outlast pick changes.
        /// </summary>
        private string _firstName = "";
        private string _nickName = "";
        private string _lastName = "";

        // One-shot exact age input
        private string _customAgeInput = "30";

        /// <summary>
        /// Set only by Confirm; PreClose reads it to decide whether to restore the snapshot.
        /// </summary>
        private bool _committed;
        private Vector2 _scrollPos;
        private Vector2 _summaryScroll;

        // ---- Current-step navigation state ----
        private string _lastSeenStepId;
        /// <summary>
        /// Paired with _lastSeenStepId to detect a change of the visible choice list, which resets
        /// the grid scroll.
        /// </summary>
        private int _lastSeenWidenLevel;

        // ---- Double-click-to-advance (in steps area) ----
        private string _lastTileClickedId;
        /// <summary>
        /// Unscaled time of the last single tile click, compared against DoubleClickWindow in
        /// seconds.
        /// </summary>
        private float _lastTileClickTime;
        private const float DoubleClickWindow = 0.45f;

        public Dialog_PawnWizard(Pawn pawn)
        {
            _pawn = pawn;
            // Captured before the wizard touches the pawn, so it holds the pawn as it was when the
            // window opened.
            _snapshot = PawnSnapshot.Capture(pawn);

            var steps = WizardSteps.BuildDefault();
            var state = new WizardState { TargetPawn = pawn };
            _controller = new WizardController(steps, state);

            // Only a NameTriple pre-fills the fields. Any other name type leaves them empty, and
            // the first UpdateName then replaces it with a NameTriple.
            if (pawn?.Name is NameTriple n)
            {
                _firstName = n.First ?? "";
                _nickName = n.Nick ?? "";
                _lastName = n.Last ?? "";
            }

            // The window closes only through the close X, Cancel or a confirm button. Clicks
            // outside don't close it, input around it is absorbed and the game is paused.
            doCloseButton = false;
            doCloseX = true;
            absorbInputAroundWindow = true;
            closeOnClickedOutside = false;
            forcePause = true;
        }

        /// <summary>
        /// Panel widths add up to 700 + 16 + 340 = 1056 px, within the 1092 px initial width.
        /// </summary>
        private const float LeftPanelW = 700f;
        private const float DividerW = 16f;
        private const float RightPanelW = 340f;

        public override void DoWindowContents(Rect inRect)
        {
            // Shortcuts are handled before any widget is drawn, so a key consumed here with
            // Event.Use no longer reaches this frame's widgets.
            HandleKeyboardShortcuts();
            // The variations view replaces both panels, including the name fields and the live
            // preview.
            if (_showVariations)
            {
                DrawVariationsScreen(inRect);
                return;
            }
            Rect leftArea = new Rect(inRect.x, inRect.y, LeftPanelW, inRect.height);
            Rect rightArea = new Rect(inRect.x + LeftPanelW + DividerW, inRect.y, RightPanelW, inRect.height);
            DrawLeftPanel(leftArea);
            DrawRightPanel(rightArea);
        }

        private void HandleKeyboardShortcuts()
        {
            // Only KeyDown events are handled; repeats and releases fall through untouched.
            if (Event.current.type != EventType.KeyDown) return;
            if (_controller.Done || _showVariations) return; // only while actively choosing
            if (GUIUtility.keyboardControl != 0) return; // keys typed into a text field stay there

            WizardStep step = _controller.Current;
            switch (Event.current.keyCode)
            {
                // Each key mirrors a button and fires only when that button would be shown.
                // Shuffle and Show more/less change only the controller and don't call ReapplyAll.
                case KeyCode.B:
                    OnBack(); Event.current.Use(); break;
                case KeyCode.R:
                    if (step.SupportsShuffle) { _controller.Reroll(); Event.current.Use(); }
                    break;
                case KeyCode.S:
                    if (step.SupportsSkip) { _controller.Skip(); ReapplyAll(); Event.current.Use(); }
                    break;
                case KeyCode.W:
                    if (step.SupportsWiden && step.CanWidenMore(_controller.State))
                    { _controller.Widen(); Event.current.Use(); }
                    break;
                case KeyCode.N:
                    if (step.CanNarrowMore(_controller.State))
                    { _controller.Narrow(); Event.current.Use(); }
                    break;
                // Return, Space and keypad Enter advance like Next, but without Next's check that
                // the step already has a pick.
                case KeyCode.Return:
                case KeyCode.Space:
                case KeyCode.KeypadEnter:
                    OnAdvance(); Event.current.Use(); break;
            }
        }

        private void DrawLeftPanel(Rect inRect)
        {
            if (_controller.Done)
            {
                DrawAllDoneScreen(inRect);
                return;
            }

            DrawWizardStep(inRect);
        }

        // ---------------------------------------------------------------
        // One step at a time, full-panel.

        private void DrawWizardStep(Rect inRect)
        {
            var step = _controller.Current;
            // Per-step widen level; 0 when the step was never widened.
            int currentWidenLevel = _controller.State.WidenLevel(step.Id);

            // Reset scroll when we cross a step or widen-level boundary.
            if (_lastSeenStepId != step.Id || _lastSeenWidenLevel != currentWidenLevel)
            {
                // Compared with the previous frame: a new step or widen level opens the list at
                // the top, while within the same list the scroll position is kept.
                _scrollPos = Vector2.zero;
                _lastSeenStepId = step.Id;
                _lastSeenWidenLevel = currentWidenLevel;
            }

            float y = inRect.y;

            // Section chip
            Text.Font = GameFont.Medium;
            Widgets.Label(new Rect(inRect.x, y, inRect.width, 32f),
                "Mii-Style Pawn Maker");
            Text.Font = GameFont.Small;
            y += 36f;
            // The counter is one-based, showing VisitedCount + 1 against the controller's
            // approximate total, with the section name coloured by a rich-text tag.
            string sectionLabel = $"<color=#7AC>{step.Section}</color>  ·  Step {_controller.VisitedCount + 1} of ~{_controller.TotalApprox}";
            Widgets.Label(new Rect(inRect.x, y, inRect.width, 20f), sectionLabel);
            y += 22f;

            // Progress bar
            var progress = (float)_controller.VisitedCount / Mathf.Max(1, _controller.TotalApprox);
            // The fill is VisitedCount / max(1, TotalApprox), clamped to 0..1. For example, 3
            // visited of 12 fills a quarter of the bar; the max avoids dividing by zero.
            var barRect = new Rect(inRect.x, y, inRect.width, 6f);
            Widgets.DrawBoxSolid(barRect, new Color(0.18f, 0.18f, 0.18f));
            Widgets.DrawBoxSolid(new Rect(barRect.x, barRect.y, barRect.width * Mathf.Clamp01(progress), barRect.height),
                new Color(0.45f, 0.75f, 0.45f));
            y += 14f;

            // Prompt
            Text.Font = GameFont.Medium;
            Widgets.Label(new Rect(inRect.x, y, inRect.width, 30f), step.Prompt);
            Text.Font = GameFont.Small;
            y += 38f;

            const float buttonRowH = 40f;
            const float ageInputH = 36f;
            // The header rows use 36 + 22 + 14 + 38 = 110 px. The list gets the rest minus the 40
            // px button row, a 4 px gap and, on the age step, 36 px for the custom-age row. For
            // example, height 600 gives 446, or 410 on the age step.
            float bottomReserve = (step is Step_Age) ? ageInputH : 0f;
            float listHeight = inRect.height - (y - inRect.y) - buttonRowH - bottomReserve - 4f;
            Rect listRect = new Rect(inRect.x, y, inRect.width, listHeight);

            // Age step: Custom-exact-age text input below the grid
            if (step is Step_Age)
            {
                // The age row sits 4 px below the list, inside the 36 px reserved for it.
                DrawAgeCustomInput(new Rect(inRect.x, listRect.yMax + 4f, inRect.width, 28f));
            }

            var choices = _controller.CurrentChoices();
            // A null or empty list shows a warning in place of the grid. The button row is still
            // drawn, so Back and Skip stay reachable.
            if (choices == null || choices.Count == 0)
            {
                GUI.color = Color.yellow;
                Widgets.Label(listRect, "No options. Hit Back or Skip.");
                GUI.color = Color.white;
            }
            else
            {
                DrawChoiceGridScrollable(listRect, choices, step);
            }

            DrawButtonRow(new Rect(inRect.x, inRect.yMax - buttonRowH, inRect.width, 36f), step);
        }

        // Grid layout with our own scrolling.
        private void DrawChoiceGridScrollable(Rect outRect, IReadOnlyList<Choice> choices, WizardStep step)
        {
            const float tileW = 150f;
            const float tileH = 124f;
            const float pad = 10f;
            // 16 px is kept for the vertical scrollbar. n tiles need n·150 + (n−1)·10 px, hence
            // floor((gridWidth+10)/160). For example, width 700 gives gridWidth 684, 4 per row,
            // content 630 wide and startX 27; at least one column is always used.
            float gridWidth = outRect.width - DividerW;
            int perRow = Mathf.Max(1, Mathf.FloorToInt((gridWidth + pad) / (tileW + pad)));
            // For example, 10 choices at 4 per row give 3 rows and a content height of 3·124 +
            // 2·10 = 392. The view is never shorter than the outer rect.
            int rows = Mathf.CeilToInt(choices.Count / (float)perRow);

            float contentWidth = perRow * tileW + (perRow - 1) * pad;
            float contentHeight = rows * tileH + (rows - 1) * pad;
            Rect viewRect = new Rect(0f, 0f, gridWidth, Mathf.Max(contentHeight, outRect.height));

            Widgets.BeginScrollView(outRect, ref _scrollPos, viewRect);

            // Center the column block horizontally
            float startX = (gridWidth - contentWidth) / 2f;

            // Compute current pick for "selected" outline
            object currentPickPayload = _controller.State.Has(step.Id) ? _controller.State.Picks[step.Id] : null;

            // A tile is outlined when the stored pick for this step Equals its Payload; choices
            // built without a payload compare by their id string.
            for (int i = 0; i < choices.Count; i++)
            {
                int row = i / perRow;
                int col = i % perRow;
                float x = startX + col * (tileW + pad);
                float y = row * (tileH + pad);
                var tile = new Rect(x, y, tileW, tileH);

                bool isCurrent = currentPickPayload != null && currentPickPayload.Equals(choices[i].Payload);
                // On a click the scroll view is ended first, so Begin and End stay paired. Drawing
                // then stops, because handling the click can change the step and its choice list.
                if (ChoiceCard.Draw(tile, choices[i], isCurrent))
                {
                    Widgets.EndScrollView();
                    HandleTileClick(choices[i]);
                    Event.current.Use();
                    return;
                }
            }

            Widgets.EndScrollView();
        }

        private void DrawAgeCustomInput(Rect rect)
        {
            const float labelW = 130f;
            const float okBtnW = 80f;
            // The text field gets the width left after the 130 px label, 80 px button and 16 px
            // gap.
            float inputW = rect.width - labelW - okBtnW - DividerW;

            Widgets.Label(new Rect(rect.x, rect.y + 4f, labelW, rect.height - 4f), "Or type exact age:");
            // The text is kept across frames and steps and starts as "30".
            _customAgeInput = Widgets.TextField(new Rect(rect.x + labelW, rect.y, inputW, rect.height), _customAgeInput);
            if (Widgets.ButtonText(new Rect(rect.xMax - okBtnW, rect.y, okBtnW, rect.height), "Use"))
            {
                // Only whole numbers from 1 to 999 are accepted. A valid age goes through OnPick
                // as a choice with id "custom" and an int payload; anything else shows a rejection
                // message and leaves the text as typed.
                if (int.TryParse(_customAgeInput, out int age) && age >= 1 && age <= 999)
                {
                    OnPick(new Choice("custom", $"Age {age}", age));
                    Event.current.Use();
                }
                else
                {
                    Messages.Message("Enter an age between 1 and 999.", MessageTypeDefOf.RejectInput, false);
                }
            }
        }

        private void DrawButtonRow(Rect rect, WizardStep step)
        {
            // Buttons are 95 px wide on a 100 px stride. Optional ones appear only when the step
            // allows them, so later buttons move left when earlier ones are hidden.
            float x = rect.x;
            if (Widgets.ButtonText(new Rect(x, rect.y, 95, rect.height), "Back"))
            {
                OnBack(); Event.current.Use();
            }
            x += 100;

            if (Widgets.ButtonText(new Rect(x, rect.y, 95, rect.height), "Restart"))
            {
                OnRestart(); Event.current.Use();
            }
            x += 100;

            if (Widgets.ButtonText(new Rect(x, rect.y, 95, rect.height), "Random all"))
            {
                // Random all rebuilds the pawn through ReapplyAll, unlike Shuffle, Show more and
                // Show less, which only change the controller.
                _controller.RandomEverything();
                ReapplyAll();
                Event.current.Use();
            }
            x += 100;

            if (step.SupportsShuffle)
            {
                if (Widgets.ButtonText(new Rect(x, rect.y, 95, rect.height), "Shuffle"))
                {
                    _controller.Reroll(); Event.current.Use();
                }
                x += 100;
            }

            if (step.SupportsSkip)
            {
                if (Widgets.ButtonText(new Rect(x, rect.y, 95, rect.height), "Skip"))
                {
                    _controller.Skip();
                    ReapplyAll();
                    Event.current.Use();
                }
                x += 100;
            }

            // Show less has no SupportsWiden check. It depends only on CanNarrowMore, which by
            // default is true once the widen level is above zero.
            if (step.SupportsWiden && step.CanWidenMore(_controller.State))
            {
                if (Widgets.ButtonText(new Rect(x, rect.y, 95, rect.height), "Show more"))
                {
                    _controller.Widen(); Event.current.Use();
                }
                x += 100;
            }

            if (step.CanNarrowMore(_controller.State))
            {
                if (Widgets.ButtonText(new Rect(x, rect.y, 95, rect.height), "Show less"))
                {
                    _controller.Narrow(); Event.current.Use();
                }
                x += 100;
            }

            // Next button if current pick is engaged
            bool hasPick = _controller.State.Has(step.Id);
            // Next appears only when the step has a stored pick. It sits at xMax − 195, one slot
            // left of Cancel, and both are anchored to the right edge.
            float rightX = rect.xMax - 190f - 5f;
            if (hasPick)
            {
                if (Widgets.ButtonText(new Rect(rightX, rect.y, 95, rect.height), "Next"))
                {
                    OnAdvance(); Event.current.Use();
                }
            }

            if (Widgets.ButtonText(new Rect(rect.xMax - 95f, rect.y, 95, rect.height), "Cancel"))
            {
                // Cancel closes without setting _committed, so PreClose restores the snapshot.
                Close(); Event.current.Use();
            }
        }

        // ---------------------------------------------------------------
        // Done summary screen (replaces the wizard step UI once all steps are visited).

        private void DrawAllDoneScreen(Rect inRect)
        {
            float y = inRect.y;

            Text.Font = GameFont.Medium;
            Widgets.Label(new Rect(inRect.x, y, inRect.width, 32f), "All set!");
            Text.Font = GameFont.Small;
            y += 38f;

            Widgets.Label(new Rect(inRect.x, y, inRect.width, 38f),
                "Review your choices below. Confirm to lock in, Tweak for 9 variations, or Back to revisit.");
            y += 44f;

            float buttonRowH = 40f;
            float bottomY = inRect.yMax - buttonRowH - 8f;
            // The summary box fills the space between the intro text and the button row, which
            // starts 48 px above the bottom.
            float summaryHeight = bottomY - y - 4f;
            Rect summaryRect = new Rect(inRect.x, y, inRect.width, summaryHeight);
            Widgets.DrawBoxSolid(summaryRect, new Color(0.1f, 0.1f, 0.1f));

            string summaryText = PicksSummary.Build(_controller.State);
            float lineH = Text.LineHeight;
            // Content height is estimated as the number of '\n'-separated lines times (LineHeight
            // + 2); wrapped lines add nothing to it.
            float contentH = summaryText.Split('\n').Length * (lineH + 2f);
            // 16 px of width is left for the scrollbar, and the view is at least as tall as the
            // box.
            Rect viewRect = new Rect(0f, 0f, summaryRect.width - DividerW, Mathf.Max(contentH, summaryHeight));
            Widgets.BeginScrollView(summaryRect, ref _summaryScroll, viewRect);
            Widgets.Label(new Rect(8f, 4f, viewRect.width - 12f, viewRect.height), summaryText);
            Widgets.EndScrollView();

            // Buttons on bottom row
            const float btnW = 130f;
            const float gap = 8f;
            float x = inRect.x;
            if (Widgets.ButtonText(new Rect(x, bottomY, btnW, 36f), "Back"))
            { OnBack(); Event.current.Use(); }
            x += btnW + gap;

            if (Widgets.ButtonText(new Rect(x, bottomY, btnW, 36f), "Restart"))
            { OnRestart(); Event.current.Use(); }
            x += btnW + gap;

            // This button is 30 px wider than the others on the row.
            if (Widgets.ButtonText(new Rect(x, bottomY, btnW + 30, 36f), "Tweak (9 variants)"))
            { OpenVariations(); Event.current.Use(); }

            // Confirm keeps the changes and closes the window.
            if (Widgets.ButtonText(new Rect(inRect.xMax - btnW, bottomY, btnW, 36f), "I'm done!"))
            { Confirm(); Event.current.Use(); }
        }

        // ---------------------------------------------------------------
        // Right panel: name + preview.

        private void DrawRightPanel(Rect inRect)
        {
            float y = inRect.y;

            Text.Font = GameFont.Medium;
            Widgets.Label(new Rect(inRect.x, y, inRect.width, 32f), "Live Preview");
            Text.Font = GameFont.Small;
            y += 36f;

            Widgets.Label(new Rect(inRect.x, y, 60f, 22f), "First");
            // Each name field writes to the pawn as soon as its text changes, through UpdateName
            // only. The First field is 32 px narrower to leave room for the dice button.
            var newFirst = Widgets.TextField(new Rect(inRect.x + 60f, y, inRect.width - 60f - 28f - 4f, 22f), _firstName);
            if (newFirst != _firstName) { _firstName = newFirst; UpdateName(); }
            if (Widgets.ButtonText(new Rect(inRect.xMax - 28f, y, 28f, 22f), "🎲"))
            { RandomizeName(); Event.current.Use(); }
            y += 26;

            Widgets.Label(new Rect(inRect.x, y, 60f, 22f), "Nick");
            var newNick = Widgets.TextField(new Rect(inRect.x + 60f, y, inRect.width - 60f, 22f), _nickName);
            if (newNick != _nickName) { _nickName = newNick; UpdateName(); }
            y += 26;

            Widgets.Label(new Rect(inRect.x, y, 60f, 22f), "Last");
            var newLast = Widgets.TextField(new Rect(inRect.x + 60f, y, inRect.width - 60f, 22f), _lastName);
            if (newLast != _lastName) { _lastName = newLast; UpdateName(); }
            y += 32f;

            // Portrait
            var size = Mathf.Min(inRect.width, (inRect.height - (y - inRect.y) - 12f));
            // The portrait is a square whose side is min(panel width, height left below the name
            // rows − 12), centred horizontally.
            Rect pr = new Rect(inRect.x + (inRect.width - size) / 2f, y, size, size);
            Widgets.DrawBoxSolid(pr, new Color(0.08f, 0.08f, 0.08f));

            try
            {
                // ReapplyAll marks this pawn dirty in the cache, so the image here follows every
                // rebuild.
                var portrait = PortraitsCache.Get(_pawn, new Vector2(size, size), Rot4.South,
                    default, 1f, true, true, true, true, null, null, false, null);
                // A null texture leaves only the dark box.
                if (portrait != null) GUI.DrawTexture(pr, portrait, ScaleMode.ScaleToFit);
            }
            catch (Exception e)
            {
                // An exception shows its message in red inside the box instead of leaving
                // DoWindowContents.
                GUI.color = Color.red;
                Widgets.Label(pr, "Portrait error: " + e.Message);
                GUI.color = Color.white;
            }
        }

        private void RandomizeName()
        {
            NameTriple name = null;
            // RandomizeName can return the same name repeatedly if the pool is small; try a few times.
            for (int i = 0; i < 5; i++)
            {
                // Up to five tries; a throwing call counts as a failed try. A candidate is kept
                // only when both its first and last name differ from the current fields.
                try { name = PawnBioAndNameGenerator.TryGetRandomUnusedSolidName(_pawn.gender); }
                catch { }
                if (name != null && name.First != _firstName && name.Last != _lastName) break;
                name = null;
            }
            if (name == null)
            {
                // Fallback: generate fresh name using the existing pawn variant
                try { name = PawnBioAndNameGenerator.GeneratePawnName(_pawn) as NameTriple; }
                catch (Exception e) { Log.Warning("[RimFace] RandomizeName fallback failed: " + e.Message); }
            }
            // The fallback's `as` cast yields null for non-NameTriple names. If both routes fail,
            // the fields and the pawn's name stay unchanged.
            if (name != null)
            {
                // The generated nick also replaces whatever nick was typed.
                _firstName = name.First ?? "";
                _nickName = name.Nick ?? "";
                _lastName = name.Last ?? "";
                UpdateName();
            }
        }

        // ---------------------------------------------------------------
        // 9 Variants panel.

        private void DrawVariationsScreen(Rect inRect)
        {
            Text.Font = GameFont.Medium;
            Widgets.Label(new Rect(inRect.x, inRect.y, inRect.width, 32f), "Which one looks best?");
            Text.Font = GameFont.Small;
            Widgets.Label(new Rect(inRect.x, inRect.y + 36f, inRect.width, 22f),
                "Click a variation to apply it. New 9 generate from your pick.");

            float gridTop = inRect.y + 70f;
            const float buttonRowH = 40f;
            float gridBottom = inRect.yMax - buttonRowH - 8f;
            float gridHeight = gridBottom - gridTop - 8f;
            const int cols = 3;
            const int rows = 3;
            // Square tiles take min(width/3 − 12, gridHeight/3 − 12). The block of three tiles
            // plus two 12 px gaps (the 24) is centred both ways. For example, width 1056 and grid
            // height 500 give min(340, 154.7) ≈ 154.7.
            float tileSize = Mathf.Min(inRect.width / cols - 12f, gridHeight / rows - 12f);
            float gridLeft = inRect.x + (inRect.width - cols * tileSize - 24f) / 2f;
            float gridTopReal = gridTop + (gridHeight - rows * tileSize - 24f) / 2f;

            // At most nine tiles are drawn, even if the generator returned more.
            for (int i = 0; i < _variations.Count && i < cols * rows; i++)
            {
                int r = i / cols;
                int c = i % cols;
                var tile = new Rect(gridLeft + c * (tileSize + 12f), gridTopReal + r * (tileSize + 12f),
                                    tileSize, tileSize);
                DrawVariationTile(tile, _variations[i]);
            }

            // Button bar. "Lemme start over" is the escape hatch — clears picks, returns to step 0.
            const float btnW = 170f;
            const float btnGap = 10f;
            float baseX = inRect.x;

            // Closing first frees the variant textures; the restart then runs on the controller
            // and rebuilds the pawn.
            if (Widgets.ButtonText(new Rect(baseX, gridBottom, btnW, 36f), "Lemme start over"))
            { CloseVariations(); OnRestart(); Event.current.Use(); }
            baseX += btnW + btnGap;

            // Returns to the summary or step view with the picks unchanged.
            if (Widgets.ButtonText(new Rect(baseX, gridBottom, btnW, 36f), "Adjust details"))
            { CloseVariations(); Event.current.Use(); }
            baseX += btnW + btnGap;

            if (Widgets.ButtonText(new Rect(baseX, gridBottom, btnW, 36f), "Reroll variants"))
            {
                RegenerateVariations();
                Event.current.Use();
            }

            // Textures are freed before Confirm closes the window with the changes kept.
            if (Widgets.ButtonText(new Rect(inRect.xMax - btnW, gridBottom, btnW, 36f), "I'm done!"))
            { CloseVariations(); Confirm(); Event.current.Use(); }
        }

        private void DrawVariationTile(Rect rect, Variation v)
        {
            Widgets.DrawBoxSolid(rect, new Color(0.16f, 0.16f, 0.16f));
            if (Mouse.IsOver(rect)) Widgets.DrawHighlight(rect);

            var padded = rect.ContractedBy(6f);
            // The portrait area is the padded tile minus a 22 px label strip at the bottom; a gray
            // block stands in when the texture is null.
            var portraitArea = new Rect(padded.x, padded.y, padded.width, padded.height - 22f);
            if (v.Portrait != null)
                GUI.DrawTexture(portraitArea, v.Portrait, ScaleMode.ScaleToFit);
            else
                Widgets.DrawBoxSolid(portraitArea, Color.gray);

            Rect labelRect = new Rect(padded.x, padded.yMax - 22f, padded.width, 22f);
            // Text.Anchor is global IMGUI state, so it is put back after the centred label.
            TextAnchor before = Text.Anchor;
            Text.Anchor = TextAnchor.MiddleCenter;
            Widgets.Label(labelRect, "New " + v.Label);
            Text.Anchor = before;

            // The invisible button covers the whole tile, so a click anywhere on it applies the
            // variant.
            if (Widgets.ButtonInvisible(rect))
            {
                ApplyVariation(v);
            }
        }

        // ---------------------------------------------------------------
        // Logic.

        private void OpenVariations()
        {
            // A fresh set is generated each time the screen is opened.
            _showVariations = true;
            RegenerateVariations();
        }

        private void CloseVariations()
        {
            _showVariations = false;
            // The textures are freed whenever the screen is left, not only on close.
            DisposeVariationTextures();
        }

        private void ApplyVariation(Variation v)
        {
            // The variant's picks go into the controller state, the pawn is rebuilt from it, and
            // nine new variants are generated from that new baseline.
            v.ApplyTo(_controller.State);
            ReapplyAll();
            // Generate fresh 9 from new baseline
            RegenerateVariations();
        }

        private void RegenerateVariations()
        {
            // Old textures are destroyed before the list is replaced; otherwise their references
            // would be lost.
            DisposeVariationTextures();
            _variations = VariationGenerator.Generate(_controller.State, 9);
            // Render portraits for each
            foreach (var v in _variations)
            {
                // The pawn is reset to the snapshot and typed name before each render, so one
                // variant's changes can't carry into the next. tempState holds only that variant's
                // NewPicks, not the controller's other picks.
                _snapshot.Restore(_pawn);
                UpdateName();
                var tempState = new WizardState { TargetPawn = _pawn };
                foreach (var kv in v.NewPicks) tempState.Picks[kv.Key] = kv.Value;
                var payload = WizardPayloadBuilder.Build(tempState);
                PawnApplicator.Apply(_pawn, payload);
                // A 192 px capture, owned by the variant until DisposeVariationTextures.
                v.Portrait = PortraitCapture.Capture(_pawn, 192);
            }
            // After the renders, the pawn is rebuilt from the controller's real picks, so the live
            // preview matches them again.
            ReapplyAll();
        }

        private void DisposeVariationTextures()
        {
            if (_variations == null) return;
            foreach (var v in _variations)
            {
                if (v.Portrait != null)
                {
                    // Set to null after Destroy so a later dispose skips it.
                    UnityEngine.Object.Destroy(v.Portrait);
                    v.Portrait = null;
                }
            }
        }

        private void UpdateName()
        {
            if (_pawn == null) return;
            // Always writes a NameTriple, with null parts turned into empty strings, replacing
            // whatever name type the pawn had.
            _pawn.Name = new NameTriple(_firstName ?? "", _nickName ?? "", _lastName ?? "");
        }

        // Mii-style double-click: second click on the same tile within
        // DoubleClickWindow seconds immediately advances to the next step.
        private void HandleTileClick(Choice c)
        {
            // Time.unscaledTime is not affected by Time.timeScale. For example, clicks on the same
            // tile at 10.00 and 10.30 (0.30 ≤ 0.45) advance, while 10.00 and 10.50 just select
            // twice.
            float now = Time.unscaledTime;
            bool isDoubleClick = _lastTileClickedId == c.Id && (now - _lastTileClickTime) <= DoubleClickWindow;

            // Both clicks select; only the second one also advances.
            OnSelect(c);   // natural Mii behavior: single click = select

            if (isDoubleClick)
            {
                OnAdvance();  // Mii shortcut: double-click = "I like this, next step please"
                // Cleared after advancing, so a quick third click counts as a new first click.
                _lastTileClickedId = null;
                return;
            }

            _lastTileClickedId = c.Id;
            _lastTileClickTime = now;
        }

        // Select-only: just picks the value, does NOT advance. Reserved for single-click.
        private void OnSelect(Choice c)
        {
            _controller.Select(c);
            ReapplyAll();
        }

        // Advance only: commits without choosing. Used by Next button and Enter/Space shortcut.
        private void OnAdvance()
        {
            _controller.Advance();
            ReapplyAll();
        }

        // Select + advance in one go. Used by the custom age input.
        private void OnPick(Choice c)
        {
            // The controller's Pick is used here in place of separate Select and Advance calls.
            _controller.Pick(c);
            ReapplyAll();
        }

        private void OnBack()
        {
            _controller.Back();
            ReapplyAll();
        }

        private void OnRestart()
        {
            _controller.Restart();
            ReapplyAll();
        }

        private void ReapplyAll()
        {
            // Order matters. The snapshot restore comes first, so the picks are applied to the
            // original pawn rather than on top of earlier ones. UpdateName follows, so the typed
            // name is what stays. The payload from all picks is applied next, and the cache is
            // marked dirty last so the preview redraws.
            _snapshot.Restore(_pawn);
            UpdateName();
            var payload = WizardPayloadBuilder.Build(_controller.State);
            PawnApplicator.Apply(_pawn, payload);
            PortraitsCache.SetDirty(_pawn);
        }

        private void Confirm()
        {
            // _committed must be set before Close, because PreClose runs during closing and reads
            // it.
            _committed = true;
            Messages.Message("Pawn customized.", MessageTypeDefOf.PositiveEvent, false);
            Close();
        }

        public override void PreClose()
        {
            // PreClose runs on every close path (X, Cancel, confirm). Textures are always freed;
            // the pawn is restored only when not committed.
            base.PreClose();
            DisposeVariationTextures();
            if (!_committed)
            {
                _snapshot.Restore(_pawn);
            }
        }
    }
}
