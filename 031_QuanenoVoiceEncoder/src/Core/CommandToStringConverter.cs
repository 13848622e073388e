/*
 * Picks the text shown for a section from three bound values: a string option, the SectionType and
 * a path string. Any failed verification, wrong type or unhandled section gives an empty string.
 */
using System;
using System.Globalization;
using Quaneno.VoiceEncoder;
using Quaneno.Audio.Core;

namespace Quaneno.VoiceEncoder.Core
{
    internal class CommandToStringConverter : IMultiValueConverters
    {
        public CommandToStringConverter()
            : base(3, string.Empty)
        { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            #region 先驗證來源值
            try
            {
                if (!VerifyValues(values)) return DefaultValue;
                
                // If values[0] is not an IGuiVoiceSectionOption<string>, value stays null, and
                // Mute or MixCtrl sections then show the empty default.
                var guiSectionOption = values[0] as IGuiVoiceSectionOption<string>;
                var value = (guiSectionOption == null) ? null : guiSectionOption.Value;
                // Unboxing throws when values[1] is not a SectionType. The catch below maps that
                // to the empty string.
                var section = (SectionType)values[1];
                var path = values[2] as string;

                // Command sections (mute, mix control) show the option value; voice sections show
                // the path; other sections show empty text.
                switch (section)
                {
                    case SectionType.Mute:
                    case SectionType.MixCtrl:
                        return value ?? DefaultValue;
                    case SectionType.Voice:
                        return path ?? DefaultValue;
                    default:
                        return DefaultValue;
                }
            }
            catch
            {
                return DefaultValue;
            }
            #endregion
        }
    }
}
