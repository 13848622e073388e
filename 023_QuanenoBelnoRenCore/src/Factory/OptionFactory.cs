/*
 * Holds fixed groups of MaskRomId values and two shared option collections, and exposes those
 * collections through extension methods. S19File.RecommendedIc reads the single recommended ids,
 * and the arrays group bodies so that other code can test whether a body is a member.
 * GetOptionText works on a value of any type and GetList works on an ItemType. Both look up static
 * collections that are created once, when the class is first used.
 */
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;

namespace Quaneno.BelnoRen.Core.Factory
{
    internal static class OptionFactory
    {
        internal static readonly MaskRomId NY8A051_RECOMMENDED_BODY = MaskRomId.NY8A051S;
        internal static readonly MaskRomId NY8A053_RECOMMENDED_BODY = MaskRomId.NY8A053D;
        internal static readonly MaskRomId NY8A056_RECOMMENDED_BODY = MaskRomId.NY8A056H;
        /// <summary>
        /// Holds the same members as NOT_V28_WDT_EVENT_BODY, but it is a separate array instance.
        /// </summary>
        internal static readonly MaskRomId[] NY8A050_COLLECTION_BODY = new MaskRomId[]
        {
            MaskRomId.NY8A050D,
            MaskRomId.NY8A050E,
            MaskRomId.NY8A050H
        };
        internal static readonly MaskRomId[] NY8A051_COLLECTION_BODY = new MaskRomId[]
        {
            MaskRomId.NY8A051,
            MaskRomId.NY8A051B,
            MaskRomId.NY8A051C,
            MaskRomId.NY8A051D,
            MaskRomId.NY8A051E,
            MaskRomId.NY8A051F,
            MaskRomId.NY8A051H,
            MaskRomId.NY8A051S,
            MaskRomId.NY8A051T,
            MaskRomId.NY8A051U,
            MaskRomId.NY8A051V
        };
        
        internal static readonly MaskRomId[] NY8A053_COLLECTION_BODY = new MaskRomId[]
        {
            MaskRomId.NY8A053,
            MaskRomId.NY8A053B,
            MaskRomId.NY8A053C,
            MaskRomId.NY8A053D
        };
        /// <summary>
        /// NOT_EXT_BODY holds the first two members of this array.
        /// </summary>
        internal static readonly MaskRomId[] NOT_EHXT_BODY = new MaskRomId[]
        {
            MaskRomId.NY8A054D,
            MaskRomId.NY8A051F,
            MaskRomId.NY8A051U,
            MaskRomId.NY8A051V
        };
        internal static readonly MaskRomId[] NOT_EXT_BODY = new MaskRomId[]
        {
            MaskRomId.NY8A054D,
            MaskRomId.NY8A051F
        };
        internal static readonly MaskRomId[] NOT_V28_WDT_EVENT_BODY = new MaskRomId[]
        {
            MaskRomId.NY8A050D,
            MaskRomId.NY8A050E,
            MaskRomId.NY8A050H
        };
        internal static readonly MaskRomId[] NOT_NEW_FUNCTION_BODY = new MaskRomId[]
        {
            MaskRomId.NY8A051,
            MaskRomId.NY8A053
        };
        
        //(V42)
        internal static readonly MaskRomId[] NOT_SCHMITT_TRIGGER_BODY = new MaskRomId[]
        {
            MaskRomId.NY8A050D,
            MaskRomId.NY8A050E,
            MaskRomId.NY8A050H,
            MaskRomId.NY8A051,
            MaskRomId.NY8A051B,
            MaskRomId.NY8A051C,
            MaskRomId.NY8A051D,
            MaskRomId.NY8A054D,
            MaskRomId.NY8A053,
            MaskRomId.NY8A053B,
            MaskRomId.NY8A053C,
            MaskRomId.NY8A056H
        };
        /// <summary>
        /// This field refers to the same array instance, not a copy. readonly fixes only the
        /// reference, so changing an element through either field shows in both.
        /// </summary>
        internal static readonly MaskRomId[] NOT_V42_BODY = NOT_SCHMITT_TRIGGER_BODY;

        private static readonly OptionListCollection OPTION = new OptionListCollection();
        private static readonly OptionTextCollection OPTION_TEXT = new OptionTextCollection();
        /// <summary>
        /// Extends any T, so it is offered on every value wherever this namespace is in scope. The
        /// text comes from the shared OPTION_TEXT collection.
        /// </summary>
        internal static string GetOptionText<T>(this T value)
        {
            return OPTION_TEXT.GetText<T>(value);
        }


        /// <summary>
        /// Returns null, not an empty array, when the collection has no entry for the type, so
        /// callers must check for null before they index or iterate.
        /// </summary>
        internal static T[] GetList<T>(this ItemType type)
        {
            if (!OPTION.ContainsKey(type))
            {
                return null;
            }

            return OPTION.GetItems<T>(type);
        }
    }
}
