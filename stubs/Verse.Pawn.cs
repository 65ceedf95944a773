/*
 * Stand-in for the game's pawn: name, gender, race, and the story, style, gene and age trackers
 * holding what the mod reads and sets. No simulation runs.
 */
using System.Collections.Generic;
using System.Linq;
using RimWorld;

namespace Verse
{
    public abstract class Name
    {
        public abstract string ToStringFull { get; }
    }

    public class NameSingle : Name
    {
        public string Name;
        public NameSingle(string name) { Name = name; }
        public override string ToStringFull => Name;
    }

    public class NameTriple : Name
    {
        public string First { get; }
        public string Nick { get; }
        public string Last { get; }
        public NameTriple(string first, string nick, string last) { First = first; Nick = nick; Last = last; }
        public override string ToStringFull => $"{First} '{Nick}' {Last}";
    }

    public class RaceProperties
    {
        public bool Humanlike;
    }

    public class Gene
    {
        public GeneDef def;
    }

    public class Pawn_GeneTracker
    {
        private readonly List<Gene> _genes = new List<Gene>();
        public List<Gene> GenesListForReading => _genes;
        public Gene GetGene(GeneDef def) => _genes.FirstOrDefault(g => g.def == def);
        /// <summary>
        /// The xenogene argument is ignored in this stub and every gene goes into one list; the
        /// game's tracker files it as a xenogene or an endogene by that flag.
        /// </summary>
        public Gene AddGene(GeneDef def, bool xenogene)
        {
            var gene = new Gene { def = def };
            _genes.Add(gene);
            return gene;
        }
        public void RemoveGene(Gene gene) => _genes.Remove(gene);
    }

    public class Pawn_AgeTracker
    {
        public long AgeBiologicalTicks;
        public int AgeBiologicalYears => (int)(AgeBiologicalTicks / GenDate.TicksPerYear);
    }

    public class Pawn
    {
        public Name Name;
        public Gender gender;
        public RaceProperties RaceProps = new RaceProperties();
        public Pawn_StoryTracker story;
        public Pawn_StyleTracker style;
        public Pawn_GeneTracker genes;
        public Pawn_AgeTracker ageTracker = new Pawn_AgeTracker();
    }
}
