/*
 * Prints help and version text and turns the parsed model into one that is ready to run.
 * SetDepandentData is the single step after option parsing. It parses symbol definitions, resolves
 * the chip body, checks the input file, fills in the default object name, converts warning codes
 * and checks the language, then derives the implied switches. Each check writes its own message
 * and returns false, so the caller only has to map false to an argument error.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

using Quaneno.Core.Getopt;

namespace Quaneno.Assembly.Cmd {
    class CommandLineUtil
    {
        public static void PrintHelp(IMessageWriter writer, CommandLineReader reader)
        {
            // The executable's file name is taken from the running assembly's location, so the
            // usage line shows whatever name the file currently has.
            string exeName = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            exeName = Path.GetFileName(exeName);
            writer.WriteLine(GlobalAssemblyInfo.QuanenoProductName + " " + GlobalAssemblyInfo.QuanenoProductVersion);
            writer.WriteLine("");
            writer.WriteLine("Usage:");
            writer.WriteLine(string.Format("    {0} [Option] INPUT_FILE", exeName));
            writer.WriteLine("");
            writer.WriteLine("Parameter:");
            writer.WriteLine("    INPUT_FILE is assembly source code.");
            writer.WriteLine("");
            writer.WriteLine("Option:");
            reader.PrintHelp(writer);
        }

        public static void PrintVersion(IMessageWriter output)
        {
            output.WriteLine($"{GlobalAssemblyInfo.QuanenoProductName} [Build: {GlobalAssemblyInfo.QuanenoBuild}.{GlobalAssemblyInfo.QuanenoRevision}]");
        }

        /// <summary>
        /// Symbol errors are combined with &amp;= so every bad -D is reported. Each later check
        /// returns false at its first failure. Order matters: the object name must be set before
        /// the dependency name is derived, because that derivation prefers the object name.
        /// </summary>
        public static bool SetDepandentData(IMessageWriter writer, CommandLineModel model)
        {
            bool success = true;
            foreach (var item in model.DefinedSymbolStr)
            {
                success &= DefineSymbol(writer, model, item);
            }

            if (!SetIcBody(writer, model)) {
                return false;
            }
            if (!CheckInputFileHasSet(writer, model))
            {
                return false;
            }

            if (model.OutputFileName == null)
            {
                // The default object name replaces the input's extension; for example,
                // src/main.asm gives src/main.o.
                model.OutputFileName = Path.ChangeExtension(model.InputFileName, ".o");
            }

            if (!ConvertDisableWarningToInt(writer, model))
            {
                return false;
            }

            if (!CheckLanguageCulture(writer, model))
            {
                return false;
            }

            if (model.OutputListFileName != null)
            {
                model.OutputList = true;
            }

            if (model.DebugInfoFormat > 0) {
                model.DebugInfo = true;
            }

            if (model.OutputMakefileDependencyName != null) {
                model.OutputMakefileDependency = true;
            }

            // Runs after the two implications above, so --dep-file keeps its own name and plain
            // --dep gets a derived one.
            if (model.OutputMakefileDependency && model.OutputMakefileDependencyName == null) {
                model.OutputMakefileDependencyName = GetMakefileDependencyName(model);
            }
            return success;
        }

        static bool CheckInputFileHasSet(IMessageWriter writer, CommandLineModel model)
        {
            if (model.InputFileName == null)
            {
                writer.WriteLine("error: need input file. use -h to show the command line help.");
                return false;
            }
            if (!File.Exists(model.InputFileName))
            {
                writer.WriteLine("error: not found input file.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false without writing any message, so an unsupported language fails the run
        /// silently.
        /// </summary>
        static bool CheckLanguageCulture(IMessageWriter writer, CommandLineModel model)
        {
            if (model.Language.Equals("en-us", StringComparison.OrdinalIgnoreCase) ||
                model.Language.Equals("zh-tw", StringComparison.OrdinalIgnoreCase) ||
                model.Language.Equals("zh-cn", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stops at the first code that is not an integer; codes parsed before it are already in
        /// the list.
        /// </summary>
        static bool ConvertDisableWarningToInt(IMessageWriter writer, CommandLineModel model)
        {
            foreach (var item in model.DisableWarning)
            {
                int value;
                if (int.TryParse(item, out value))
                {
                    model.DisableWarningInt.Add(value);
                }
                else
                {
                    writer.WriteLine("unknown error number: " + item);
                    return false;
                }
            }
            return true;
        }

        static bool DefineSymbol(IMessageWriter writer, CommandLineModel model, string arg)
        {
            if (arg == null)
            {
                writer.WriteLine("error: --define need parameter. use -h to show the command line help.");
                return false;
            }
            // The split is on every '=', so a value that itself contains '=' gives more than two
            // parts and is rejected.
            string[] pair = arg.Split('=');
            if (pair.Length != 2)
            {
                writer.WriteLine("error: define symbol must assign a value. use -h to show the command line help.");
                return false;
            }
            // An invalid number writes an error and returns false.
            string name = pair[0].Trim(new[] { '\0', ' ' });
            string value = pair[1].Trim(new[] { '\0', ' ' });
            int intValue;
            bool parsed;
            // A leading $ marks hex: "$1F" parses "1F" as 31. Anything else is read as a signed
            // decimal, such as "-5". Both name and value have spaces and NUL characters trimmed
            // first.
            if (value.StartsWith("$", StringComparison.Ordinal))
            {
                // hex
                parsed = Int32.TryParse(value.Substring(1, value.Length - 1), System.Globalization.NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out intValue);
            }
            else
            {
                parsed = Int32.TryParse(value, System.Globalization.NumberStyles.Integer, NumberFormatInfo.CurrentInfo, out intValue);
            }
            if (!parsed)
            {
                writer.WriteLine("error: define symbol value is not a valid number: " + arg);
                return false;
            }
            // Indexer assignment, so a later -D with the same name overwrites an earlier one.
            model.DefineSymbol[name] = intValue;
            return true;
        }

        /// <summary>
        /// Falls back from the explicit name, to the object name with its extension changed to .d,
        /// to the input name with .d appended. For example, out/main.o gives out/main.d.
        /// </summary>
        private static string GetMakefileDependencyName(CommandLineModel cmdModel) {
            if (!string.IsNullOrEmpty(cmdModel.OutputMakefileDependencyName)) {
                return cmdModel.OutputMakefileDependencyName;
            }
            if (!string.IsNullOrEmpty(cmdModel.OutputFileName)) {
                return Path.ChangeExtension(cmdModel.OutputFileName, ".d");
            }
            return cmdModel.InputFileName + ".d";
        }

        private static bool SetIcBody(IMessageWriter writer, CommandLineModel model) {
            if (model.IcBodyStr == null) {
                return true;
            }
            // The key is upper-cased and passed through the resource mapping before lookup. The
            // error message shows this converted key, not the raw argument.
            string key = model.IcBodyStr.ToUpper();
            key = ResourceMode.Instance.InvertReplace(key);
            var body = Quaneno.Core.MaskRomManager.GetBody(key);
            if (body == null || body.Id == Quaneno.Core.MaskRomId.Invalid) {
                writer.WriteLine("error: unknown icbody option: '" + key + "'");
                return false;
            }
            model.Icbody = body.Id;
            return true;
        }
    }
}
