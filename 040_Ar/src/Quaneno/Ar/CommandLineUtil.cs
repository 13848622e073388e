/*
 * Prints help and version text and checks the parsed model before archiving. PrintHelp writes the
 * usage, then hands the option lines to the reader. SetDepandentData runs the output check before
 * the input check and stops at the first failure, writing one error line.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Core.Getopt;
using Quaneno.Ar;

namespace Quaneno.Ar
{
    class CommandLineUtil
    {


        public static void PrintHelp(IMessageWriter writer, CommandLineReader reader)
        {
            // The usage line names the running executable: the assembly CodeBase URI is turned
            // into a local path and then cut to its file name.
            string filename = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            filename = System.IO.Path.GetFileName(filename);

            writer.WriteLine(GlobalAssemblyInfo.QuanenoProductName + " " + GlobalAssemblyInfo.QuanenoProductVersion);
            writer.WriteLine("");

            writer.WriteLine("Usage:");
            writer.WriteLine(string.Format("    {0} OUT_FILE INPUT_FILE [INPUT_FILE2 ...]", filename));
            writer.WriteLine("");

            writer.WriteLine("Parameter:");
            writer.WriteLine("    OUT_FILE is output filename.");
            writer.WriteLine("    INPUT_FILE is object file genreated by assembler.");
            writer.WriteLine("");
            writer.WriteLine("Option:");
            reader.PrintHelp(writer);
        }


        /// <summary>
        /// Returns false after writing an error when the output name is null or empty, when no
        /// input is given, or when an input path is not an existing file; true lets Runner go on.
        /// </summary>
        public static bool SetDepandentData(IMessageWriter writer, CommandLineModel model)
        {
            if (!CheckOutputHasSet(writer, model))
                return false;

            if (!CheckInputFileHasSet(writer, model))
                return false;

            return true;
        }


        private static bool CheckOutputHasSet(IMessageWriter writer, CommandLineModel model)
        {
            if (string.IsNullOrEmpty(model.OutputFileName))
            {
                writer.WriteLine("error: no output file. use -h to show the command line help.");
                return false;
            }
            return true;
        }

        private static bool CheckInputFileHasSet(IMessageWriter writer, CommandLineModel model)
        {
            if (model.InputFileList.Count == 0)
            {
                writer.WriteLine("error: no input file. use -h to show the command line help.");
                return false;
            }

            // The loop returns on its first item, so only the first missing input is reported; for
            // inputs a.o and b.o that are both missing, only a.o is named.
            foreach (string file in model.InputFileList.Where(s => !File.Exists(s)))
            {
                writer.WriteLine(string.Format("error: {0} not exists", file));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prints the product name with build and revision, for example "ZENNONIX 2.71 [Build:
        /// 250909.00]".
        /// </summary>
        public static void PrintVersion(IMessageWriter output)
        {
            output.WriteLine(String.Format("{0} [Build: {1}.{2}]", GlobalAssemblyInfo.QuanenoProductName, GlobalAssemblyInfo.QuanenoBuild, GlobalAssemblyInfo.QuanenoRevision));
        }
    }
}
