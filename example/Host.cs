/*
 * The example host: it does the game's part on the stand-in and no more. It adds a few defs of
 * each kind, makes a colonist and an animal, runs the [StaticConstructorOnStartup] types as the
 * game does once loaded, then draws frames of a character card and the window stack, one typed
 * command at a time, and returns what the screen shows as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RimFace;
using RimWorld;
using UnityEngine;
using Verse;

namespace RimFace.Example
{
    public static class Host
    {
        /// <summary>
        /// Indexed by _card; Start refills it colonist first, so "card 1" is the colonist and "card
        /// 2" the animal.
        /// </summary>
        public static readonly List<Pawn> Pawns = new List<Pawn>();
        private static readonly Rect CardRect = new Rect(0f, 0f, 560f, 460f);
        private static readonly Vector2 CardOrigin = new Vector2(20f, 20f);
        /// <summary>
        /// Keeps AddDefs to the first Start, so a later Start makes fresh pawns but adds no def
        /// twice.
        /// </summary>
        private static bool _defsAdded;
        /// <summary>
        /// Zero-based; the card command takes one-based numbers.
        /// </summary>
        private static int _card;
        /// <summary>
        /// Count of Messages.Recorded entries already printed; Screen prints only later ones.
        /// </summary>
        private static int _messagesShown;

        /// <summary>Adds the defs once, makes fresh pawns, closes any open window and loads the mod.</summary>
        public static void Start()
        {
            if (!_defsAdded) AddDefs();
            _defsAdded = true;
            // A copy is walked because TryRemove takes windows off the list being looped over.
            foreach (var window in Find.WindowStack.Windows.ToList()) Find.WindowStack.TryRemove(window);
            Pawns.Clear();
            Pawns.Add(MakeColonist());
            // No story tracker, so PortraitsCache.Describe reports this pawn as "animal".
            Pawns.Add(new Pawn { Name = new NameSingle("Muffalo"), RaceProps = new RaceProperties { Humanlike = false } });
            _card = 0;
            _messagesShown = Messages.Recorded.Count;
            // Runs RimFaceStartup's constructor, which applies the Harmony patches.
            StaticConstructorOnStartupUtility.CallAll(typeof(RimFaceStartup).Assembly);
        }

        private static T Def<T>(string defName, string label = null) where T : Def, new()
        {
            // A missing label comes from the defName: "Short_Goatee" gives "short goatee".
            var def = new T { defName = defName, label = label ?? defName.Replace('_', ' ').ToLowerInvariant() };
            DefDatabase<T>.Add(def);
            return def;
        }

        private static void AddDefs()
        {
            foreach (var name in new[] { "Male", "Female", "Thin", "Hulk", "Fat", "Child", "Baby" }) Def<BodyTypeDef>(name);
            Def<HeadTypeDef>("Male_AverageNormal").gender = Gender.Male;
            Def<HeadTypeDef>("Female_AverageNormal").gender = Gender.Female;
            Def<HeadTypeDef>("Gaunt");
            Def<HeadTypeDef>("Child_Average");
            Def<HeadTypeDef>("Furskin_Heavy").requiredGenes = new List<GeneDef> { Def<GeneDef>("Furskin", "furskin") };
            foreach (var name in new[] { "Bob", "Mohawk", "Braid", "Spikes", "Shaved", "Ponytail", "KidBowl" }) Def<HairDef>(name);
            // noGraphic makes Icon null, so these tiles show no art.
            Def<HairDef>("Bald").noGraphic = true;
            Def<BeardDef>("NoBeard").noGraphic = true;
            // Each name holds a word EnumToDef.BeardWords matches: Short_Goatee counts as short,
            // Beard_Full as long, Moustache_Handlebar as moustache.
            foreach (var name in new[] { "Stubble", "Short_Goatee", "Beard_Long", "Beard_Full", "Bushy", "Moustache_Handlebar" }) Def<BeardDef>(name);
            // Each colour gene sets only one of skinColorBase and hairColorOverride, which is how
            // EnumToDef and MakeColonist tell them apart.
            Def<GeneDef>("Skin_Light", "light skin").skinColorBase = new Color(0.95f, 0.85f, 0.75f);
            Def<GeneDef>("Skin_Medium", "medium skin").skinColorBase = new Color(0.75f, 0.55f, 0.4f);
            Def<GeneDef>("Skin_Dark", "dark skin").skinColorBase = new Color(0.4f, 0.25f, 0.15f);
            Def<GeneDef>("Hair_Black", "black hair").hairColorOverride = new Color(0.1f, 0.1f, 0.1f);
            Def<GeneDef>("Hair_Blond", "blond hair").hairColorOverride = new Color(0.9f, 0.8f, 0.4f);
            Def<GeneDef>("Hair_Red", "red hair").hairColorOverride = new Color(0.7f, 0.2f, 0.1f);
            Def<TattooDef>("Face_Tribal").tattooType = TattooType.Face;
            Def<TattooDef>("Face_Circuit").tattooType = TattooType.Face;
            Def<TattooDef>("Body_Spiral").tattooType = TattooType.Body;
            Def<TattooDef>("Body_Barcode").tattooType = TattooType.Body;
        }

        private static Pawn MakeColonist()
        {
            var pawn = new Pawn
            {
                Name = new NameTriple("Jane", "Jay", "Doe"),
                gender = Gender.Female,
                RaceProps = new RaceProperties { Humanlike = true },
                genes = new Pawn_GeneTracker(),
                story = new Pawn_StoryTracker
                {
                    bodyType = BodyTypeDefOf.Female,
                    headType = DefDatabase<HeadTypeDef>.GetNamedSilentFail("Female_AverageNormal"),
                    hairDef = DefDatabase<HairDef>.GetNamedSilentFail("Bob")
                },
                style = new Pawn_StyleTracker { beardDef = BeardDefOf.NoBeard }
            };
            // 30L keeps the tick product in long arithmetic.
            pawn.ageTracker.AgeBiologicalTicks = 30L * GenDate.TicksPerYear;
            foreach (var name in new[] { "Skin_Light", "Hair_Black" })
            {
                // Needs AddDefs to have added these names; a missing one gives null and the next
                // lines throw.
                var gene = DefDatabase<GeneDef>.GetNamedSilentFail(name);
                pawn.genes.AddGene(gene, false);
                // Any gene without a skin colour is taken as a hair colour gene.
                if (gene.skinColorBase.HasValue) pawn.story.SkinColorBase = gene.skinColorBase.Value;
                else pawn.story.HairColor = gene.hairColorOverride.Value;
            }
            return pawn;
        }

        /// <summary>One frame: the card of the chosen pawn, then every open window, under one event.</summary>
        private static void Frame(Event e)
        {
            Event.current = e;
            // Only a Repaint clears the record, so Click and Screen each work from the repaint
            // frame they run first.
            if (e.type == EventType.Repaint) ScreenRecord.Items.Clear();
            // The card is begun with a null owner, as Top is with no window open; Click and Screen
            // pick items by Owner == Top.
            ScreenRecord.Begin(null, CardOrigin);
            CharacterCardUtility.DrawCharacterCard(CardRect, Pawns[_card]);
            Find.WindowStack.WindowStackOnGUI();
        }

        private static Window Top => Find.WindowStack.Windows.LastOrDefault();

        private static bool Click(string text)
        {
            Frame(new Event { type = EventType.Repaint });
            // Exact text on the top window (or the card, with none open); tooltips are skipped so
            // a tip with the same words isn't clicked.
            var item = ScreenRecord.Items.FirstOrDefault(d => d.Owner == Top && d.Text == text && d.Kind != "tip");
            if (item == null) return false;
            // No text field keeps focus during the click frame.
            GUIUtility.keyboardControl = 0;
            Frame(new Event { type = EventType.MouseDown, mousePosition = item.Rect.center });
            return true;
        }

        /// <summary>Runs one command and returns the screen as text, or null for quit.</summary>
        public static string Run(string line)
        {
            // At most two parts: "click Pawn Maker" gives command click and argument "Pawn Maker".
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            string arg = parts.Length > 1 ? parts[1] : "";
            string note = null;
            switch (parts[0])
            {
                case "quit": return null;
                case "show": case "": break;
                case "card":
                    // "card 2" sets _card to 1; "card 0", "card 3" or a non-number keeps the card
                    // and adds a note.
                    if (int.TryParse(arg, out int n) && n >= 1 && n <= Pawns.Count) _card = n - 1;
                    else note = $"no card {arg}: 1 to {Pawns.Count}";
                    break;
                case "click":
                    if (!Click(arg)) note = $"nothing called '{arg}' on screen";
                    break;
                case "dclick":
                    // Each click repaints first, so the second needs the text still on top after
                    // the first; it isn't tried if the first fails.
                    if (!Click(arg) || !Click(arg)) note = $"nothing called '{arg}' on screen";
                    break;
                case "key":
                    // Enum.TryParse is case-sensitive and also takes numbers: "key Return" and
                    // "key 6" both give KeyCode.Return.
                    if (Enum.TryParse(arg, out KeyCode key)) Frame(new Event { type = EventType.KeyDown, keyCode = key });
                    else note = $"no key {arg}: " + string.Join(" ", Enum.GetNames(typeof(KeyCode)));
                    break;
                case "type":
                    var field = arg.Split(new[] { ' ' }, 2);
                    // "type 2 Ann" focuses field 2 and types Ann.
                    if (int.TryParse(field[0], out int f))
                    {
                        GUIUtility.keyboardControl = f;
                        // A KeyDown with no character runs first, once the field has focus.
                        Frame(new Event { type = EventType.KeyDown });
                        // Space gives KeyCode.Space, a letter with its own KeyCode gives it ('b'
                        // gives B), and any other character, 'a' included, gives None.
                        foreach (char c in field.Length > 1 ? field[1] : "")
                            Frame(new Event { type = EventType.KeyDown, character = c, keyCode = c == ' ' ? KeyCode.Space : char.IsLetter(c) && Enum.TryParse(char.ToUpperInvariant(c).ToString(), out KeyCode k) ? k : KeyCode.None });
                    }
                    else note = "type <n> <text>";
                    break;
                default:
                    note = "commands: card <n>, show, click <text>, dclick <text>, key <KeyCode>, type <n> <text>, quit";
                    break;
            }
            return Screen(note);
        }

        private static string Screen(string note)
        {
            Frame(new Event { type = EventType.Repaint });
            var text = new StringBuilder();
            if (note != null) text.AppendLine("! " + note);
            text.AppendLine(Top == null ? "== character card" : "== window " + Top.GetType().Name);
            // Only the top window's items print, so the card is hidden while any window is open.
            foreach (var d in ScreenRecord.Items.Where(d => d.Owner == Top))
            {
                switch (d.Kind)
                {
                    case "label": text.AppendLine(d.Text); break;
                    case "button": text.AppendLine($"[{d.Text}]"); break;
                    case "field": text.AppendLine($"<field {d.Field}: {d.Text}>"); break;
                    case "texture": text.AppendLine($"{{{d.Text}}}"); break;
                    case "box": text.AppendLine("box " + d.Text); break;
                    case "selected": text.AppendLine("(picked:)"); break;
                    case "tip": text.AppendLine("tip: " + d.Text); break;
                }
            }
            // Prints messages sent since the last screen, then moves the count on so none repeats.
            foreach (var message in Messages.Recorded.Skip(_messagesShown)) text.AppendLine("message: " + message);
            _messagesShown = Messages.Recorded.Count;
            var pawn = Pawns[_card];
            // The pawn on the card is described whatever window is on top.
            text.AppendLine($"pawn: {pawn.Name?.ToStringFull}: {PortraitsCache.Describe(pawn)}");
            return text.ToString();
        }
    }
}
