/*
 * Stand-in for the game's RimWorld layer: body, beard and tattoo defs with their DefOf lookups,
 * the story and style trackers, messages, the name bank, the portrait cache and the character
 * card. Portraits aren't rendered: a portrait is a texture whose name describes the pawn's look.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Verse;

namespace RimWorld
{
    public class BodyTypeDef : Def { }

    public static class BodyTypeDefOf
    {
        /// <summary>
        /// Each DefOf here looks its def up by name on every read and gives null if it wasn't
        /// added; the game fills its DefOf fields during loading.
        /// </summary>
        public static BodyTypeDef Male => DefDatabase<BodyTypeDef>.GetNamedSilentFail("Male");
        public static BodyTypeDef Female => DefDatabase<BodyTypeDef>.GetNamedSilentFail("Female");
        public static BodyTypeDef Thin => DefDatabase<BodyTypeDef>.GetNamedSilentFail("Thin");
        public static BodyTypeDef Hulk => DefDatabase<BodyTypeDef>.GetNamedSilentFail("Hulk");
        public static BodyTypeDef Fat => DefDatabase<BodyTypeDef>.GetNamedSilentFail("Fat");
        public static BodyTypeDef Child => DefDatabase<BodyTypeDef>.GetNamedSilentFail("Child");
        public static BodyTypeDef Baby => DefDatabase<BodyTypeDef>.GetNamedSilentFail("Baby");
    }

    /// <summary>A hair, beard or tattoo; its icon is a texture named for the def.</summary>
    public class StyleItemDef : Def
    {
        public bool noGraphic;
        private Texture2D _icon;
        public Texture2D Icon => noGraphic ? null : _icon ?? (_icon = new Texture2D(64, 64) { name = "icon " + defName });
    }

    public class HairDef : StyleItemDef { }

    public class BeardDef : StyleItemDef { }

    public static class BeardDefOf
    {
        public static BeardDef NoBeard => DefDatabase<BeardDef>.GetNamedSilentFail("NoBeard");
    }

    public enum TattooType { Face, Body }

    public class TattooDef : StyleItemDef
    {
        public TattooType tattooType;
    }

    public class Pawn_StoryTracker
    {
        public BodyTypeDef bodyType;
        public HeadTypeDef headType;
        public HairDef hairDef;
        public Color HairColor;
        public Color SkinColorBase;
    }

    public class Pawn_StyleTracker
    {
        public BeardDef beardDef;
        public TattooDef FaceTattoo;
        public TattooDef BodyTattoo;
    }

    public class MessageTypeDef : Def { }

    public static class MessageTypeDefOf
    {
        public static readonly MessageTypeDef PositiveEvent = new MessageTypeDef { defName = "PositiveEvent" };
        public static readonly MessageTypeDef RejectInput = new MessageTypeDef { defName = "RejectInput" };
    }

    public static class Messages
    {
        /// <summary>Every message sent, oldest first, for the host to show.</summary>
        public static readonly List<string> Recorded = new List<string>();
        /// <summary>
        /// Only appends the text, tagged with the type's defName, to Recorded; the game shows it on
        /// screen.
        /// </summary>
        public static void Message(string text, MessageTypeDef type, bool historical = true) => Recorded.Add($"[{type.defName}] {text}");
    }

    public static class PawnBioAndNameGenerator
    {
        private static readonly string[] MaleFirst = { "Abel", "Boris", "Cyrus", "Dario", "Emil" };
        private static readonly string[] FemaleFirst = { "Ada", "Bea", "Cora", "Dina", "Elke" };
        private static readonly string[] Last = { "Marsh", "Quill", "Stone", "Vance", "Wren" };

        private static string Draw(string[] bank) => bank[Rand.Range(0, bank.Length)];

        /// <summary>
        /// Draws from fixed five-name banks, nickname equal to first name, with no check that the
        /// name is unused.
        /// </summary>
        public static NameTriple TryGetRandomUnusedSolidName(Gender gender)
        {
            string first = Draw(gender == Gender.Female ? FemaleFirst : MaleFirst);
            return new NameTriple(first, first, Draw(Last));
        }

        public static Name GeneratePawnName(Pawn pawn) => TryGetRandomUnusedSolidName(pawn.gender);
    }

    public static class PortraitsCache
    {
        private static readonly Dictionary<Pawn, RenderTexture> Cache = new Dictionary<Pawn, RenderTexture>();

        /// <summary>What a portrait of the pawn shows right now.</summary>
        public static string Describe(Pawn p)
        {
            if (p.story == null) return "animal";
            string Of(Def d) => d?.defName ?? "-";
            return $"{p.gender}, {p.ageTracker.AgeBiologicalYears}y, {Of(p.story.bodyType)} body, {Of(p.story.headType)} head, " +
                   $"{Of(p.story.hairDef)} hair {p.story.HairColor}, skin {p.story.SkinColorBase}, {Of(p.style.beardDef)} beard, " +
                   $"tattoos {Of(p.style.FaceTattoo)}/{Of(p.style.BodyTattoo)}";
        }

        /// <summary>
        /// Renders nothing and ignores every argument past size; a cached texture comes back
        /// whatever size is asked, until SetDirty drops it.
        /// </summary>
        public static RenderTexture Get(Pawn pawn, Vector2 size, Rot4 rotation, Vector3 cameraOffset = default, float cameraZoom = 1f,
            bool supersample = true, bool compensateForUIScale = true, bool renderHeadgear = true, bool renderClothes = true,
            object overrideApparelColors = null, Color? overrideHairColor = null, bool stylingStation = false, object healthStateOverride = null)
        {
            if (!Cache.TryGetValue(pawn, out var texture))
            {
                texture = new RenderTexture { name = "portrait " + Describe(pawn), width = (int)size.x, height = (int)size.y };
                Cache[pawn] = texture;
            }
            return texture;
        }

        public static void SetDirty(Pawn pawn) => Cache.Remove(pawn);
    }

    public static class CharacterCardUtility
    {
        /// <summary>Draws the pawn's name and look; the mod's postfix adds to it.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DrawCharacterCard(Rect rect, Pawn pawn)
        {
            Widgets.Label(new Rect(rect.x, rect.y, rect.width - 70f, 30f), pawn.Name?.ToStringFull ?? "");
            Widgets.Label(new Rect(rect.x, rect.y + 34f, rect.width, 60f), PortraitsCache.Describe(pawn));
        }
    }
}
