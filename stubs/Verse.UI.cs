/*
 * Stand-in for the game's immediate-mode UI (Verse widgets, windows and the window stack). Each
 * frame runs the one Event.current: on Repaint, ScreenRecord notes what is drawn with its screen
 * rect; on a mouse click, a button under the point returns true; the focused text field takes
 * each typed key's character, and a key with none clears it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Verse
{
    /// <summary>One thing drawn on the last Repaint: kind (label, button, field, texture, box, selected, highlight, tip), text and screen rect.</summary>
    public class Drawn
    {
        public Window Owner;
        public string Kind;
        public string Text;
        public Rect Rect;
        public int Field;
    }

    /// <summary>The stand-in screen: what was drawn, and the drawing offset and clip.</summary>
    public static class ScreenRecord
    {
        public static readonly List<Drawn> Items = new List<Drawn>();
        public static Window Owner;
        private static readonly Stack<(Vector2 offset, Rect clip)> Groups = new Stack<(Vector2, Rect)>();
        private static Vector2 _offset;
        private static Rect _clip = Everywhere;
        private static readonly Rect Everywhere = new Rect(-1e6f, -1e6f, 2e6f, 2e6f);
        private static int _fieldCount;

        /// <summary>Starts drawing for a window (null for what lies under all windows) at a screen position.</summary>
        public static void Begin(Window owner, Vector2 origin)
        {
            Owner = owner; _offset = origin; _clip = Everywhere; _fieldCount = 0; Groups.Clear();
        }

        public static Rect ToScreen(Rect r) => new Rect(r.x + _offset.x, r.y + _offset.y, r.width, r.height);

        public static void Push(Rect outRect, Vector2 scroll)
        {
            Rect screen = ToScreen(outRect);
            Groups.Push((_offset, _clip));
            _offset = screen.position - scroll;
            _clip = screen;
        }

        public static void Pop() { (_offset, _clip) = Groups.Pop(); }

        public static void Record(string kind, string text, Rect local, int field = 0)
        {
            Rect screen = ToScreen(local);
            if (Event.current.type != EventType.Repaint || !screen.Overlaps(_clip)) return;
            text = Regex.Replace(text ?? "", "</?color[^>]*>", "");
            Items.Add(new Drawn { Owner = Owner, Kind = kind, Text = text, Rect = screen, Field = field });
        }

        public static bool IsOver(Rect local) => _clip.Contains(Event.current.mousePosition) && ToScreen(local).Contains(Event.current.mousePosition);

        /// <summary>A click reaches the top window, or what lies under the windows when none absorbs input.</summary>
        public static bool Clicked(Rect local)
        {
            if (Event.current.type != EventType.MouseDown || !IsOver(local)) return false;
            var windows = Find.WindowStack.Windows;
            bool reachable = Owner != null ? windows.LastOrDefault() == Owner : !windows.Any(w => w.absorbInputAroundWindow);
            if (!reachable) return false;
            Event.current.Use();
            return true;
        }

        public static string TextField(Rect local, string text)
        {
            int n = ++_fieldCount;
            if (Event.current.type == EventType.KeyDown && n == GUIUtility.keyboardControl && Owner == Find.WindowStack.Windows.LastOrDefault())
            {
                text = Event.current.character == '\0' ? "" : text + Event.current.character;
                Event.current.Use();
            }
            Record("field", text, local, n);
            return text;
        }
    }

    public enum GameFont { Tiny, Small, Medium }

    public static class Text
    {
        public static GameFont Font = GameFont.Small;
        public static TextAnchor Anchor = TextAnchor.UpperLeft;
        public static float LineHeight => Font == GameFont.Medium ? 30f : 22f;
    }

    public static class Mouse
    {
        public static bool IsOver(Rect rect) => ScreenRecord.IsOver(rect);
    }

    public static class TooltipHandler
    {
        public static void TipRegion(Rect rect, string tip) { if (ScreenRecord.IsOver(rect)) ScreenRecord.Record("tip", tip, rect); }
    }

    public static class Widgets
    {
        public static void Label(Rect rect, string label) => ScreenRecord.Record("label", label, rect);

        public static bool ButtonText(Rect rect, string label)
        {
            ScreenRecord.Record("button", label, rect);
            return ScreenRecord.Clicked(rect);
        }

        public static bool ButtonInvisible(Rect rect) => ScreenRecord.Clicked(rect);

        public static string TextField(Rect rect, string text) => ScreenRecord.TextField(rect, text);

        public static void DrawBoxSolid(Rect rect, Color color) => ScreenRecord.Record("box", color.ToString(), rect);

        public static void DrawHighlight(Rect rect) => ScreenRecord.Record("highlight", "", rect);

        public static void DrawHighlightSelected(Rect rect) => ScreenRecord.Record("selected", "", rect);

        public static void BeginScrollView(Rect outRect, ref Vector2 scrollPosition, Rect viewRect, bool showScrollbars = true)
            => ScreenRecord.Push(outRect, scrollPosition);

        public static void EndScrollView() => ScreenRecord.Pop();
    }

    public abstract class Window
    {
        public const float Margin = 18f;
        public Rect windowRect;
        public bool doCloseButton;
        public bool doCloseX;
        public bool absorbInputAroundWindow;
        public bool closeOnClickedOutside;
        public bool forcePause;

        public virtual Vector2 InitialSize => new Vector2(500f, 500f);
        public abstract void DoWindowContents(Rect inRect);
        public virtual void PreClose() { }

        public void Close(bool doCloseSound = true) => Find.WindowStack.TryRemove(this);

        /// <summary>Draws the contents inside the margin, then the close X at the top right.</summary>
        public void WindowOnGUI()
        {
            ScreenRecord.Begin(this, windowRect.position + new Vector2(Margin, Margin));
            DoWindowContents(new Rect(0f, 0f, windowRect.width - 2f * Margin, windowRect.height - 2f * Margin));
            ScreenRecord.Begin(this, windowRect.position);
            if (doCloseX && Widgets.ButtonText(new Rect(windowRect.width - 30f, 4f, 26f, 26f), "X")) Close();
        }
    }

    public class WindowStack
    {
        public static readonly Vector2 ScreenSize = new Vector2(1920f, 1080f);
        private readonly List<Window> _windows = new List<Window>();
        public IReadOnlyList<Window> Windows => _windows;

        /// <summary>Opens the window centred on the screen.</summary>
        public void Add(Window window)
        {
            Vector2 size = window.InitialSize;
            window.windowRect = new Rect((ScreenSize.x - size.x) / 2f, (ScreenSize.y - size.y) / 2f, size.x, size.y);
            _windows.Add(window);
        }

        public bool TryRemove(Window window)
        {
            if (!_windows.Contains(window)) return false;
            window.PreClose();
            _windows.Remove(window);
            return true;
        }

        /// <summary>Draws every open window, bottom first.</summary>
        public void WindowStackOnGUI()
        {
            foreach (var window in _windows.ToList())
                if (_windows.Contains(window)) window.WindowOnGUI();
        }
    }

    public static class Find
    {
        public static readonly WindowStack WindowStack = new WindowStack();
    }
}
