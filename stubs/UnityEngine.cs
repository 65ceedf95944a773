/*
 * Stand-in for the game's engine (UnityEngine): plain value types, textures that carry a name in
 * place of pixels, and the IMGUI globals (GUI.color, Event.current, Time). Nothing is rendered.
 */
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    }

    public struct Vector3
    {
        public float x, y, z;
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float xMax => x + width;
        public float yMax => y + height;
        public Vector2 position => new Vector2(x, y);
        public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);
        public bool Contains(Vector2 p) => p.x >= x && p.x < xMax && p.y >= y && p.y < yMax;
        public bool Overlaps(Rect o) => o.xMax > x && o.x < xMax && o.yMax > y && o.y < yMax;
        public Rect ContractedBy(float margin) => new Rect(x + margin, y + margin, width - 2f * margin, height - 2f * margin);
        public override string ToString() => $"({x:0},{y:0} {width:0}x{height:0})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1f, 1f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color yellow => new Color(1f, 0.92f, 0.016f);
        public static Color red => new Color(1f, 0f, 0f);
        private static int Byte(float v) => (int)Math.Round(Mathf.Clamp01(v) * 255f);
        public override string ToString() => $"#{Byte(r):X2}{Byte(g):X2}{Byte(b):X2}";
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static float Clamp01(float f) => f < 0f ? 0f : f > 1f ? 1f : f;
    }

    public class Object
    {
        public string name = "";
        /// <summary>Set by Destroy; the engine itself shows this as the object comparing equal to null.</summary>
        public bool Destroyed { get; private set; }
        public static void Destroy(Object obj) { if (obj != null) obj.Destroyed = true; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    /// <summary>A render target; its name describes what was rendered into it.</summary>
    public class RenderTexture : Texture
    {
        public static RenderTexture active;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>Copies the active render target; the name stands in for its pixels.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { name = RenderTexture.active?.name ?? ""; }
        public void Apply() { }
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter }

    public enum EventType { MouseDown, KeyDown, Repaint, Used }

    public enum KeyCode { None, B, N, R, S, W, Return, Space, KeypadEnter }

    /// <summary>The one event a frame runs; the host sets it before drawing.</summary>
    public class Event
    {
        public static Event current = new Event { type = EventType.Repaint };
        public EventType type;
        public KeyCode keyCode;
        public char character;
        public Vector2 mousePosition;
        public void Use() { type = EventType.Used; }
    }

    /// <summary>The text field number (in the top window) that has keyboard focus; 0 for none.</summary>
    public static class GUIUtility
    {
        public static int keyboardControl;
    }

    public static class GUI
    {
        public static Color color = Color.white;

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            Verse.ScreenRecord.Record("texture", image.name + (image.Destroyed ? " (destroyed)" : ""), position);
        }
    }

    public static class Time
    {
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        public static float unscaledTime => (float)Clock.Elapsed.TotalSeconds;
    }
}
