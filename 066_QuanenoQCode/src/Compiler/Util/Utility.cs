using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.QCode.Compiler.Util
{
    internal static class Utility
    {
        /// <summary>
        /// The group whose name pattern (its Description, "x" standing for any character, "/"
        /// between alternatives) matches the body's name. A body that matches no whole pattern
        /// takes the first group whose pattern starts like the name; UNKNOWN when none does.
        /// </summary>
        public static ChipGroup GetChipGroup(this IMaskRom body)
        {
            if (body == null)
            {
                return ChipGroup.UNKNOWN;
            }
            var names = new[] { body.Id.GetDescription(), body.Id.ToString() };
            var groups = Enum.GetValues(typeof(ChipGroup)).OfType<ChipGroup>()
                .Select(g => new { Group = g, Patterns = GetPatterns(g) })
                .Where(o => o.Patterns.Length > 0)
                .ToList();

            foreach (var item in groups)
            {
                if (item.Patterns.Any(p => names.Any(n => n != null && Regex.IsMatch(n, "^" + Regex.Escape(p).Replace("x", ".") + "$"))))
                {
                    return item.Group;
                }
            }
            foreach (var item in groups)
            {
                if (item.Patterns.Any(p => names.Any(n => n != null && p.IndexOf('x') > 0 && n.StartsWith(p.Substring(0, p.IndexOf('x')), StringComparison.Ordinal))))
                {
                    return item.Group;
                }
            }
            return ChipGroup.UNKNOWN;
        }

        /// <summary>
        /// Deletes the file if it is there; a file that cannot be deleted is left.
        /// </summary>
        public static void SafeDeleteFile(string fileName)
        {
            try
            {
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// Deletes the file if it is there; a file that cannot be deleted is reported to ec as
        /// locked and left.
        /// </summary>
        public static void SafeDeleteFile(IErrorCollect ec, string fileName)
        {
            try
            {
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch (IOException)
            {
                ec.Add(Quaneno.QCode.Syntax.Location.NO_LOCATION, QCodeErrorId.SYS_FILE_LOCKED, fileName);
            }
            catch (UnauthorizedAccessException)
            {
                ec.Add(Quaneno.QCode.Syntax.Location.NO_LOCATION, QCodeErrorId.SYS_FILE_LOCKED, fileName);
            }
        }

        /// <summary>
        /// The path as seen from the base directory, e.g. "voice\a.v5x" for a file under it; a
        /// path on another drive stays absolute.
        /// </summary>
        public static string GetRelativePath(this string path, string baseDirectory)
        {
            return PathUtils.MakeRelativePath(path, baseDirectory);
        }

        /// <summary>
        /// The sample rate register value of the chip: 1000000 / rate - 1, rounded, so 16000 Hz
        /// gives 62. A rate of 0 means unset and gives the default 0x7C.
        /// </summary>
        public static int convertSampleRate(double rate)
        {
            if (rate == 0)
            {
                return 0x7C;
            }
            return (int)Math.Round(1000 / (rate / 1000) - 1);
        }

        /// <summary>
        /// Splits a note such as "C4" or "F#5" into its semitone within the octave (C is 0, B is
        /// 11) and its octave; both stay -1 when the text is not a note.
        /// </summary>
        public static void convertNote(string note, out int pitch, out int octave)
        {
            pitch = -1;
            octave = -1;
            var m = Regex.Match(note ?? string.Empty, @"^\s*([A-Ga-g])(#?)(\d+)\s*$");
            if (!m.Success)
            {
                return;
            }
            var semitone = (int)(Model.Note)Enum.Parse(typeof(Model.Note), m.Groups[1].Value.ToUpper()) + (m.Groups[2].Length > 0 ? 1 : 0);
            // E# and B# name no key of their own.
            if (semitone > (int)Model.Note.B || (m.Groups[2].Length > 0 && (m.Groups[1].Value.ToUpper() == "E")))
            {
                return;
            }
            pitch = semitone;
            octave = int.Parse(m.Groups[3].Value);
        }

        /// <summary>
        /// The phase step that plays a sample of the given rate on the VALRATRA chips: rate * 4096
        /// over the per-channel clock (4 MHz, 8 channels, 16 steps), rounded; 16000 Hz gives 2097.
        /// </summary>
        public static int convertPh(long rate)
        {
            return (int)(rate * 4096 / (4000000.0 / 8 / 16) + 0.5);
        }

        /// <summary>
        /// The phase step that plays a sample of the given rate on the NY6 chips: rate * 4096 over
        /// the per-channel clock (2 MHz, 6 channels, 8 steps), rounded; 8000 Hz gives 786.
        /// </summary>
        public static int convertNY6Ph(long rate)
        {
            return (int)(rate * 4096 / (2000000.0 / 6 / 8) + 0.5);
        }

        private static string[] GetPatterns(ChipGroup group)
        {
            var description = EnumFields.Attributes<DescriptionAttribute>(group).FirstOrDefault();
            if (description == null)
            {
                return new string[0];
            }
            return description.Description.Split('/').Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
        }
    }
}
