/*
 * Extension lookups over static chip option tables. OPTION maps each chip series to item lists,
 * and the getters return values or positions from them, falling back to 0 or null when the series
 * or item is absent. The same class builds option and pin objects per chip family, reads the QIO
 * and output-signal tables, and filters a project's NY4 pins to those shown for its chip.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Factory
{
    internal static class OptionFactory
    {
        public static readonly OptionListTree OPTION = new OptionListTree();

        private static readonly OptionTextCollection OPTION_TEXT = new OptionTextCollection();

        private static readonly QIOSignalTable QIO = new QIOSignalTable();

        private static readonly OutputSignalTable OUTPUT_SIGNAL = new OutputSignalTable();

        /// <summary>
        /// Returns null for a series in neither the NY3 nor the NY4 family.
        /// </summary>
        public static BaseOption<ItemType> GetOption(this ChipSeries series, RulesTable rule, bool ruleEnable = true)
        {
            if (series.GetChipType() == ChipType.NY3Series)
            {
                return new NY3Option(series, rule, ruleEnable);
            }
            if (series.GetChipType() == ChipType.NY4Series)
            {
                return new NY4Option(series, rule, ruleEnable);
            }
            return null;
        }

        /// <summary>
        /// The pin list comes from the series' Pins item. NY4 series get NY4Pin and every other
        /// series NY3Pin. Null when the series has no pin list.
        /// </summary>
        public static PinsCollection GetPins(this ChipSeries series, RulesTable rules, bool ruleEnable = true)
        {
            PinType[] pinTypes = series.GetList<PinType>(ItemType.Pins);
            if (pinTypes != null)
            {
                PinsCollection pins = new PinsCollection(series, rules, ruleEnable);
                foreach (PinType type in pinTypes)
                {
                    if (series.GetChipType() == ChipType.NY4Series)
                    {
                        pins[type] = new NY4Pin(series, type, rules, ruleEnable);
                    }
                    else
                    {
                        pins[type] = new NY3Pin(series, type, rules, ruleEnable);
                    }
                }
                return pins;
            }
            return null;
        }

        /// <summary>
        /// MAXSentenceCount runs parallel to the Sentence list: the table type's position there
        /// indexes the counts. For example, Sentence [A, B] with counts [8, 16] gives 16 for B. An
        /// unlisted type or a short count array gives 0.
        /// </summary>
        public static int GetMaxSentenceCount(this ChipSeries series, StepTableType stepTableType)
        {
            if (OPTION.ContainsKey(series) && OPTION[series].ContainsKey(ItemType.MAXSentenceCount) && OPTION[series].ContainsKey(ItemType.Sentence))
            {
                List<StepTableType> list = new List<StepTableType>(OPTION[series].GetItems<StepTableType>(ItemType.Sentence));
                int[] items = OPTION[series].GetItems<int>(ItemType.MAXSentenceCount);
                int index = list.IndexOf(stepTableType);
                if (index > -1 && index < items.Length)
                {
                    return items[index];
                }
            }
            return 0;
        }

        public static int GetMaxStepCount(this ChipSeries series, StepTableType stepTableType)
        {
            if (OPTION.ContainsKey(series) && OPTION[series].ContainsKey(ItemType.MAXStepCount) && OPTION[series].ContainsKey(ItemType.Sentence))
            {
                List<StepTableType> list = new List<StepTableType>(OPTION[series].GetItems<StepTableType>(ItemType.Sentence));
                int[] items = OPTION[series].GetItems<int>(ItemType.MAXStepCount);
                int index = list.IndexOf(stepTableType);
                if (index > -1 && index < items.Length)
                {
                    return items[index];
                }
                // Unlike the sentence count, an unlisted table type falls back to the first count
                // instead of 0.
                return items[0];
            }
            return 0;
        }

        public static int GetMaxSectionCount(this ChipSeries series, ItemType item)
        {
            // MuteSection reads the mute limit and every other item the section limit; only the
            // first entry is used.
            var value = item == ItemType.MuteSection ? ItemType.MAXMuteSectionCount : ItemType.MAXSectionCount;
            if (OPTION.ContainsKey(series) &&
               OPTION[series].ContainsKey(value))
            {
                return OPTION[series].GetItems<int>(value)[0];
            }
            return 0;
        }

        /// <summary>
        /// Gives the speed's position in the series' list. An unlisted speed also gives 0, the same
        /// as the first entry.
        /// </summary>
        public static int GetPlaySpeedIndex(this ChipSeries series, PlaySpeed speed)
        {
            if (OPTION.ContainsKey(series) && OPTION[series].ContainsKey(ItemType.PlaySpeed))
            {
                PlaySpeed[] items = OPTION[series].GetItems<PlaySpeed>(ItemType.PlaySpeed);
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i] == speed)
                    {
                        return i;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Same scheme as GetPlaySpeedIndex: an unlisted factor or series gives 0.
        /// </summary>
        public static int GetFactorIndex(this ChipSeries series, Quaneno.Core.VoiceEncodingFactor factor)
        {
            if (OPTION.ContainsKey(series) && OPTION[series].ContainsKey(ItemType.Factor))
            {
                Quaneno.Core.VoiceEncodingFactor[] items = OPTION[series].GetItems<Quaneno.Core.VoiceEncodingFactor>(ItemType.Factor);
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i] == factor)
                    {
                        return i;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Item1 tells whether the pin has a QIO mapping for the series; when false, Item2 is None.
        /// </summary>
        public static Tuple<bool, StepOutputSignalType> GetQIOSignal(this ChipSeries series, PinType pin)
        {
            if (!QIO.ContainPin(series, pin))
            {
                return Tuple.Create(false, StepOutputSignalType.None);
            }
            return Tuple.Create(true, QIO.GetQIO(series, pin));
        }

        /// <summary>
        /// Same as GetQIOSignal but against the table's second mapping.
        /// </summary>
        public static Tuple<bool, StepOutputSignalType> GetQIOSignal_2nd(this ChipSeries series, PinType pin)
        {
            if (!QIO.ContainPin_2nd(series, pin))
            {
                return Tuple.Create(false, StepOutputSignalType.None);
            }
            return Tuple.Create(true, QIO.GetQIO_2nd(series, pin));
        }

        public static string GetOptionText<T>(this ChipSeries series, T value)
        {
            return OPTION_TEXT.GetText(series, value);
        }

        /// <summary>
        /// Null, not an empty array, when the series or item is missing; GetPins(series, ...)
        /// relies on that.
        /// </summary>
        public static T[] GetList<T>(this ChipSeries series, ItemType type)
        {
            if (OPTION.ContainsKey(series) && OPTION[series].ContainsKey(type))
            {
                return OPTION[series].GetItems<T>(type);
            }
            return null;
        }

        public static bool GetOutputSignal(this ChipSeries series, out StepOutputSignalType[] qio)
        {
            if (OUTPUT_SIGNAL.ContainSeries(series))
            {
                qio = OUTPUT_SIGNAL.GetOutputSignal(series);
                return true;
            }
            // On false, qio is a one-element array holding the enum's default value, not an empty
            // array.
            qio = new StepOutputSignalType[1];
            return false;
        }

        public static Dictionary<PinType, NY4Pin> GetPins(QSpeechProject project)
        {
            // Materialised once so the filter below does not rerun DisplayPins for every pin.
            IEnumerable<PinType> displayPins = ChipFactory.DisplayPins(project, project.Chip.Value.GetDescription()).ToList();
            return GetPins<NY4Pin>(project.Pins).Where((KeyValuePair<PinType, NY4Pin> item) => displayPins.Contains(item.Key)).ToDictionary((KeyValuePair<PinType, NY4Pin> item) => item.Key, (KeyValuePair<PinType, NY4Pin> item) => item.Value);
        }
        /// <summary>
        /// Pins not of type T are dropped. ToDictionary throws if two kept pins share a PinType.
        /// </summary>
        internal static Dictionary<PinType, T> GetPins<T>(this PinsCollection pins) where T : class, IPin
        {
            return pins.Select(item => item.Value as T).Where(item => item != null).ToDictionary(item => item.PinType, item => item);
        }

        /// <summary>
        /// Leaves value null and returns false when no pin of type T has that PinType.
        /// </summary>
        internal static bool TryGetPin<T>(this PinsCollection pins, PinType pinType, out T value) where T : class, IPin
        {
            value = default;
            if (!pins.GetPins<T>().ContainsKey(pinType))
            {
                return false;
            }
            value = pins.GetPins<T>()[pinType];
            return true;
        }
    }
}
