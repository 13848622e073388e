/*
 * Static helpers: the running assembly's folder, bit-field extraction, conversions between
 * samples, milliseconds and tempo, and a freshly emptied temporary folder.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Quaneno.Util;

namespace Quaneno.Audio.Idb2
{
    public static class UtilityMethod
    {
        #region Get Machine Info

        public static string ProgramDirectory
        {
            get
            {
                // CodeBase is a URI, so it is unescaped to turn sequences such as %20 back into
                // characters before the directory is taken.
                var findPath = new UriBuilder(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(findPath.Path));
            }
        }

        /// <summary>
        /// Masks bits start..end inclusive, moves them to bit 0, then shifts them up by shift.
        /// Source 0xB4 with bits 2..4 and shift 1 gives 0x14 &gt;&gt; 2 = 5, then 10.
        /// </summary>
        public static int GetBitRangeAndShift(int source, int start, int end, int shift)
        {
            var operand = 0;
            for (int index = start; index <= end; index++)
            {
                operand = operand | (int)Math.Pow(2, index);
            }
            return ((source & operand) >> start) << shift;
        }

        internal static string Parenthesis(string data)
        {
            return "(" + data + ")";
        }

        internal static int TempoToSample(int beat, int sampleRate, int tempo)
        {
            // Integer math with the multiply done first: 2 beats at 44100 Hz and tempo 120 give
            // 44100 samples.
            return beat * 60 * sampleRate / tempo;
        }

        internal static int TimeToSample(int ms, int sampleRate)
        {
            // Math.Round here rounds halves to even; 10 ms at 44100 Hz is 441 samples.
            return (int)Math.Round(((double)ms / 1000 * sampleRate), 0);
        }

        public static int SampleToTime(int sample, int sampleRate)
        {
            return (int)Math.Round(((double)sample / sampleRate * 1000), 0);
        }

        #endregion

        public static string CreateTempRandomFolder()
        {

            string tempDirectory = TempFileManager.GetTempDirectory();
            // Any existing folder at that path is deleted with its contents before it is
            // recreated.
            if (Directory.Exists(tempDirectory)) Directory.Delete(tempDirectory, true);
            if (!Directory.CreateDirectory(tempDirectory).Exists) throw new Exception("Create folder failed");

            if (!Directory.Exists(tempDirectory))
            {
                throw new Exception("Create folder failed");
            }
            return tempDirectory;
        }
    }
}
