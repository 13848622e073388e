/*
 * WPF value converters turn section, step and XML text data into the strings, lists, widths and
 * visibilities that the step table and its tool tips show, and some of them turn edited text back
 * into section values. The multi-value converters take a fixed number of bound values and return
 * their DefaultValue on any type mismatch or exception. The parameter converters keep the section
 * and view model from their last Convert so that ConvertBack can write a clamped value and record
 * an undo step through PushNormalAction. OnDragControl places an insert line and keeps an insert
 * index while files are dragged over a data grid. The ruler classes hold the scale limits and
 * offsets for the rulers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Xml;

using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Rules;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// 利用 Tempelate 創造 Dependency Item 無法 Binding 問題之轉換器
    /// </summary>
    internal class SecurityValueConverter : IValueConverter
    {
        /// <summary>
        /// Holds the last value passed through Convert, so ConvertBack can hand it back when the
        /// target sends null.
        /// </summary>
        protected object TempObject { get; private set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value passes through unchanged; remembering it is the only effect.
            TempObject = value;
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only enum targets get the fallback, and any other target type gets the value back as
            // is, null included. Example: after Convert saw enum value A, a null sent back to an
            // enum property yields A again.
            if (!targetType.IsEnum) return value;
            if (value == null) return TempObject;
            return value;
        }
    }

    /// <summary>
    /// Converter for erase alignment tool tip
    /// </summary>
    internal class EraseToAlignmentToolTipStringConverter : IMultiValueConverters
    {
        /// <summary>
        /// Expects five bound values: a format string, the kilo unit, the multiple unit, the unit
        /// and an int alignment, with an empty string as the fallback.
        /// </summary>
        public EraseToAlignmentToolTipStringConverter()
            : base(5, string.Empty)
        { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values)) return DefaultValue;
                // Each value is checked by exact runtime type, so a boxed long in any slot returns
                // the default. A null would make GetType throw, and the catch also turns that into
                // the default.
                if (values[4].GetType() != typeof(int)) return DefaultValue;
                if (values[3].GetType() != typeof(string)) return DefaultValue;
                if (values[0].GetType() != typeof(string)) return DefaultValue;
                if (values[1].GetType() != typeof(string)) return DefaultValue;
                if (values[2].GetType() != typeof(string)) return DefaultValue;
                int alignment = (int)values[4];
                string unit = (string)values[3];
                string kiloUnit = (string)values[1];
                String multiUnit = (string)values[2];
                // values[0] is the format. {0} gets the unit, and {1} gets the alignment divided
                // by 1024 with integer division. {2} gets the kilo unit only when the alignment is
                // exactly 4096 and the multiple unit otherwise. Example: 8192 gives "8" with the
                // multiple unit, and 1536 gives "1".
                String result = String.Format((string)values[0],
                    unit, String.Format("{0}", alignment / 1024), alignment == 4096 ? kiloUnit : multiUnit);
                return result;
            }
            catch { return DefaultValue; }
        }
    }

    /// <summary>
    /// Converter for LED strip ROM size tool tip
    /// </summary>
    internal class SectionLEDStripRomSizeToToolTipStringConverter : IMultiValueConverters
    {
        /// <summary>
        /// The alignment text is reused and shown only when this visibility converter reports
        /// Visible for the alignment.
        /// </summary>
        protected EraseToAlignmentToolTipStringConverter ToolTipConverter { get; } = new EraseToAlignmentToolTipStringConverter();

        protected SectionAlignmentToToolTipVisibilityConverter VisibilityConverter { get; } = new SectionAlignmentToToolTipVisibilityConverter();

        /// <summary>
        /// Eight bound values: unit, kilo unit, multiple unit, percentage unit, int alignment, int
        /// size, long limit and an LED format string.
        /// </summary>
        public SectionLEDStripRomSizeToToolTipStringConverter()
            : base(8, string.Empty)
        { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values)) return DefaultValue;
                if (values[0].GetType() != typeof(string)) return DefaultValue;
                if (values[1].GetType() != typeof(string)) return DefaultValue;
                if (values[2].GetType() != typeof(string)) return DefaultValue;
                if (values[3].GetType() != typeof(string)) return DefaultValue;
                if (values[4].GetType() != typeof(int)) return DefaultValue;
                if (values[5].GetType() != typeof(int)) return DefaultValue;
                if (values[6].GetType() != typeof(long)) return DefaultValue;
                if (values[7].GetType() != typeof(string)) return DefaultValue;
                string unit = (string)values[0];
                string kiloUnit = (string)values[1];
                string multiUnit = (string)values[2];
                string percentageUnit = (string)values[3];
                int alignment = (int)values[4];
                int size = (int)values[5];
                long limit = (long)values[6];
                string ledUnit = (string)values[7];
                // The five values are handed on in this order. In the inner converter, unit
                // therefore acts as the format string, kiloUnit and multiUnit keep their roles,
                // and percentageUnit fills {0}.
                object toolTipText = VisibilityConverter.Convert(alignment, targetType, parameter, culture).Equals(Visibility.Visible) ?
                    ToolTipConverter.Convert(new object[] { unit, kiloUnit, multiUnit, percentageUnit, alignment },
                    targetType, parameter, culture) : String.Empty;
                List<object> tempList = new List<object>();
                // The usage line is added only when both size and limit are nonzero, which also
                // keeps the division away from zero. Example: size 512 and limit 2048 give
                // "25.00%", inserted into ledUnit at {0}.
                if (size != 0 && limit != 0)
                {
                    tempList.Add(string.Format(ledUnit, String.Format("{0:0.00}%", Math.Round((size * 100.0) / limit, 2))));
                }
                if (!toolTipText.Equals(String.Empty)) tempList.Add(toolTipText);
                // The usage line comes first and the alignment text second, one per line. With
                // neither, the result is an empty string.
                return String.Join("\n", tempList);
            }
            catch { return DefaultValue; }
        }
    }

    /// <summary>
    /// Builds a tool tip from an XML element's text and a maximum int, with an optional offset
    /// taken from the converter parameter.
    /// </summary>
    internal class MaxIntegerToOnlySupportToolTipStringConverter : IMultiValueConverters
    {
        public MaxIntegerToOnlySupportToolTipStringConverter()
            : base(2, string.Empty)
        { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values)) return DefaultValue;
                if (values[1].GetType() != typeof(int)) return DefaultValue;
                if (values[0].GetType() != typeof(XmlElement)) return DefaultValue;
                int maxValue = (int)values[1];
                string onlySupportText = ((XmlElement)values[0]).InnerText;
                int offset = 0;
                string offsetString;
                // The parameter must be a string that parses as an int, or the offset stays 0.
                // Example: parameter "1" and maximum 65535 fill {0} with "1" and {1} with "65,535"
                // in a culture that groups with commas.
                if (((offsetString = parameter as string) != null) && int.TryParse(offsetString, out int intValue))
                {
                    offset = intValue;
                }
                return string.Format(onlySupportText,
                    string.Format("{0}", offset), string.Format("{0:#,0}", maxValue));
            }
            catch { return DefaultValue; }
        }
    }

    /// <summary>
    /// Fills {0} of the XML element's inner text with the maximum mute, grouped by thousands as in
    /// 12,000.
    /// </summary>
    internal class MaxMuteToParameterToolTipStringConverter : IMultiValueConverters
    {
        public MaxMuteToParameterToolTipStringConverter()
            : base(2, string.Empty)
        { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values)) return DefaultValue;
                if (values[1].GetType() != typeof(int)) return DefaultValue;
                if (values[0].GetType() != typeof(XmlElement)) return DefaultValue;
                int iMaxMute = (int)values[1];
                return string.Format(((XmlElement)values[0]).InnerText, String.Format("{0:#,0}", iMaxMute));
            }
            catch { return DefaultValue; }
        }
    }

    /// <summary>
    /// Lets the mute length of a voice section be edited as text, bound to four values. Other
    /// sections only show their play time.
    /// </summary>
    internal class MuteToParameterStringConverter : MultiToParameterStringConverter
    {
        public MuteToParameterStringConverter()
            : base(4, string.Empty)
        { }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // values[3] must carry the view model that PushNormalAction needs later. values[1]
                // is only checked for voice sections.
                if (values == null || values.Length != Length) return DefaultValue;
                if (values[0] == DependencyProperty.UnsetValue ||
                    values[2] == DependencyProperty.UnsetValue ||
                    values[3] == DependencyProperty.UnsetValue) return DefaultValue;
                // Convert stores the section and view model on the instance, so ConvertBack acts
                // on whichever item this instance converted last.
                VoiceSection = values[0] as Voice_Section;
                ViewModel = values[3] as ViewModel;
                long value;
                if (VoiceSection != null)
                {
                    if (values[1] == DependencyProperty.UnsetValue) return DefaultValue;
                    // Mute sections show their mute length, and other voice sections show their
                    // play time.
                    value = (VoiceSection.SectionType == SectionTypes.Mute) ?
                        VoiceSection.Mute.Value : VoiceSection.PlayTime;
                }
                else
                {
                    ISection section = values[0] as ISection;
                    if (section == null) return DefaultValue;
                    // Non-voice sections show their play time and do not need values[1].
                    value = section.PlayTime;
                }
                return Print(value);
            }
            catch { return DefaultValue; }
        }

        public override object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            try
            {
                string stringValue = value as string;
                // Without text, the section is sent back with 4 and its play time.
                if (stringValue == null) return new object[] { VoiceSection, 4, VoiceSection.PlayTime };
                // Every non-digit is removed before parsing, so "1,200 ms" becomes "1200".
                stringValue = Regex.Replace(stringValue, @"[^0-9]", string.Empty);
                if (!StringUtils.TryParseInteger(stringValue, out int mute, 1024)) return new object[] { VoiceSection, 4, VoiceSection.PlayTime };
                // The value is clamped to 1..MaxMute. Example: with MaxMute 5000, "0" stores 1 and
                // "9000" stores 5000.
                if (mute <= 0) mute = 1;
                if (mute > VoiceSection.MaxMute.Value) mute = VoiceSection.MaxMute.Value;
                // The mute is written to the section before the binding gets the returned values.
                // PushNormalAction then records the change for undo.
                VoiceSection.Mute.Value = mute;
                PushNormalAction();
                return new object[] { VoiceSection, mute, VoiceSection.PlayTime, ViewModel };
            }
            catch { return new object[] { Section, 4, 0 }; }
        }
    }

    /// <summary>
    /// Follows the same edit flow as the mute converter, but for a mark section's number, bound to
    /// three values.
    /// </summary>
    internal class MarkNumberToParameterStringConverter : MultiToParameterStringConverter
    {
        public MarkNumberToParameterStringConverter()
            : base(3, string.Empty)
        { }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (values == null || values.Length != Length) return DefaultValue;
                if (values[0] == DependencyProperty.UnsetValue ||
                    values[2] == DependencyProperty.UnsetValue) return DefaultValue;
                this.MarkSection = values[0] as MarkSection;
                ViewModel = values[2] as ViewModel;
                // values[1] must be set too, though only its presence is checked.
                if (MarkSection == null || values[1] == DependencyProperty.UnsetValue) return DefaultValue;
                // Three digits with leading zeros, so 7 shows as "007".
                return string.Format("{0:000}", this.MarkSection.Number.Value);
            }
            catch { return DefaultValue; }
        }

        public override object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            try
            {
                string stringValue = value as string;
                if (stringValue == null) return new object[] { this.MarkSection, 1 };
                // Non-digits are stripped and the number is clamped to 1..MaxNumber. Example:
                // "#12" with MaxNumber 10 stores 10.
                stringValue = Regex.Replace(stringValue, @"[^0-9]", string.Empty);
                if (!StringUtils.TryParseInteger(stringValue, out int number, 1024)) return new object[] { this.MarkSection, 1 };
                if (number <= 0) number = 1;
                if (number > this.MarkSection.MaxNumber.Value) number = this.MarkSection.MaxNumber.Value;
                this.MarkSection.Number.Value = number;
                PushNormalAction();
                return new object[] { this.MarkSection, number, ViewModel };
            }
            catch { return new object[] { Section, 1 }; }
        }
    }

    /// <summary>
    /// Base of the parameter converters. It shows a section's duration or a mark number and records
    /// step table edits on the undo manager.
    /// </summary>
    internal class MultiToParameterStringConverter : IMultiValueConverters
    {
        #region MultiToParameterStringConverter Instance Properties.

        /// <summary>
        /// 播放成全域的 Section 資訊。
        /// </summary>
        protected internal ViewModel ViewModel { get; protected set; }

        /// <summary>
        /// 外部變數來源之聲音區塊資訊。
        /// </summary>
        protected internal Voice_Section VoiceSection { get; protected set; }

        /// <summary>
        /// 外部變數來源之標記區塊資訊。
        /// </summary>
        protected internal MarkSection MarkSection { get; protected set; }

        #endregion MultiToParameterStringConverter Instance Properties

        #region MultiToParameterStringConverter Static Properties.

        /// <summary>
        /// 目前之區塊資訊。
        /// </summary>
        internal ISection Section { get; private set; }

        #endregion Static Section Bufer.

        /// <summary>
        /// 是否三位數四捨五入。
        /// </summary>
        public bool IsPrune { get; set; }

        /// <summary>
        /// 預設建構子。
        /// An default constructor.
        /// </summary>
        public MultiToParameterStringConverter()
            : base(4, string.Empty)
        { }

        /// <summary>
        /// 可調整長度建構子。
        /// Constructor with variable length.
        /// </summary>
        /// <param name="length">轉換集合長度 Converters lenght.</param>
        /// <param name="defaultValue">預設值 Default value.</param>
        public MultiToParameterStringConverter(int length, object defaultValue)
            : base(length, defaultValue ?? string.Empty)
        { }

        /// <summary>
        /// values[0] decides the branch. A voice section shows its mute or play time, a mark
        /// section shows its three-digit number, and any other section shows its play time.
        /// Anything else gives the default.
        /// </summary>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (values == null || values.Length != Length) return DefaultValue;
                if (values[0] == DependencyProperty.UnsetValue ||
                    values[3] == DependencyProperty.UnsetValue) return DefaultValue;
                // All three fields are reassigned on every call, and Section is also set for voice
                // sections because they are ISection.
                VoiceSection = values[0] as Voice_Section;
                MarkSection = values[0] as MarkSection;
                Section = values[0] as ISection;
                long value;
                if (VoiceSection != null)
                {
                    if (values[1] == DependencyProperty.UnsetValue) return DefaultValue;
                    value = (VoiceSection.SectionType == SectionTypes.Mute) ?
                        VoiceSection.Mute.Value : VoiceSection.PlayTime;
                }
                else if (MarkSection != null)
                {
                    // The mark branch returns directly and needs values[2], while values[1] is not
                    // checked here.
                    return values[2] == DependencyProperty.UnsetValue ? DefaultValue :
                        string.Format("{0:000}", this.MarkSection.Number.Value);
                }
                else
                {
                    if (Section == null) return DefaultValue;
                    value = Section.PlayTime;
                }
                return Print(value);
            }
            catch { return DefaultValue; }
        }

        /// <summary>
        /// With IsPrune, values of 1000 ms or more are shown in seconds with two decimals, so 1500
        /// becomes "1.50    s". Otherwise the value is shown in grouped milliseconds, so 12345
        /// becomes "12,345 ms".
        /// </summary>
        protected string Print(long value)
        {
            return (IsPrune && value >= 1000) ? string.Format("{0:#,0.00}    s", value / 1000.0) :
                string.Format("{0:#,0} ms", value);
        }

        /// <summary>
        /// An undo step is recorded only while ParameterTextBox is set and the current steps differ
        /// from StepTableRecord. The box is then cleared, so a repeated call pushes nothing until
        /// it is set again.
        /// </summary>
        protected void PushNormalAction()
        {
            if (ViewModel.StepTableViewModel.ParameterTextBox != null)
            {
                // Takes a snapshot of every sentence's steps after the edit, to compare with the
                // record taken before it.
                List<UndoStep> tempSteps = ProjectFactory.BackupSteps(ViewModel.Project.Sentences.Items);
                if (!ProjectFactory.CompareSteps(tempSteps, ViewModel.StepTableViewModel.StepTableRecord))
                {
                    // The action receives both the earlier record and the new snapshot.
                    ViewModel.UndoManager.Push(new Normal_StepTable_Action(ViewModel,
                        ViewModel.StepTableViewModel.StepTableRecord, tempSteps));
                }
            }
            ViewModel.StepTableViewModel.ParameterTextBox = null;
        }
    }

    /// <summary>
    /// 步驟索引轉字串轉換器
    /// Step index To string converter
    /// </summary>
    internal class OrderIndexToStringConverter : IValueConverters
    {
        /// <summary>
        /// 索引增量
        /// </summary>
        public int Increment { get; set; } = 1;

        public OrderIndexToStringConverter()
            : base(string.Empty)
        { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Only a boxed int passes. With the default Increment of 1, index 0 shows as "1".
                if (!VerifyValue(value) || value == null || value.GetType() != typeof(int))
                    return DefaultValue;
                var index = (int)value;
                return string.Format("{0}", index + Increment);
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// Shows the parameter text box only for sections whose type equals the converter parameter,
    /// and IsReversed swaps the result.
    /// </summary>
    internal class SectionParameterToTextBoxVisibilityConverter : IValueConverters
    {
        public bool IsReversed { get; set; }

        public SectionParameterToTextBoxVisibilityConverter()
            : base(Visibility.Collapsed)
        {
        }

        public override object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            try
            {
                // Even a failed check goes through the private Convert, so IsReversed can turn the
                // default into Visible.
                if (!VerifyValue(value)) return Convert(DefaultValue);
                ISection section = value as ISection;
                // Equals compares with the parameter object as given, so the parameter must be a
                // SectionTypes value and not its name as a string.
                return Convert((section == null || !section.SectionType.Equals(parameter)) ?
                    (object)DefaultValue : Visibility.Visible);
            }
            catch { return Convert(DefaultValue); }
        }

        /// <summary>
        /// With IsReversed, Visible becomes Collapsed (the default) and anything else becomes
        /// Visible.
        /// </summary>
        private object Convert(object visibility)
        {
            if (!IsReversed) return visibility;
            if (!visibility.Equals(Visibility.Visible)) return Visibility.Visible;
            return DefaultValue;
        }
    }

    /// <summary>
    /// 步驟索引轉字串轉換器
    /// Step index To string converter
    /// </summary>
    internal class StepIndexToStringConverter : IValueConverters
    {
        public StepIndexToStringConverter()
            : base(string.Empty)
        { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value == null)
                    return DefaultValue;
                var index = (int)value;
                // Pads to three digits, so 5 becomes "005". A non-int value fails the cast, and
                // the catch returns the default.
                return string.Format("{0:000}", index);
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// Step Table 至 ISection 列表轉換器
    /// Step Table to Section collection Converter
    /// </summary>
    internal class StepTableToSectionListConverter : IMultiValueConverters
    {
        /// <summary>
        /// The fallback is one collection created here and returned for every failed conversion.
        /// </summary>
        public StepTableToSectionListConverter()
            : base(2, new ObservableCollection<ISection>())
        { }

        /// <summary>
        /// Builds the sections a step can pick from. These are its current section, a mute section,
        /// a mark section on MD chips, and then voice, MIDI and action sections that have a path,
        /// without duplicates and sorted.
        /// </summary>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values)) return DefaultValue;
                Step step = values[0] as Step;
                ViewModel viewModel = values[1] as ViewModel;
                // Both a step and a view model are required, or the shared empty default is
                // returned.
                if (step == null || viewModel == null) return DefaultValue;

                // 檢查目前 Active Section
                List<ISection> sectionList = new List<ISection>();
                if (step.Section.Value != null)
                {
                    sectionList.Add(step.Section.Value);
                }

                // 檢查無聲區塊是否存在
                if (sectionList.All(section => section.SectionType != SectionTypes.Mute))
                {
                    // At most the current section is in the list here, so a new mute section is
                    // made whenever the step's own section is not a mute.
                    sectionList.Add(viewModel.Project.GenerateMuteSection(4));
                }

                // 檢查標記區塊是否存在
                if (viewModel.Project.Info.Chip.Value == ChipSeries.MD)
                {
                    if (sectionList.All(section => section.SectionType != SectionTypes.Mark))
                    {
                        sectionList.Add(viewModel.Project.GenerateMarkSection(1));
                    }
                }

                // 檢查其餘區塊是否存在
                foreach (Voice_Section voiceSection in viewModel.Project.VoiceSection.Items.Where(
                    section => !String.IsNullOrEmpty(section.Path) && !sectionList.Contains(section)))
                {
                    // Voice sections with an empty path are skipped, and Contains keeps the
                    // current section from being added twice.
                    sectionList.Add(voiceSection);
                }
                // MIDI sections appear only while the tone file is enabled. Action sections appear
                // only while the action section is enabled, and only those with both a path and a
                // label.
                if (viewModel.Project.ToneFile.Enabled)
                {
                    foreach (Midi_Section midiSection in viewModel.Project.MidiSection.Items.Where(
                        section => !String.IsNullOrEmpty(section.Path) && !sectionList.Contains(section)))
                    {
                        sectionList.Add(midiSection);
                    }
                }
                if (viewModel.Project.ActionSection.Enabled)
                {
                    foreach (Action_Section actionSection in viewModel.Project.ActionSection.Items.Where(
                        section => !String.IsNullOrEmpty(section.Path) && !String.IsNullOrEmpty(section.ActionLabel)
                        && !sectionList.Contains(section)))
                    {
                        sectionList.Add(actionSection);
                    }
                }
                // Sort uses the sections' default ordering. If they cannot be compared, the
                // exception sends the default collection back.
                sectionList.Sort();
                return new ObservableCollection<ISection>(sectionList);
            }
            catch { return DefaultValue; }
        }
    }

    /// <summary>
    /// Step Table 至 Sentence List 轉換器
    /// Step Table to Sentence List Converter
    /// </summary>
    internal class StepTableToSentenceListConverter : IMultiValueConverters
    {
        public StepTableToSentenceListConverter()
            : base(2, new ObservableDictionary<int, string>())
        { }

        /// <summary>
        /// Offers the step's sentence number and up to one neighbour on each side, keyed by number
        /// with the number as text.
        /// </summary>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values)) return DefaultValue;
                Step step = values[0] as Step;
                StepTable table = values[1] as StepTable;
                if (step == null || table == null) return DefaultValue;
                ObservableDictionary<int, string> sentenceList = new ObservableDictionary<int, string>();
                // The previous sentence is offered when the number is above 0 and the step is
                // either not the end step or on the last sentence, where SentenceNO + 1 equals
                // SentenceCount.
                if (step.SentenceNO != 0 && (!step.IsEndStep || step.SentenceNO + 1 == table.SentenceCount))
                {
                    sentenceList.Add(step.SentenceNO - 1, string.Format("{0}", step.SentenceNO - 1));
                }
                sentenceList.Add(step.SentenceNO, string.Format("{0}", step.SentenceNO));
                // The next sentence needs a nonzero SentenceIndex and must stay below
                // MaxSentenceCount. Example: SentenceNO 3, a non-end step, SentenceIndex 2 and
                // MaxSentenceCount 10 give keys 2, 3 and 4.
                if (step.SentenceIndex != 0 && step.SentenceNO + 1 < table.MaxSentenceCount)
                {
                    sentenceList.Add(step.SentenceNO + 1, string.Format("{0}", step.SentenceNO + 1));
                }
                return sentenceList;
            }
            catch { return DefaultValue; }
        }
    }

    internal class StepTableToWidthConverter : IValueConverters
    {
        public StepTableToWidthConverter()
            : base(405.0)
        { }
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value == null || value.GetType() != typeof(Boolean))
                    return DefaultValue;
                // true keeps the default width of 405.0 and false gives 25.0. Non-bool input also
                // gets 405.0.
                return ((bool)value) ? DefaultValue : 25.0;
            }
            catch { return DefaultValue; }
        }
    }

    internal class SwitchToggleButtonToToolTipConverter : IMultiValueConverters
    {
        public SwitchToggleButtonToToolTipConverter()
            : base(3, string.Empty)
        { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values)) return DefaultValue;
                if (values[0].GetType() != typeof(bool)) return DefaultValue;
                if (values[1].GetType() != typeof(XmlElement)) return DefaultValue;
                if (values[2].GetType() != typeof(XmlElement)) return DefaultValue;
                // Returns the first XML element when the flag is true and the second otherwise, as
                // the element itself rather than its text.
                return ((bool)values[0]) ? (XmlElement)values[1] : (XmlElement)values[2];
            }
            catch { return DefaultValue; }
        }
    }

    /// <summary>
    /// 拖放檔案時之插入位置控制。
    /// </summary>
    internal class OnDragControl
    {
        /// <summary>
        /// 拖放目標元件。
        /// </summary>
        internal FrameworkElement Element { get; }

        /// <summary>
        /// Shows a line where dropped files would land in the grid and keeps the matching row index
        /// in InsertIndex.
        /// </summary>
        internal OnDragControl(FrameworkElement element)
        {
            Element = element;
        }

        /// <summary>
        /// 插入索引。
        /// </summary>
        internal int InsertIndex { get; set; }

        /// <summary>
        /// 插入位置指示線。
        /// </summary>
        internal Line InsertLine { get; private set; }

        internal ScrollBar VerticalScrollBar { get; private set; }

        internal ScrollBar HorizontalScrollBar { get; private set; }

        internal DataGridColumnHeadersPresenter HeaderElement { get; private set; }

        /// <summary>
        /// Looks among the children of Element.Parent and keeps each part once found. The drag
        /// handlers use the line, header and both scroll bars, so this must have found them before
        /// a drag reaches ChangeInsertIndex.
        /// </summary>
        internal void SizeChanged()
        {
            if (InsertLine == null)
            {
                InsertLine = DependencyFactory.GetFirstChildOfTypes<Line>(Element.Parent);
            }
            if (HeaderElement == null)
            {
                HeaderElement = DependencyFactory.GetFirstChildOfTypes<DataGridColumnHeadersPresenter>(Element.Parent);
            }
            if (VerticalScrollBar == null || HorizontalScrollBar == null)
            {
                foreach (ScrollBar scrollBar in DependencyFactory.GetChildOfTypes<ScrollBar>(Element.Parent))
                {
                    // The scroll bars are told apart by their template part names.
                    if (scrollBar.Name == "PART_VerticalScrollBar") VerticalScrollBar = scrollBar;
                    if (scrollBar.Name == "PART_HorizontalScrollBar") HorizontalScrollBar = scrollBar;
                }
            }
            if (InsertLine != null && VerticalScrollBar != null)
            {
                // The line runs from X1 to the grid's width minus the vertical scroll bar.
                InsertLine.X2 = Element.ActualWidth - InsertLine.X1 - VerticalScrollBar.ActualWidth;
            }
        }

        private void ChangeInsertIndex(object sender, DragEventArgs args, bool shift)
        {
            // Only drops that carry at least one file path, on an element that allows dropping,
            // move the line.
            string[] files = args.Data.GetData(DataFormats.FileDrop, false) as string[];
            if (!Element.AllowDrop || files == null || files.Length == 0) return;
            double visibleHeight = Element.ActualHeight - HorizontalScrollBar.ActualHeight;
            FrameworkElement cell = sender as FrameworkElement;
            int rowIndex = DataGridRow.GetRowContainingElement(cell).GetIndex();
            double cellY = args.GetPosition(cell).Y;
            double elementY = args.GetPosition(Element).Y;
            // lineY starts at the top of the hovered cell, in grid coordinates.
            double lineY = elementY - cellY;
            if (shift && Element is DataGrid dataGrid)
            {
                // Gives the pointer's position within a row, counted below the header. With rows
                // 20 high and a header 30 high, a pointer at 88 gives 58 % 20 = 18, which is above
                // 14, so the next row scrolls into view. At 74 it gives 4, below 6, so the
                // previous row does. The middle 40% and an exact row edge scroll nothing.
                double rowOffset = (elementY - HeaderElement.ActualHeight) % cell.ActualHeight;
                int direction = rowOffset == 0 ? 0 :
                    rowOffset > cell.ActualHeight * 0.7 ? 1 :
                    rowOffset < cell.ActualHeight * 0.3 ? -1 : 0;
                int scrollIndex = rowIndex + direction;
                if (scrollIndex >= 0 && scrollIndex < dataGrid.Items.Count)
                {
                    dataGrid.ScrollIntoView(dataGrid.Items[scrollIndex]);
                }
            }
            // In the lower half of the cell the line moves to the cell's bottom edge, and it is
            // hidden when that edge falls below the visible height.
            if (cellY > cell.ActualHeight / 2) lineY += cell.ActualHeight;
            InsertLine.Visibility = lineY <= visibleHeight ? Visibility.Visible : Visibility.Collapsed;
            InsertLine.X2 = Element.ActualWidth - InsertLine.X1 - VerticalScrollBar.ActualWidth;
            double positionY = args.GetPosition(Element).Y;
            // Example: over row 2 with the pointer 12 into a cell 20 high, the line goes under the
            // row and InsertIndex becomes 3. At 8 it stays above the row and InsertIndex is 2.
            if (cellY > cell.ActualHeight / 2)
            {
                InsertLine.Y1 = InsertLine.Y2 = positionY - cellY + cell.ActualHeight;
                InsertIndex = rowIndex + 1;
                return;
            }
            InsertLine.Y1 = InsertLine.Y2 = positionY - cellY;
            InsertIndex = rowIndex;
        }

        internal void DataGridCellDragEnter(object sender, DragEventArgs args)
        {
            // Entering only positions the line, while DragOver also scrolls near row edges.
            ChangeInsertIndex(sender, args, false);
        }

        internal void DataGridCellDragLeave(object sender, DragEventArgs args)
        {
            InsertLine.Visibility = Visibility.Collapsed;
            // -1 marks that no insert position is active.
            InsertIndex = -1;
        }

        internal void DataGridCellDrop(object sender, DragEventArgs args)
        {
            // Drop only hides the line, and InsertIndex keeps the last computed position.
            InsertLine.Visibility = Visibility.Collapsed;
        }

        internal void DataGridCellDragOver(object sender, DragEventArgs args)
        {
            ChangeInsertIndex(sender, args, true);
        }
    }
}

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// 時間刻度標尺
    /// </summary>
    internal abstract class Abstract_RulerProperties : NotifyData
    {
        /// <summary>
        /// 總偏移量。 Total Offset.
        /// </summary>
        public double TotalOffset => StartOffset + EndOffset;

        /// <summary>
        /// 起始偏移量。 Start Offset.
        /// </summary>
        public double StartOffset { get; set; } = 4;

        /// <summary>
        /// 結束偏移量。 End Offset.
        /// </summary>
        public double EndOffset { get; set; } = 3;

        /// <summary>
        /// 刻度長度。 Scale length.
        /// </summary>
        public double ScaleLength { get; set; } = 6;

        /// <summary>
        /// 子刻度長度。 SubScale length.
        /// </summary>
        public double SubScaleLength { get; set; } = 3;
    }

    /// <summary>
    /// 時間刻度標尺
    /// </summary>
    internal class Linear_RulerProperties : Abstract_RulerProperties
    {
        /// <summary>
        /// 最大刻度數。 Maximum Value.
        /// </summary>
        private int _maximum;

        /// <summary>
        /// 最大刻度數。 Maximum Value.
        /// </summary>
        public int Maximum
        {
            get
            {
                return _maximum;
            }
            set
            {
                // With RangeLock, Minimum moves by the same delta so Range stays fixed. Example:
                // 0..100 with Maximum set to 150 becomes 50..150, and Maximum, Minimum and Range
                // are all announced.
                if (_maximum == value) return;
                if (RangeLock)
                {
                    _minimum += value - this._maximum;
                }
                _maximum = value;
                OnPropertyChanged("Maximum");
                if (RangeLock)
                {
                    OnPropertyChanged("Minimum");
                }
                OnPropertyChanged("Range");
            }
        }

        /// <summary>
        /// 最小刻度數。 Minimum Value.
        /// </summary>
        private int _minimum;

        /// <summary>
        /// 最小刻度數。 Minimum Value.
        /// </summary>
        public int Minimum
        {
            get
            {
                return _minimum;
            }
            set
            {
                // Works like Maximum in reverse: with RangeLock, Maximum shifts by the same
                // amount, so 50..150 with Minimum set to 0 becomes 0..100.
                if (_minimum != value)
                {
                    if (RangeLock)
                    {
                        _maximum += value - this._minimum;
                    }
                    _minimum = value;
                    OnPropertyChanged("Minimum");
                    if (RangeLock)
                    {
                        OnPropertyChanged("Maximum");
                    }
                    OnPropertyChanged("Range");
                }
            }
        }

        /// <summary>
        /// Derived only. Changes reach listeners through the Range notifications that the setters
        /// raise.
        /// </summary>
        public int Range => Maximum - Minimum;

        /// <summary>
        /// 範圍鎖定最大值與最小值之間的差值鎖定。
        /// </summary>
        public bool RangeLock { get; set; }

        /// <summary>
        /// 滑動條最小值。  ScrollBar Minimum.
        /// </summary>
        private double _scrollMin;

        /// <summary>
        /// 滑動條最小值。  ScrollBar Minimum.
        /// </summary>
        public double ScrollMin
        {
            get
            {
                return _scrollMin;
            }
            set
            {
                // ScrollMin is raised on every set, even when the value is unchanged.
                _scrollMin = value;
                OnPropertyChanged("ScrollMin");
            }
        }

        /// <summary>
        /// 滑動條最大值。  ScrollBar Maximum.
        /// </summary>
        private double _scrollMax;

        /// <summary>
        /// 滑動條最大值。  ScrollBar Maximum.
        /// </summary>
        public double ScrollMax
        {
            get
            {
                return _scrollMax;
            }
            set
            {
                _scrollMax = value;
                OnPropertyChanged("ScrollMax");
            }
        }

        /// <summary>
        /// 單位增量。
        /// </summary>
        public int Incremental { get; set; } = 1;

        /// <summary>
        /// 更新最大值與最小值。
        /// </summary>
        /// <param name="minimum">新最小值。</param>
        /// <param name="maximum">新最大值。</param>
        /// <param name="incremental">單位增量。</param>
        public void SampleCahnge(int minimum, int maximum, int incremental)
        {
            // Writes the fields directly, skipping RangeLock and raising no notifications.
            // OnPropertyChanged() afterwards announces Range but not Maximum or Minimum.
            _maximum = maximum;
            _minimum = minimum;
            Incremental = incremental;
        }

        /// <summary>
        /// 更新項目屬性。
        /// </summary>
        public void OnPropertyChanged()
        {
            OnPropertyChanged("Range");
        }
    }

    /// <summary>
    /// 非線性刻度標尺
    /// </summary>
    internal class NonLinear_RulerProperties : Abstract_RulerProperties
    {
        /// <summary>
        /// 最大刻度數。
        /// </summary>
        public int Maximum
        {
            get
            {
                // Derived from the scale values. An empty collection gives 0 for both ends and so
                // a Range of 0.
                return (ValueScales.Value.Count == 0) ? 0 : ValueScales.Value.Max();
            }
        }

        /// <summary>
        /// 最小刻度數。 Minimum Value.
        /// </summary>
        public int Minimum
        {
            get
            {
                return (ValueScales.Value.Count == 0) ? 0 : ValueScales.Value.Min();
            }
        }

        /// <summary>
        /// 範圍（最大值與最小值之間的差值）。
        /// </summary>
        public int Range => Maximum - Minimum;

        /// <summary>
        /// The values are changed in place through Value. Maximum, Minimum and Range raise no
        /// notifications of their own.
        /// </summary>
        public BaseOption<ObservableCollection<int>> ValueScales { get; } =
            new BaseOption<ObservableCollection<int>>(new ObservableCollection<int>(), true);
    }
}
