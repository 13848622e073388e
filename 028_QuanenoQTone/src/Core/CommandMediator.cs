/*
 * WPF value and multi-value converters that turn bound project data into display text, lengths,
 * brushes, visibility and selector lists. They cover durations, sample rates, mute sizes and
 * maxima in decimal or hex, step indexes, sentence numbering, section lists and step-count totals.
 * Each class derives from IValueConverters or IMultiValueConverters and passes a fallback to its
 * base constructor. In Convert, each first calls VerifyValue or VerifyValues, then checks exact
 * runtime types and usually the target type, returning DefaultValue on a mismatch; several also
 * catch exceptions to do the same. No state is shared between calls, and dictionaries or inner
 * converters are built fresh on each conversion.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

using Microsoft.Win32;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Gui;
using Quaneno.Gui.Wpf;
using Quaneno.QTone.Command;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;
using Quaneno.Tools;
using Quaneno.Util;
using WinFormBox = System.Windows.Forms.MessageBox;

using System.Xaml;
using System.Windows.Media.Animation;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Ellipse元件顯示時間Converter
    /// </summary>
    internal class DoubleToSectionTimeConverter : IValueConverters
    {
        public DoubleToSectionTimeConverter()
            : base(string.Empty)
        {
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value))
                return DefaultValue;

            // Only long and double pass this exact-type check; an int binding falls back, as does
            // any other numeric type.
            if (value.GetType() != typeof(long) &&
                value.GetType() != typeof(double))
                return DefaultValue;

            if (targetType != typeof(string))
                return DefaultValue;

            // From 1000 upward the value is divided by 1000 and shown with an "s" suffix,
            // otherwise it is kept and shown with "ms". Both are rounded to two places with
            // midpoints away from zero, formatted N2 in the current culture, with a trailing
            // space. For example, 1500.0 gives "1.50s " and 250.0 gives "250.00ms ".
            if (value is double)
                return (double)value >= 1000
                           ? string.Format("{0:N2}s ", Math.Round((double)value / (double)1000, 2, MidpointRounding.AwayFromZero))
                           : string.Format("{0:N2}ms ", Math.Round((double)value, 2, MidpointRounding.AwayFromZero));

            // The long path works the same way; multiplying by 1.0 makes the value a double for
            // Math.Round. For example, 2500 gives "2.50s " and 999 gives "999.00ms ".
            return (long)value >= 1000
                       ? string.Format("{0:N2}s ", Math.Round((long)value / (double)1000, 2, MidpointRounding.AwayFromZero))
                       : string.Format("{0:N2}ms ", Math.Round((long)value * 1.0, 2, MidpointRounding.AwayFromZero));
        }
    }

    /// <summary>
    /// 檔案基底Mute值Section Converter
    /// </summary>
    internal class IntegerToSectionBaseMuteConverter : IMultiValueConverters
    {
        public IntegerToSectionBaseMuteConverter()
            : base(2, string.Empty)
        {
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values))
                return DefaultValue;

            if (!values[1].GetType().IsEnum ||
                values[0].GetType() != typeof(int))
                return DefaultValue;

            if (targetType != typeof(string))
                return DefaultValue;

            int baseMute = (int)values[0];
            RadixType radixType = (RadixType)values[1];


            return string.Empty;
        }
    }

    /// <summary>
    /// 檔案最大Mute值Section Converter
    /// </summary>
    internal class IntegerToSectionMaxMuteConverter : IMultiValueConverters
    {
        public IntegerToSectionMaxMuteConverter()
            : base(4, string.Empty)
        {
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values))
                return DefaultValue;

            // values[0] must be exactly int, values[1] an enum (read as RadixType) and values[2]
            // the XmlDataProvider holding the title text; any mismatch falls back.
            if (values[0].GetType() != typeof(int) ||
                !values[1].GetType().IsEnum ||
                values[2].GetType() != typeof(XmlDataProvider))
                return DefaultValue;

            int maxMute = (int)values[0];
            RadixType radixType = (RadixType)values[1];
            XmlDataProvider xmlDataPrivate = (XmlDataProvider)values[2];

            try
            {
                // The title is read from the provider with the XPath //MaxValueTitle and the
                // number is appended: decimal with group separators, or uppercase hex with an H
                // suffix. For example, 1024 gives the title plus "1,024" or "400H". The title
                // becomes part of the format string, so braces in it make string.Format throw;
                // that exception, like any from the lookup, is caught below.
                return string.Format(radixType == RadixType.Dec ? GuiFactory.GetXmlDataProviderString(xmlDataPrivate, "//MaxValueTitle") + "{0:#,0}" : GuiFactory.GetXmlDataProviderString(xmlDataPrivate, "//MaxValueTitle") + "{0:X}H", maxMute);
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// Midi Tempo Section Converter
    /// </summary>
    internal class IntegerToSectionMidiTempoConverter : IValueConverters
    {
        public IntegerToSectionMidiTempoConverter()
            : base(string.Empty)
        {
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value))
                return DefaultValue;

            if (value.GetType() != typeof(int))
                return DefaultValue;

            if (targetType != typeof(string))
                return DefaultValue;

            // Nonzero tempos come back as the boxed int itself, not as a string; zero is shown
            // blank.
            return (int)value != 0 ? value : string.Empty;
        }
    }

    /// <summary>
    /// Mute Size Section Converter
    /// </summary>
    internal class IntegerToSectionMuteSizeConverter : IMultiValueConverters
    {
        /// <summary>
        /// Copied into the IntegerToSizeConverter created on each Convert call, so a change takes
        /// effect on the next conversion.
        /// </summary>
        public string Unit { get; set; }

        public IntegerToSectionMuteSizeConverter()
            : base(3, string.Empty)
        {
            Unit = string.Empty;
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values))
                return DefaultValue;

            // values[2] must be an enum, read as RadixType, and values[1] an int. values[0] is not
            // type-checked here and is handed on as is.
            if (!values[2].GetType().IsEnum ||
                values[1].GetType() != typeof(int))
                return DefaultValue;

            if (targetType != typeof(string))
                return DefaultValue;

            RadixType radixType = (RadixType)values[2];
            int muteLength = (int)values[1];

            var result = string.Empty;

            var converter = new IntegerToSizeConverter { Unit = Unit };

            // Formatting of values[0] with the radix is delegated to a new IntegerToSizeConverter.
            // Its result is appended to an empty string, so a null result becomes "" and any other
            // object becomes its ToString text.
            result += converter.Convert(new object[] { values[0], radixType }, targetType, parameter, culture);

            return result;
        }
    }

    /// <summary>
    /// Sample Rate Section Converter
    /// </summary>
    internal class IntegerToSectionSampleRateConverter : IValueConverters
    {
        public IntegerToSectionSampleRateConverter()
            : base(string.Empty)
        {
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value))
                return DefaultValue;

            // Zero is shown blank. From 1000 upward the value is shown in thousands with a K, so
            // 44100 gives "44.10K". Below that it gets two decimals, so 800 gives "800.00". N2
            // follows the current culture.
            return (int)value != 0
                       ? (int)value >= 1000
                       ? string.Format("{0:N2}K", Math.Round((int)value / (double)1000, 2, MidpointRounding.AwayFromZero))
                       : string.Format("{0:N2}", Math.Round((int)value / (double)1, 2, MidpointRounding.AwayFromZero))
                           : string.Empty;
        }
    }

    /// <summary>
    /// MaxMute與最大的長度轉換
    /// </summary>
    internal class MaxMuteLengthToMaxLengthConverter : IMultiValueConverters
    {
        public MaxMuteLengthToMaxLengthConverter()
            : base(2, int.MaxValue)
        {
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the character count of the maximum as it would be displayed, in decimal with
            // separators or hex plus H. For example, 65535 is "65,535", 6 characters with comma
            // grouping, or "FFFFH", 5 characters.
            if (!VerifyValues(values) ||
                values[0].GetType() != typeof(int) ||
                !values[1].GetType().IsEnum)
                return DefaultValue;

            if (!values[1].GetType().IsEnum)
                return DefaultValue;

            int maxMute = (int)values[0];

            return string.Format((RadixType)values[1] == RadixType.Dec
                                     ? "{0:#,0}"
                                     : "{0:X}H", maxMute).Length;
        }
    }

    /// <summary>
    /// Mute值轉換Visibility Converter
    /// </summary>
    internal class MuteToVisibilityConverter : IValueConverters
    {
        /// <summary>
        /// 是否反轉
        /// </summary>
        public Boolean IsReversed { get; set; }

        public MuteToVisibilityConverter()
            : base(Visibility.Collapsed)
        {
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value))
                return DefaultValue;

            if (value.GetType() != typeof(int))
                return DefaultValue;

            // The target must be Visibility, because the result comes from WPF's
            // BooleanToVisibilityConverter.
            if (targetType != typeof(Visibility))
                return DefaultValue;

            var v = new BooleanToVisibilityConverter();

            // A mute of 0 gives Visible and any other value Collapsed. IsReversed swaps these, so
            // 3 with IsReversed gives Visible.
            var visible = (int)value == 0;
            if (IsReversed)
                visible = !visible;

            return v.Convert(visible, targetType, parameter, culture);
        }
    }

    /// <summary>
    /// 進制類型轉驗證規則Converter
    /// </summary>
    internal class RadixTypeToValidationRulConverter : IValueConverters
    {
        public RadixTypeToValidationRulConverter()
            : base(@"\d,")
        {
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) ||
                    value.GetType() != typeof(RadixType))
                    return DefaultValue;

                // Hex yields the character set of digits, a–f, A–F and h/H, which admits input
                // such as 1FFH; any other RadixType returns DefaultValue.
                return RadixType.Hex.Equals(value) ? @"\da-fA-FhH" : DefaultValue;
            }
            catch (Exception)
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// NY2對像轉前景顏色
    /// </summary>
    internal class SectionToForegroundConverter : IValueConverters
    {
        public SectionToForegroundConverter() : base(Settings.ElementFontBrush)
        {
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value))
                return DefaultValue;

            try
            {
                // A true value gives a red brush. Otherwise a non-null converter parameter is
                // returned, else DefaultValue. A non-bool value makes the cast throw, and the
                // catch turns that into DefaultValue.
                return value != null && (bool)value
                        ? Brushes.Red
                        : parameter != null && parameter.GetType() != typeof(Brushes)
                              ? parameter
                              : DefaultValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// 總音源數與傳入的int類型合計
    /// </summary>
    internal class TotalSectionCountToIntegerConverter : IMultiValueConverters
    {
        public TotalSectionCountToIntegerConverter()
            : base(2, "0")
        {
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values))
                return DefaultValue;

            if (values[1].GetType() != typeof(int) ||
                values[0].GetType() != typeof(int))
                return DefaultValue;

            var i = (int)values[0];
            var j = (int)values[1];

            // Both operands must be exactly int; for example, 3 and 4 give the string "7". In the
            // default unchecked context, int.MaxValue + 1 wraps to a negative number rather than
            // throwing.
            return (i + j).ToString();
        }
    }

    internal class BooleanToTargetConverter : IMultiValueConverters
    {
        public BooleanToTargetConverter()
            : base(3, false)
        {
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values))
                return DefaultValue;

            try
            {
                if (values[0].GetType() != typeof(bool) ||
                    values[1].GetType() != typeof(bool) ||
                    values[2].GetType() != typeof(bool) ||
                    targetType != typeof(bool))
                    return DefaultValue;

                var selector = (bool)values[0];
                var tf = (bool)values[1];
                var ff = (bool)values[2];

                // The first flag chooses between the other two: true returns values[2] and false
                // returns values[1]. For example, (true, false, true) gives true. All three inputs
                // and the target must be bool.
                return selector ? ff : tf;
            }
            catch (Exception)
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// Step Index Converter
    /// </summary>
    internal class IntegerToStepIndexConverter : IValueConverters
    {
        public IntegerToStepIndexConverter()
            : base("000")
        {
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value))
                return DefaultValue;

            if (value.GetType() != typeof(int))
                return DefaultValue;

            if (targetType != typeof(string))
                return DefaultValue;

            // Pads to at least three digits: 7 gives "007". Wider numbers are not cut, so 1234
            // stays "1234", and -5 gives "-005".
            return $"{(int)value:000}";
        }
    }

    internal class OutputSignalsToOutputSignalConverter : IMultiValueConverters
    {
        public OutputSignalsToOutputSignalConverter()
            : base(2, null)
        {
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values))
                return DefaultValue;

            try
            {
                // values[0] may be any IDictionary and values[1] is the key; the target type must
                // be exactly object. If the entry found is not a
                // ListRuleOption<StepOutputSignalType>, the cast throws, and that, like any
                // exception from Contains, is caught into DefaultValue.
                var outputSignalss = values[0] as System.Collections.IDictionary;
                if (outputSignalss == null ||
                    targetType != typeof(object) ||
                    !outputSignalss.Contains(values[1]))
                    return DefaultValue;

                return (ListRuleOption<StepOutputSignalType>)outputSignalss[values[1]];
            }
            catch (Exception)
            {
                return DefaultValue;
            }
        }
    }

    internal class PinsToPinConverter : IMultiValueConverters
    {
        public PinsToPinConverter()
            : base(2, null)
        {
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values))
                return DefaultValue;

            try
            {
                // Same lookup as OutputSignalsToOutputSignalConverter, except the entry found is
                // cast to IPin.
                var outputSignalss = values[0] as System.Collections.IDictionary;
                if (outputSignalss == null ||
                    targetType != typeof(object) ||
                    !outputSignalss.Contains(values[1]))
                    return DefaultValue;

                return (IPin)outputSignalss[values[1]];
            }
            catch (Exception)
            {
                return DefaultValue;
            }
        }
    }

    internal class POPSentenceToStringConverter : IValueConverters
    {
        public POPSentenceToStringConverter()
            : base("POP Sentence")
        {
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value))
                return DefaultValue;

            try
            {
                if (!value.GetType().IsEnum)
                    return DefaultValue;

                // The check admits any enum, but the value is then unboxed as SwitchType. Off
                // returns DefaultValue and every other value returns "Loop Sentence". An enum with
                // a different underlying type makes the unboxing throw, which is caught below.
                return (SwitchType)value == SwitchType.Off
                           ? DefaultValue
                           : "Loop Sentence";
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// Section清單Converter
    /// </summary>
    internal class SectionsEditToListConverter : IMultiValueConverters
    {
        public SectionsEditToListConverter()
            : base(3, new ObservableDictionary<string, NY2Section>())
        {
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values))
                return DefaultValue;

            // Each input must be exactly ObservableCollection<NY2Section>; a derived collection
            // type fails this comparison.
            if (values[0].GetType() != typeof(ObservableCollection<NY2Section>) ||
                values[1].GetType() != typeof(ObservableCollection<NY2Section>) ||
                values[2].GetType() != typeof(ObservableCollection<NY2Section>))
                return DefaultValue;

            if (targetType != typeof(System.Collections.IEnumerable))
                return DefaultValue;

            var observableDictionary = new ObservableDictionary<string, NY2Section>();
            // From the first collection, only MIDI sections with a non-empty path that are not
            // encoding are taken.
            var iOptionNY2Sections =
                (values[0] as ObservableCollection<NY2Section>).OfType<NY2MidiSection>().Where(
                    section => !string.IsNullOrEmpty(section.Path.Value) && !section.IsEncodeing);

            // Voice sections qualify with a path or a nonzero mute, and again only when not
            // encoding.
            var iOptionNY2VoiceSections =
                       (values[1] as ObservableCollection<NY2Section>).OfType<NY2VoiceSection>().Where(
                           section => (!string.IsNullOrEmpty(section.Path.Value)
                                   || section.Mute.Value != 0) && !section.IsEncodeing);

            // Mute sections qualify by a nonzero mute alone.
            var iOptionNY2MuteSections =
                       (values[2] as ObservableCollection<NY2Section>).OfType<NY2MuteSection>().Where(
                           section => section.Mute.Value != 0);

            // The queries are lazy and run during these loops. Entries are added under each
            // section's Label in MIDI, voice, mute order.
            foreach (var section in iOptionNY2Sections)
                observableDictionary.Add(section.Label, section);

            foreach (var section in iOptionNY2VoiceSections)
                observableDictionary.Add(section.Label, section);

            foreach (var section in iOptionNY2MuteSections)
                observableDictionary.Add(section.Label, section);

            return observableDictionary;
        }
    }

    internal class SentenceOrderIncConverter : IValueConverters
    {
        public SentenceOrderIncConverter()
            : base(0)
        {
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value))
                return DefaultValue;

            if (value.GetType() != typeof(int))
                return DefaultValue;

            try
            {
                // Adds one for display, so a stored 0 shows as 1; ConvertBack below subtracts it
                // again.
                return (int)value + 1;
            }
            catch
            {
                return DefaultValue;
            }
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A non-int value such as a string maps back to 0 rather than being parsed. So
                // does null, whose GetType call throws and is caught.
                if (value.GetType() != typeof(int))
                    return 0;

                return (int)value - 1;
            }
            catch
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Sentence清單Converter
    /// </summary>
    internal class SentencesEditToListConverter : IMultiValueConverters
    {
        public SentencesEditToListConverter()
            : base(2, new ObservableDictionary<string, int>())
        {
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values))
                return DefaultValue;

            // Exact types are required: the step first, then its step table.
            if (values[0].GetType() != typeof(NY2Step) ||
                values[1].GetType() != typeof(NY2StepTable))
                return DefaultValue;

            if (targetType != typeof(System.Collections.IEnumerable))
                return DefaultValue;

            var observableDictionary = new ObservableDictionary<string, int>();

            try
            {
                var ny2Step = (NY2Step)values[0];
                var stepTable = (NY2StepTable)values[1];

                // A previous-sentence entry is offered when SentenceNO is at least 1. For an end
                // step, it is offered only when the step sits in the last sentence, that is,
                // SentenceNO == SentenceCount - 1.
                bool before = ny2Step.SentenceNO - 1 >= 0 &&
                    (!ny2Step.IsEndStep || ny2Step.SentenceNO == stepTable.SentenceCount - 1);
                // A next-sentence entry needs SentenceNO + 1 below MaxSentenceCount and a step
                // that is not at index 0 of its sentence.
                bool after = ny2Step.SentenceNO + 1 < stepTable.MaxSentenceCount &&
                    ny2Step.SentenceIndex != 0;

                // Keys and values match: SentenceNO, SentenceNO + 1 and SentenceNO + 2 for the
                // previous, current and next entries. For example, SentenceNO 2, not an end step,
                // SentenceIndex 3 and MaxSentenceCount 10 give "2", "3" and "4". SentenceNO 0
                // gives only "1", plus "2" when the next-entry test passes.
                if (before)
                    observableDictionary.Add($"{ny2Step.SentenceNO}", ny2Step.SentenceNO);

                observableDictionary.Add($"{ny2Step.SentenceNO + 1}", ny2Step.SentenceNO + 1);

                if (after)
                    observableDictionary.Add($"{ny2Step.SentenceNO + 2}", ny2Step.SentenceNO + 2);

                return observableDictionary;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    internal class StepCountToStringConverter : IMultiValueConverters
    {
        public StepCountToStringConverter() : base(8, "0")
        {
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values))
                return DefaultValue;

            try
            {
                // The values come in halves: values[0..3] are step counts and values[4..7] the
                // matching on-flags. The loop bound is values.Length / 2 but the arrays hold four,
                // so more than eight values index past them; the exception is caught into
                // DefaultValue.
                var selectOn = new bool[4];
                var totalOfStepCount = new int[4];

                int i;
                for (i = 0; i < values.Length / 2; i++)
                {
                    if (values[i].GetType() != typeof(int) ||
                        values[i + 4].GetType() != typeof(bool))
                        return DefaultValue;

                    totalOfStepCount[i] = (int)values[i];
                    selectOn[i] = (bool)values[i + 4];
                }

                // Sums only the counts whose flag is on. For example, counts 3, 5, 2, 7 with flags
                // on, off, on, off give "5".
                int result = 0;
                for (i = 0; i < values.Length / 2; i++)
                {
                    if (!selectOn[i])
                        continue;

                    result += totalOfStepCount[i];
                }

                return string.Format("{0}", result);
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
