/*
 * Chooses the chip-specific rule table, encode generator, bin file generator and demo writer for a
 * ChipSeries, and builds temporary file paths that no existing file uses. Each selector compares
 * the series against the known members in turn. An unknown series gets a Null implementation,
 * except in GetRulesTable, which returns null.
 */
using System.IO;
using Quaneno.VoiceEncoder.Core.Rules;

namespace Quaneno.VoiceEncoder.Core.Factory {
    /// <summary>
    /// Not static, but every member is static.
    /// </summary>
    class ProjectFactory {
        /// <summary>
        /// Each call builds a new rule table bound to the given project.
        /// </summary>
        internal static RulesTable GetRulesTable(ChipSeries series, VoiceEncoderProject project) {
            if (ChipSeries.NY2 == series) return new RuleTable_NY2(project);
            else if (ChipSeries.NY3 == series) return new RuleTable_NY3(project);
            else if (ChipSeries.NY4 == series) return new RuleTable_NY4(project);
            else if (ChipSeries.NY5 == series) return new RuleTable_NY5(project);
            else if (ChipSeries.IxbeZo == series) return new RuleTable_IxbeZo(project);
            else if (ChipSeries.NY6 == series) return new RuleTable_NY6(project);
            else if (ChipSeries.VALRATRA == series) return new RuleTable_VALRATRA(project);
            else if (ChipSeries.NX1 == series) return new RuleTable_NX1(project);
            // Callers must check for null here because, unlike the other selectors, this one has
            // no Null-object fallback.
            return null;
        }

        internal static string GetTempFilePath {
            get {
                // Path.GetRandomFileName yields a random name with its own extension, which
                // ChangeExtension replaces with .tmp, inside the system temp directory.
                string filePath = Path.ChangeExtension(
                    Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), "tmp"
                );
                // Draws again until no file has that path; only the path is returned and no file
                // is created, so the caller creates it.
                while (File.Exists(filePath))
                    filePath = Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), "tmp");
                
                return filePath;
            }
        }

        internal static IEncodeGenerater GetEncodeGenerater(ChipSeries series) {
            if (ChipSeries.NY2 == series) return new NY2EncodeGenerater();
            else if (ChipSeries.NY3 == series) return new NY3EncodeGenerater();
            else if (ChipSeries.NY4 == series) return new NY4EncodeGenerater();
            else if (ChipSeries.NY5 == series) return new NY5EncodeGenerater();
            else if (ChipSeries.IxbeZo == series) return new IxbeZoEncodeGenerater();
            else if (ChipSeries.NY6 == series) return new NY6EncodeGenerater();
            else if (ChipSeries.VALRATRA == series) return new NY7EncodeGenerater();
            else if (ChipSeries.NX1 == series) return new NX1EncodeGenerater();
            // NullEncodeGenerater stands in for any unrecognized series, so callers need no null
            // check.
            return new NullEncodeGenerater();
        }

        internal static IBinFileGenerater GetBinFileGenerater(ChipSeries series) {
            if (ChipSeries.NY2 == series) return new NY2BinFileGenerater();
            else if (ChipSeries.NY3 == series) return new NY3BinFileGenerater();
            else if (ChipSeries.NY4 == series) return new NY4BinFileGenerater();
            else if (ChipSeries.NY5 == series) return new NY5BinFileGenerater();
            else if (ChipSeries.IxbeZo == series) return new IxbeZoBinFileGenerater();
            else if (ChipSeries.NY6 == series) return new NY6BinFileGenerater();
            else if (ChipSeries.VALRATRA == series) return new NY7BinFileGenerater();
            else if (ChipSeries.NX1 == series) return new NX1BinFileGenerater();
            // The same Null-object fallback, for bin file generation.
            return new NullBinFileGenerater();
        }

        internal static AbstractDemoWriter GetDemoWriter(ChipSeries series) {
            // NY2 and NY3 have no case here, so like unknown series they get NullDemoWriter.
            if (ChipSeries.NY4 == series) return new NY4DemoWriter();
            else if (ChipSeries.NY5 == series) return new NY5DemoWriter();
            else if (ChipSeries.IxbeZo == series) return new IxbeZoDemoWriter();
            else if (ChipSeries.NY6 == series) return new NY6DemoWriter();
            else if (ChipSeries.VALRATRA == series) return new NY7DemoWriter();
            else if (ChipSeries.NX1 == series) return new NX1DemoWriter();
            return new NullDemoWriter();
        }
    }
}
