using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using Miviria.ValneBex.ResourceManager.FileInformation;

namespace Miviria.ValneBex.ResourceManager.MidiConverter
{
    /// <summary>
    /// Base of the MIDI converters: Convert turns one MIDI project into songs, listed in
    /// MidiFileInfoList in play order.
    /// </summary>
    public abstract class MidiConverterBase
    {
        #region フィールド
        protected readonly List<MidiFileInformation> _midiFileInfoList = new List<MidiFileInformation>();

        /// <summary>
        /// Matches #include and #includata lines with a quoted file name.
        /// </summary>
        private static readonly Regex IncludeLine = new Regex("^(?<CMD>[ \\t]*#(include|includata)[ \\t]*)\"(?<FILE>[^\"]*)\"(?<REST>.*)$", RegexOptions.IgnoreCase);
        #endregion

        #region プロパティ
        /// <summary>
        /// The songs of the last conversion.
        /// </summary>
        public ReadOnlyCollection<MidiFileInformation> MidiFileInfoList
        {
            get { return _midiFileInfoList.AsReadOnly(); }
        }
        #endregion

        #region メソッド
        public abstract ResourceManagerErrorMsg Convert(ResourceFileInformation fileInfo);

        /// <summary>
        /// The instrument table names the files it includes relative to the output folder; they
        /// are rewritten as paths in the output folder, so the table can be included from the
        /// project. A relative table path is taken in the output folder too. Returns false when
        /// the table cannot be read or written.
        /// </summary>
        protected bool ModifiedFilePathInInstrumentTable(string tablePath, string outputPath)
        {
            if (string.IsNullOrEmpty(tablePath) || string.IsNullOrEmpty(outputPath))
            {
                return false;
            }
            string tableFilePath = Path.Combine(outputPath, tablePath);
            if (!File.Exists(tableFilePath))
            {
                return false;
            }
            try
            {
                var text = new StringBuilder();
                foreach (string line in File.ReadAllLines(tableFilePath, Encoding.Default))
                {
                    Match match = IncludeLine.Match(line);
                    if (match.Success && !Path.IsPathRooted(match.Groups["FILE"].Value))
                    {
                        text.AppendLine(string.Format("{0}\"{1}\"{2}", match.Groups["CMD"].Value,
                            Path.Combine(outputPath, match.Groups["FILE"].Value), match.Groups["REST"].Value));
                    }
                    else
                    {
                        text.AppendLine(line);
                    }
                }
                File.WriteAllText(tableFilePath, text.ToString(), Encoding.Default);
            }
            catch (IOException)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
