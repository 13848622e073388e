using System;
using System.Collections.Generic;
using System.Text;

namespace Quaneno.Assembly.Cmd {
    /// <summary>
    /// Writes a make rule with the object as target and every included file as a prerequisite. An
    /// empty phony rule follows for each include, so that make does not fail after an include is
    /// deleted.
    /// </summary>
    class DepFileWriter {
        public static void WriteDependencyFile(string depFileName, string mainOutputName, List<string> includeList) {
            var depFileList = new List<string>();
            foreach (var includeFile in includeList) {
                // using Sharp development environment could show each source file in the solution explorer
                // this behavior is caused by the path of the file. we write a relative path here to avoid
                // being added to the solution explorer.
                string file = MakeRelativePath(includeFile, Environment.CurrentDirectory);
                // Make treats a space as a separator, so spaces are escaped with a backslash.
                file = file.Replace(" ", "\\ ");
                depFileList.Add(file);
            }

            using (var output = new MakefileWriter(new System.IO.StreamWriter(depFileName, false, new UTF8Encoding(false)))) {
                output.Write("{0}: ", mainOutputName);
                foreach (var file in depFileList) {
                    output.Write("{0} ", file);
                }
                output.WriteLine();
                output.WriteLine();
                foreach (var file in depFileList) {
                    output.Write("{0}:", file);
                    output.WriteLine();
                    output.WriteLine();
                }
            }
        }

        /// <summary>
        /// Returns the absolute path when the relative form climbs three or more levels out of the
        /// base directory.
        /// </summary>
        private static string MakeRelativePath(string filePath, string baseDir) {
            string pathString = Quaneno.Util.PathUtils.MakeRelativePath(filePath, baseDir);
            if (pathString.StartsWith(@"..\..\..\")) {
                // outsize current working dir or drive
                return filePath;
            }
            else {
                return pathString;
            }
        }
    }
}
