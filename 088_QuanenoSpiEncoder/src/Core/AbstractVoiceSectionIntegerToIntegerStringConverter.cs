/*
 * Formats a voice section's integer option, chosen by the subclass, as a grouped number string,
 * and parses edited text back into an integer kept between 0 and the subclass's maximum. Convert
 * stores items 0 and 3 of a four-item object array as Section and ViewModel for ConvertBack to
 * use. Unlike the action and Midi variants, the change is recorded through the view model's
 * existing voice-section add command instead of a new action object.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Gui;
using System.Text.RegularExpressions;

namespace Quaneno.SpiEncoder.Core
{
    abstract class AbstractVoiceSectionIntegerToIntegerStringConverter : IValueConverters
    {
        protected abstract BaseOption<int> GetOption(Voice_Section section);

        protected abstract BaseOption<int> GetMaxOption(Voice_Section section);

        protected abstract string OptionRegex { get; }

        public AbstractVoiceSectionIntegerToIntegerStringConverter() : base(string.Empty)
        {

        }

        internal Voice_Section Section { get; private set; }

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
                Section = f[0] as Voice_Section;
                ViewModel = f[3] as ViewModel;
                // Shows blank for a missing Section or an empty Path. Otherwise 1024, for example,
                // shows as "1,024" in en-US.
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
                    // A non-string edit changes nothing and hands back the stored Section and
                    // ViewModel with string.Empty.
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
                if (value2 > GetMaxOption(Section).Value)
                {
                    value2 = GetMaxOption(Section).Value;
                }
                PushNormalAction(value2);
                // On success the clamped value goes in the third slot of the same four-slot layout
                // that Convert reads. Every failure path puts string.Empty there instead.
                return new object[] { Section, 0, value2, ViewModel };
            }
            catch
            {
                return new object[] { Section, 0, string.Empty, ViewModel };
            }
        }

        private void PushNormalAction(int value)
        {
            // When GetVoiceSection_AddCommand is null, the option is still assigned but no backup
            // or push happens, so that edit leaves no undo record.
            var command_add_base = ViewModel.GetVoiceSection_AddCommand;
            command_add_base?.BackupSections();
            GetOption(Section)
                .Value = value;
            // BackupSections runs before the assignment and PushAction after it, so the command is
            // given the state on both sides of the change.
            command_add_base?.PushAction(true);
        }
    }
}
