/*
 * Stand-in for the game's Verse core: defs and their database, the seeded Rand, the log and the
 * startup attribute. The host adds the defs it wants; nothing is loaded from XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Verse
{
    public enum Gender { None, Male, Female }

    public class Def
    {
        public string defName;
        public string label;
        public string description;
        public string LabelCap => string.IsNullOrEmpty(label) ? defName : char.ToUpper(label[0]) + label.Substring(1);
        public override string ToString() => defName;
    }

    public static class DefDatabase<T> where T : Def
    {
        private static readonly List<T> Defs = new List<T>();
        public static List<T> AllDefsListForReading => Defs;
        public static void Add(T def) => Defs.Add(def);
        public static T GetNamedSilentFail(string defName) => Defs.FirstOrDefault(d => d.defName == defName);
    }

    public class HeadTypeDef : Def
    {
        public Gender gender;
        public List<GeneDef> requiredGenes;
    }

    public class GeneDef : Def
    {
        public Color? skinColorBase;
        public Color? hairColorOverride;
    }

    public struct Rot4
    {
        public static Rot4 South => new Rot4();
    }

    public static class GenDate
    {
        public const int TicksPerYear = 3600000;
    }

    public static class GenList
    {
        public static bool NullOrEmpty<T>(this IList<T> list) => list == null || list.Count == 0;
    }

    public static class GenText
    {
        public static bool NullOrEmpty(this string s) => string.IsNullOrEmpty(s);
    }

    /// <summary>Draws from a seeded generator; PushState swaps in a generator of the given seed until PopState.</summary>
    public static class Rand
    {
        private static System.Random _random = new System.Random(1);
        private static readonly Stack<System.Random> Pushed = new Stack<System.Random>();

        public static int Int => _random.Next(int.MinValue, int.MaxValue);
        /// <summary>min inclusive, max exclusive; an empty range gives min.</summary>
        public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);
        public static void PushState(int seed) { Pushed.Push(_random); _random = new System.Random(seed); }
        public static void PopState() { _random = Pushed.Pop(); }
    }

    public static class Log
    {
        public static void Warning(string text) => Console.Error.WriteLine("[warning] " + text);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class StaticConstructorOnStartup : Attribute { }

    public static class StaticConstructorOnStartupUtility
    {
        /// <summary>Runs the static constructor of every [StaticConstructorOnStartup] type, as the game does once loaded.</summary>
        public static void CallAll(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes().Where(t => t.IsDefined(typeof(StaticConstructorOnStartup), false)))
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        }
    }
}
