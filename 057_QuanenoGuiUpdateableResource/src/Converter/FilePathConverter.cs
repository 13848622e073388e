/*
 * Shortens a long path string for display. It keeps the root-most directory, then an ellipsis
 * segment, then as many of the innermost directories and the file name as fit under the length
 * limit given in the converter parameter. Any exception returns the input unchanged, for example
 * from a null parameter or from a root path that has no directory. Conversion runs one way only.
 */
using Quaneno.Gui.UpdateableResource.Enum;
using Quaneno.Gui.UpdateableResource.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Quaneno.Gui.UpdateableResource.Converter
{
    internal class FilePathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                bool result = int.TryParse(parameter.ToString(), out int maxLength);
                // A parameter that does not parse as an integer gives the default limit of 40.
                int maxLengthReset = !result ? 40 : maxLength;
                string ellipsis = "\\...\\";
                string val = value as string;

                if (val == null) return value;
                if (val.Length < maxLengthReset) return val;

                string filename = System.IO.Path.GetFileName(val);
                // The list is reversed, so index 0 is the directory holding the file and the last
                // entry is the root-most one.
                List<string> direction = Enumerable.Reverse(System.IO.Path.GetDirectoryName(val).Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries)).ToList();
                if (direction.Count <= 1) return val;

                List<string> temp = new List<string>() { filename };
                string lastDirectory = direction[direction.Count - 1];

                // The loop stops before the last entry because that one is already shown in front.
                // E.g. "C:\a\bb\ccc\file.txt" with limit 20 adds ccc (8+3+2+5=18), then stops at
                // bb (12+2+2+5=21), giving "C:\...\ccc\file.txt".
                for (int i = 0; i < direction.Count - 1; i++)
                {
                    if (string.Join("\\", temp).Length + direction[i].Length + lastDirectory.Length + ellipsis.Length >= maxLengthReset) break;
                    else temp.Add(direction[i]);
                }

                temp.Reverse();
                return $"{lastDirectory}{ellipsis}{string.Join("\\", temp)}";
            }
            catch (Exception)
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
