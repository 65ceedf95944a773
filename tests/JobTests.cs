/*
 * One short test a job (J1 to J11), run as a player runs it: through the example host, which loads
 * the mod, draws the patched character card and passes clicks, keys and typed text to the window.
 */
using System.Linq;
using RimFace.Example;
using RimWorld;
using Verse;
using Xunit;

namespace RimFace.Tests
{
    /// <summary>
    /// The tests share static state, such as DefDatabase, Find.WindowStack and Rand, so this
    /// collection turns off parallel runs; run together, two tests would send their clicks to one
    /// window stack.
    /// </summary>
    [CollectionDefinition("game", DisableParallelization = true)]
    public class GameCollection { }

    /// <summary>
    /// Both test classes join the "game" collection, so xUnit runs them one after another.
    /// </summary>
    [Collection("game")]
    public class JobTests
    {
        /// <summary>
        /// Jane is the first of the host's pawns; J11 and the snapshot test expect her name to be
        /// "Jane 'Jay' Doe" after any change is undone.
        /// </summary>
        private static Pawn Jane => Host.Pawns[0];
        /// <summary>
        /// Look gives the pawn's whole appearance as one line (gender, age, body, head, hair and
        /// its color, skin, beard, tattoos), so a single string comparison tells whether anything
        /// changed.
        /// </summary>
        private static string Look => PortraitsCache.Describe(Jane);

        /// <summary>
        /// xUnit builds a new instance for each test, so Host.Start runs before every test; the
        /// checks on an age of 30 and on Jane's name assume it leaves her in that state.
        /// </summary>
        public JobTests() { Host.Start(); }

        /// <summary>
        /// Runs the commands in order and returns only the screen after the last one, or null if
        /// there are none.
        /// </summary>
        private static string Do(params string[] commands)
        {
            string screen = null;
            foreach (var command in commands) screen = Host.Run(command);
            return screen;
        }

        /// <summary>
        /// Opens the wizard and presses S the given number of times to skip that many steps; 5
        /// reaches the hairstyle step and 6 reaches hair color.
        /// </summary>
        private static string OpenAtStep(int skips) => Do(new[] { "click Pawn Maker" }.Concat(Enumerable.Repeat("key S", skips)).ToArray());

        [Fact]
        public void J1_PawnMakerButtonOpensTheWizardForHumanlikesOnly()
        {
            // The second pawn's card must show no Pawn Maker button, and the first pawn's card
            // opens Dialog_PawnWizard at the gender question.
            Assert.DoesNotContain("[Pawn Maker]", Do("card 2"));
            var screen = Do("card 1", "click Pawn Maker");
            Assert.Contains("== window Dialog_PawnWizard", screen);
            Assert.Contains("Are they a man or a woman?", screen);
        }

        [Fact]
        public void J2_J8_ClickChangesThePawnAndPortraitAndTheStepsGoOnInOrder()
        {
            // A click changes the pawn and redraws the portrait at once, without moving on;
            // Return, a double click, Space and KeypadEnter each move on.
            var screen = Do("click Pawn Maker", "click Man");
            Assert.Equal(Gender.Male, Jane.gender);
            Assert.Contains("{portrait Male, 30y", screen);
            Assert.Contains("How old are they?", Do("key Return"));
            Assert.Contains("What's their build?", Do("dclick Elder (60s-70s)"));
            Assert.Contains("Pick a skin tone.", Do("click Thin", "key Space"));
            screen = Do("click Dark skin", "key KeypadEnter");
            Assert.Contains("What head shape?", screen);
            // The head list shows Gaunt but leaves out Furskin and child heads.
            Assert.Contains("Gaunt", screen);
            Assert.DoesNotContain("Furskin", screen);   // needs a gene Jane lacks
            Assert.DoesNotContain("Child", screen);
            // Three skips pass over head, hairstyle and hair color; picking Stubble opens a
            // beard-style step, and B goes back from it.
            Assert.Contains("Any facial hair?", Do("key S", "key S", "key S"));
            Assert.Contains("Pick a beard style.", Do("click Stubble", "key Return"));
            Assert.Contains("Any facial hair?", Do("key B"));
            Assert.Contains("Any face tattoo?", Do("click Clean shaven", "key Return"));
            // Head, hair and hair color keep their starting values because their steps were
            // skipped, and "Clean shaven" leaves NoBeard.
            Assert.Equal("Male, 68y, Thin body, Female_AverageNormal head, Bob hair #1A1A1A, skin #664026, NoBeard beard, tattoos -/-", Look);
        }

        [Fact]
        public void J3_BackUndoesSkipGoesOnRestartStartsAgain()
        {
            Do("click Pawn Maker", "click Woman", "key Return", "click Ancient (80+)");
            // "Ancient (80+)" sets 85 years; Back goes to the gender question and also puts the
            // age back to 30.
            Assert.Equal(85, Jane.ageTracker.AgeBiologicalYears);
            Assert.Contains("Are they a man or a woman?", Do("click Back"));
            Assert.Equal(30, Jane.ageTracker.AgeBiologicalYears);
            // The Skip button and the S key both move past a step.
            Assert.Contains("Pick a skin tone.", Do("click Woman", "key Return", "click Skip", "key S"));
            Assert.Contains("Step 1 of", Do("click Restart"));
            // After Restart, "show" redraws the screen and it lists no picks.
            Assert.DoesNotContain("(picked:)", Do("show"));
        }

        [Fact]
        public void J4_ShowMoreAndLessOnHairAndShuffleOnlyWhereSampled()
        {
            var screen = OpenAtStep(5);
            Assert.Contains("Which hairstyle?", screen);
            // The hairstyle step shows 4 icons, W shows 6, N returns to 4, and Shuffle appears
            // only on this step.
            Assert.Equal(4, Count(screen, "{icon "));
            Assert.Equal(6, Count(Do("key W"), "{icon "));
            screen = Do("key N");
            Assert.Equal(4, Count(screen, "{icon "));
            Assert.Contains("[Shuffle]", screen);
            Assert.DoesNotContain("[Shuffle]", Do("click Back"));
        }

        /// <summary>
        /// Counts the screen lines that start with part; one drawn item goes on each line.
        /// </summary>
        private static int Count(string screen, string part) => screen.Split('\n').Count(l => l.StartsWith(part));

        [Fact]
        public void J5_ExactAgeIsTakenFrom1To999AndRefusedOtherwise()
        {
            OpenAtStep(1);
            // "type 1" fills the first field and Use submits it; text, 0 and 1000 are refused with
            // a message, and the age stays at 30.
            foreach (var bad in new[] { "abc", "0", "1000" })
                Assert.Contains("message: [RejectInput] Enter an age between 1 and 999.", Do("type 1 " + bad, "click Use"));
            Assert.Equal(30, Jane.ageTracker.AgeBiologicalYears);
            // 999 is the highest age accepted, and taking it moves on to the build step.
            Assert.Contains("What's their build?", Do("type 1 999", "click Use"));
            Assert.Equal(999, Jane.ageTracker.AgeBiologicalYears);
        }

        [Fact]
        public void J6_RandomAllFinishesEveryStepAndRebuildsThePawn()
        {
            var before = Look;
            var screen = Do("click Pawn Maker", "click Random all");
            // Random all fills every step and goes straight to the "All set!" summary, which lists
            // a body tattoo.
            Assert.Contains("All set!", screen);
            Assert.NotEqual(before, Look);
            Assert.Contains("Body tattoo: ", screen);
        }

        [Fact]
        public void J7_NameFieldsAndDiceRenameThePawn()
        {
            // Fields 1, 2 and 3 hold the first name, nickname and last name, and typing into them
            // renames the pawn while the wizard stays on step 1.
            Assert.Contains("Step 1 of", Do("click Pawn Maker", "type 1 Ann", "type 2 Bess Row", "type 3 Cole"));
            Assert.Equal("Ann 'Bess Row' Cole", Jane.Name.ToStringFull);
            // The dice pick a new first and last name, and field 1 then shows the new first name.
            var screen = Do("click 🎲");
            var name = (NameTriple)Jane.Name;
            Assert.NotEqual("Ann", name.First);
            Assert.NotEqual("Cole", name.Last);
            Assert.Contains($"<field 1: {name.First}>", screen);
        }

        [Fact]
        public void J9_SummaryListsThePicksWithBothTattooSteps()
        {
            var screen = OpenAtStep(6);
            Assert.Contains("What color hair?", screen);
            Do("click Red hair", "key Return", "click Long beard", "key Return", "key S");
            Assert.Contains("Any face tattoo?", Do("show"));
            Assert.Contains("Any body tattoo?", Do("click Face tribal", "key Return"));
            screen = Do("click Body spiral", "key Return");
            // The summary still lists "Facial hair: long" even though the beard style step after
            // it was skipped.
            Assert.Contains("Hair color: Red hair\nFacial hair: long\nFace tattoo: Face tribal\nBody tattoo: Body spiral", screen.Replace("\r", ""));
            Assert.Equal("Face_Tribal", Jane.style.FaceTattoo.defName);
        }

        [Fact]
        public void J10_NineVariationsEachWithItsOwnPortraitAndAClickAppliesOne()
        {
            var screen = Do("click Pawn Maker", "click Random all", "click Tweak (9 variants)");
            var lines = screen.Split('\n');
            // A tile is a portrait line followed directly by a "New ..." button line.
            var tiles = Enumerable.Range(0, lines.Length - 1).Where(i => lines[i].StartsWith("{portrait") && lines[i + 1].StartsWith("New ")).ToList();
            Assert.Equal(9, tiles.Count);
            // Picks a tile whose portrait differs from the current look and whose button label
            // appears only once, so the click can hit only that tile.
            var variant = tiles.First(i => lines[i] != "{portrait " + Look + "}" && lines.Count(l => l == lines[i + 1]) == 1);
            Do("click " + lines[variant + 1]);
            Assert.Equal(lines[variant], "{portrait " + Look + "}");
            // Thirty rerolls must never offer Furskin, which needs a gene Jane lacks.
            Assert.All(Enumerable.Range(0, 30), _ => Assert.DoesNotContain("Furskin", Do("click Reroll variants")));   // needs a gene Jane lacks
            Assert.Contains("Which one looks best?", Do("click Reroll variants"));
            Assert.Contains("All set!", Do("click Adjust details"));
            Assert.Contains("Step 1 of", Do("click Tweak (9 variants)", "click Lemme start over"));
        }

        [Fact]
        public void J11_CancelAndCloseGiveThePawnBackAndDoneKeepsIt()
        {
            var before = Look;
            Do("click Pawn Maker");
            // Cancel and the close X both undo every change, including the name typed twice, and
            // reopening shows the starting portrait.
            foreach (var close in new[] { "click Cancel", "click X" })
            {
                Do("type 1 Zoe", "click Man", "key Return", "dclick Ancient (80+)", "type 1 Zoe", "click Thin");
                Assert.NotEqual(before, Look);
                Assert.Contains("== character card", Do(close));
                Assert.Equal(before, Look);
                Assert.Equal("Jane 'Jay' Doe", Jane.Name.ToStringFull);
                Assert.Contains("{portrait " + before + "}", Do("click Pawn Maker"));
            }
            Do("click Random all");
            var kept = Look;
            Assert.Contains("message: [PositiveEvent] Pawn customized.", Do("click I'm done!"));
            Assert.Equal(kept, Look);
        }
    }
}
