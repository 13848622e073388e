/*
 * Holds an export's output directory path, initially empty, and the names of the files written;
 * AsmFileNames picks out those with a .dat extension in any letter case.
 */
using Quaneno.Audio.Idb2;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Md2FileConverter
{
    public class Md2FileConverterExport {
        public string OutputM5XDirectoryPath { get; set; } = string.Empty;

        public List<string> FileNames { get; } = new List<string>();

        /// <summary>
        /// Only code in this assembly can create instances.
        /// </summary>
        internal Md2FileConverterExport() {
 
        }

        /// <summary>
        /// Each call builds a new read-only copy in FileNames order, so later additions do not
        /// appear in an earlier result.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<string> AsmFileNames {
            get {
                return (from fileName in FileNames
                        select  new {
                            fileName = fileName,
                            ext = Path.GetExtension(fileName)
                        } into t
                        where string.Compare(t.ext, ".dat", System.StringComparison.OrdinalIgnoreCase) == 0
                        select t.fileName).ToList().AsReadOnly();
            }
        }
    }
}
