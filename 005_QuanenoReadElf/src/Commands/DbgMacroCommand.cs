/*
 * Prints the macro-expansion tree of a .dbg file as an indented list. Execute reads the file and
 * walks the top-level macros, and PrintMacro writes each macro and recurses into its children one
 * level deeper. Both methods share the sb field, which Execute replaces on every call.
 */
using System.Linq;
using System.Text;
using System.IO;
using Quaneno.Core;
using Quaneno.QFile;
using Quaneno.QFile.NyasmFile;

namespace Quaneno.ReadElf.Commands
{
    class DbgMacroCommand : IDbgFileCommand 
    {
        private StringBuilder sb;

        #region IDbgFileCommand Members

        public IResult Execute(string filename)
        {
            sb = new StringBuilder();

            var dbgFile = NyasmDbgReader.Read(filename);
            if (!dbgFile.Success)
            {
                return new Result("cannot open file " + dbgFile.AdditionalErrorMessage) { Success = false };
            }
            
            // No macros returns null rather than an empty Result, so Program prints nothing at all
            // for this command.
            if (dbgFile.MacroList.Count == 0)
                return null;

            sb.AppendLine("macro-expand-table:");

            foreach (var item in dbgFile.MacroList)
            {
                PrintMacro(item, 1);
            }
            return new Result(sb.ToString());
        }

        void PrintMacro(NyasmDbgMacroExpand macro, int level)
        {
            // Indentation is two spaces per level: top-level macros (level 1) get 2 spaces, their
            // children 4 and grandchildren 6.
            string headWhiteSpace = new string(' ', level * 2);

            sb.AppendFormat("{0}- name: {1}", headWhiteSpace, macro.MacroName);
            sb.AppendLine();

            // Only the file part of the source path is printed.
            sb.AppendFormat("{0}  filename: {1}", headWhiteSpace, Path.GetFileName(macro.SourceFileName));
            sb.AppendLine();

            sb.AppendFormat("{0}  line: {1}", headWhiteSpace, macro.SourceLine);
            sb.AppendLine();

            sb.AppendFormat("{0}  address start: 0x{1:x}", headWhiteSpace, macro.AddressStart);
            sb.AppendLine();
            sb.AppendFormat("{0}  address end: 0x{1:x}", headWhiteSpace, macro.AddressEnd);
            sb.AppendLine();

            // The "children:" label appears only when there is at least one child.
            if (macro.Children.Any())
            {
                sb.AppendFormat("{0}  children:", headWhiteSpace);
                sb.AppendLine();
            }

            foreach (var item in macro.Children)
            {
                PrintMacro(item, level + 1);
            }

        }

        #endregion
    }
}
