/*
 * Prints help and version text and checks the parsed command line before conversion.
 * SetDepandentData fills in a default output name, resolves the chip body option to an id, and
 * confirms the input file exists. It stops at the first failure after writing an error line. Main
 * uses Icbody and OutputFile for conversion only after it returns true.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.Core.Getopt;

namespace Quaneno.Assembly.ResourceConverter
{
    internal class CommandLineUtil
    {
        public static void PrintHelp(IMessageWriter writer, CommandLineReader reader)
        {
            // The running assembly's CodeBase is a file URI, so LocalPath turns it into a path,
            // and only the file name is shown in the usage line.
            string exeName = new System.Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            exeName = Path.GetFileName(exeName);
            writer.WriteLine(GlobalAssemblyInfo.QuanenoShortProductName + " " + GlobalAssemblyInfo.QuanenoProductVersion);
            writer.WriteLine("");
            writer.WriteLine("resource converter can convert a resource file to a object file.");
            writer.WriteLine("");
            writer.WriteLine("Usage:");
            writer.WriteLine(string.Format("    {0} -p ICBODY [options] INPUT_FILE", exeName));
            writer.WriteLine("");
            writer.WriteLine("Parameter:");
            writer.WriteLine("    INPUT_FILE is a resource file such as .v5x, .v8lx, ......");
            writer.WriteLine("");
            writer.WriteLine("Option:");
            reader.PrintHelp(writer);
        }

        public static void PrintVersion(IMessageWriter output)
        {
            // Prints the short product name, then the build and revision constants joined by a dot
            // inside brackets.
            output.WriteLine(string.Format("{0} [Build: {1}.{2}]",
                GlobalAssemblyInfo.QuanenoShortProductName
                , GlobalAssemblyInfo.QuanenoBuild
                , GlobalAssemblyInfo.QuanenoRevision));
        }

        /// <summary>
        /// 设置依赖的数据
        /// </summary>
        /// <param name="writer">消息输入器</param>
        /// <param name="model">命令行参数模型</param>
        /// <returns>False，设置失败；True，成功</returns>
        public static bool SetDepandentData(IMessageWriter writer, CommandLineModel model)
        {
            bool rc = true;

            // This runs before the input file check. With no input file,
            // Path.ChangeExtension(null, ...) yields null, and CheckInputFileExists then reports
            // the missing file.
            SetDefaultOutputFileName(model);

            if (!SetIcBody(writer, model)) {
                return false;
            }

            if (!CheckInputFileExists(writer, model)) {
                return false;
            }

            return rc;
        }

        private static bool CheckInputFileExists(IMessageWriter writer, CommandLineModel model)
        {
            if (model.InputFileName == null) {
                writer.WriteLine("error: need input file. use -h to show the command line help.");
                return false;
            }

            if (!File.Exists(model.InputFileName)) {
                writer.WriteLine("error: not found input file.");
                return false;
            }
            return true;
        }

        private static void SetDefaultOutputFileName(CommandLineModel model)
        {
            if (string.IsNullOrEmpty(model.OutputFile)) {
                // Only an unset or empty -o is replaced. For example, input "data.v5x" gives
                // "data.o", keeping the input's directory.
                model.OutputFile = System.IO.Path.ChangeExtension(model.InputFileName, "o");
            }
        }

        private static bool SetIcBody(IMessageWriter writer, CommandLineModel model)
        {
            if (model.IcBodyStr == null) {
                writer.WriteLine("error: missing ic body. use -h to show the command line help.");
                return false;
            }
            // Matching uses the upper-cased name after InvertReplace, and the error below echoes
            // that transformed name rather than the raw option text.
            string name = model.IcBodyStr.ToUpper();
            name = ResourceMode.Instance.InvertReplace(name);
            var body = MaskRomManager.GetBody(name);
            // A name GetBody does not know gives the body with the UNKNOWN id, which is rejected
            // here.
            if (body == null || body.Id == MaskRomId.UNKNOWN) {
                writer.WriteLine("error: unknown icbody option: '" + name + "'");
                return false;
            }
            model.Icbody = body.Id;
            return true;
        }
    }
}
