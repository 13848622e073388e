/*
 * Offers extension methods over static option tables: option texts, per-family and global item
 * lists, chip-family option generation, and the mapping between bit-rate enum members and integer
 * values. Every table is created once with the class and shared by all callers.
 */
using System;
using Quaneno.Audio.Gui.Collection;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Rules;
using Quaneno.Core;
using Resources = Quaneno.Audio.Gui.Properties.Resources;

namespace Quaneno.Audio.Gui.Factory
{
    internal static class OptionFactory
    {
        private static readonly OptionTree GLOBAL_OPTION = new OptionTree();
        private static readonly CollectionText GLOBAL_OPTION_TEXT = new CollectionText();
        private static readonly OptionTextCollection OPTION_TEXT = new OptionTextCollection();
        private static readonly OptionListTree OPTION = new OptionListTree();
        private static readonly ChipFamilyConstantCollection CHIP_FAMILY_CONSTANT_COLLECTION = new ChipFamilyConstantCollection();
        private static SubbandBitRateCollection COLLENCTION_SUBBAND_BITRATE = new SubbandBitRateCollection();

        public static String GetOptionText<T>(this ChipFamily family, T value)
            => OPTION_TEXT.GetText(family, value);
        public static String GetOptionText<T>(this T value)
            => GLOBAL_OPTION_TEXT.GetText(value);

        /// <summary>
        /// An unknown family or type yields an empty array, while the global overload below returns
        /// null, so callers of the two must handle different empty results.
        /// </summary>
        public static T[] GetList<T>(this ChipFamily family, ItemType type)
            => OPTION.ContainsKey(family) && OPTION[family].ContainsKey(type)
                ? OPTION[family].GetItems<T>(type)
                : new T[] { };

        public static T[] GetList<T>(this ItemType type)
            => !GLOBAL_OPTION.ContainsKey(type)
                ? (T[])null
                : GLOBAL_OPTION.GetItems<T>(type);

        internal static IOption GetOptions(this ChipFamily family, Section section, RulesTable ruleTable)
        {
            // Families without a constant entry get null, so the result has to be checked before
            // use.
            if (CHIP_FAMILY_CONSTANT_COLLECTION.ContainsKey(family))
                return CHIP_FAMILY_CONSTANT_COLLECTION[family].GenerateOptions(section, ruleTable);
            // If nothing, return a null value
            return null;
        }

        internal static Int32 GetBitRateValue(this BitRateTypes bitRate)
        {
                // An unknown bit rate maps to 0.
                return COLLENCTION_SUBBAND_BITRATE.ContainsKey(bitRate) ? COLLENCTION_SUBBAND_BITRATE[bitRate] : 0;
        }
        internal static BitRateTypes GetBitRate(this Int32 bitRate)
        {
            // This is a linear reverse lookup that returns the first key whose value equals the
            // number; with no match, K7200 is returned, so an unknown 12345 reads back as K7200.
            foreach (var objLoopVariable in COLLENCTION_SUBBAND_BITRATE)
            {
                var kvp = objLoopVariable;
                if (kvp.Value == bitRate)
                    return kvp.Key;
            }

            return BitRateTypes.K7200;
        }

    }
}
