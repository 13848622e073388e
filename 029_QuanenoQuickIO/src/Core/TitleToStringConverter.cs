/*
 * Builds a title text from the loaded file's name and appends " *" while the file is marked as
 * being edited.
 */
using Quaneno.Audio.Core;
using System;
using System.Globalization;
using System.IO;

namespace Quaneno.Quick_IO.Core
{
    internal class TitleToStringConverter : IMultiValueConverters<string>
    {
        protected TelrevanFile TelrevanFile { get; private set; }

        protected bool Editing { get; private set; }

        public TitleToStringConverter() : base(2, string.Empty)
        {

        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || (values[0]?.GetType() != typeof(TelrevanFile) || values[1].GetType() != typeof(bool)))
                {
                    return DefaultValue;
                }

                TelrevanFile = (TelrevanFile)values[0];
                Editing = (bool)values[1];
                // Only the file-name part of FilePath is shown, so a path ending in song.wav reads
                // "song.wav *" while Editing is true. A file that is not an AbstractRawAudioSource
                // throws on the cast, and the default is returned.
                return Path.GetFileName(((AbstractRawAudioSource)TelrevanFile).FilePath) + (Editing ? " *" : string.Empty);
            }
            catch (Exception)
            {
                return DefaultValue;
            }
        }
    }
}
