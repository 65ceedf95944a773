/*
 * Tells defs meant for children and babies from adult ones: the game's Child and Baby body types,
 * and heads, bodies and hair whose defName names a child, kid or baby.
 */
using RimWorld;
using Verse;

namespace RimFace.Core
{
    public static class AgeFilter
    {
        private static readonly string[] ChildWords = { "child", "kid", "baby" };

        public static bool IsChildLike(Def def)
        {
            if (def is BodyTypeDef body && (body == BodyTypeDefOf.Child || body == BodyTypeDefOf.Baby)) return true;
            string name = def.defName?.ToLowerInvariant() ?? "";
            foreach (var word in ChildWords)
                if (name.Contains(word)) return true;
            return false;
        }
    }
}
