/*
 * Shows an action section's integer option as a grouped number string, and turns edited text back
 * into a clamped integer that is written to the section with an undo entry. Convert reads a
 * four-item object array and stores item 0 as Section and item 3 as ViewModel. ConvertBack and
 * PushNormalAction use those stored properties, so Convert must have run first on the same
 * instance. Subclasses choose the option, its upper bound and the OptionRegex that is stripped
 * before parsing.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Gui;
using System.Text.RegularExpressions;

namespace Quaneno.SpiEncoder.Core
{
    abstract class AbstractActionSectionIntegerToIntegerStringConverter : IValueConverters
    {
        protected abstract BaseOption<int> GetOption(Action_Section section);

        protected abstract BaseOption<int> GetMaxOption(Action_Section section);

        protected abstract string OptionRegex { get; }

        public AbstractActionSectionIntegerToIntegerStringConverter() : base(string.Empty)
        {

        }

        internal Action_Section Section { get; private set; }

        internal ViewModel ViewModel { get; private set; }

        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (VerifyValue(value) == false || value.GetType() != typeof(object[]))
                {
                    return DefaultValue;
                }
                if (!(value is object[] f) || f.Length != 4)
                {
                    return DefaultValue;
                }
                Section = f[0] as Action_Section;
                ViewModel = f[3] as ViewModel;
                // A missing Section, or one with a null or empty Path, shows blank. Otherwise
                // "#,0" groups thousands with the current culture's separator, so 65536 becomes
                // "65,536" in en-US.
                return (Section?.Path is null || Section.Path.Equals(string.Empty)) ? DefaultValue : string.Format("{0:#,0}", GetOption(Section).Value);
            }
            catch
            {
                return DefaultValue;
            }
        }

        public override object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (!(value is string text))
                {
                    return new object[] { Section, 0, string.Empty, ViewModel };
                }
                text = Regex.Replace(text, OptionRegex, string.Empty);
                if (!StringUtils.TryParseInteger(text, out var value2, 1024))
                {
                    if (!StringUtils.TryParseDouble(text, out var value3, 1024))
                    {
                        return new object[] { Section, 0, string.Empty, ViewModel };
                    }
                    value2 = (int)value3;
                }
                if (value2 < 0)
                {
                    value2 = 0;
                }
                // Clamps the value to the range from 0 to the max option. With a max of 256, an
                // entry of 300 becomes 256 and -5 becomes 0. The upper clamp runs last, so it wins
                // when the max is negative.
                if (value2 > GetMaxOption(Section).Value)
                {
                    value2 = GetMaxOption(Section).Value;
                }
                PushNormalAction(value2);
                return new object[] { Section, 0, value2, ViewModel };
            }
            catch
            {
                return new object[] { Section, 0, string.Empty, ViewModel };
            }
        }

        private void PushNormalAction(int value)
        {
            var command = new Normal_ActionSection_Action(ViewModel);
            // The undo snapshot is taken before the assignment and the redo snapshot after it. The
            // command reaches the undo stack only when CompareSections returns false.
            command.BackupUndoSections();
            GetOption(Section)
                .Value = value;
            command.BackupRedoSections();
            if (command.CompareSections() == false)
            {
                ViewModel.UndoManager
                         .Push(command);
            }
        }
    }
}
