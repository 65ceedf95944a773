/*
 * A readable label for a head type made from its defName: the parts between underscores are split
 * into words at capitals, and a gender part goes last in brackets, e.g. Male_AverageWide becomes
 * "Average Wide (Male)".
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Verse;

namespace RimFace.Core
{
    public static class HeadLabels
    {
        public static string Pretty(HeadTypeDef head)
        {
            var words = new List<string>();
            string gender = null;
            foreach (var part in head.defName.Split('_'))
            {
                if (part == "Male" || part == "Female") gender = part;
                else if (part.Length > 0) words.Add(Regex.Replace(part, "(?<=[a-z])(?=[A-Z])", " "));
            }
            string label = string.Join(" ", words);
            return gender == null ? label : $"{label} ({gender})";
        }
    }
}
