/*
 * Prints the macro-expansion tree stored with an ELF file's line-number data, in the same indented
 * list form the .dbg macro dump uses. Each level of children is indented two more spaces than its
 * parent.
 */
using System.Linq;
using System.Text;
using Quaneno.Core;
using Quaneno.ElfFormat;

namespace Quaneno.ReadElf.Commands
{
    class DwarfMacroCommand : IElfFileCommand
    {
        private ElfFile file;
        StringBuilder sb;
        
        public IResult Execute(ElfFile elfFile)
        {
            sb = new StringBuilder();
            file = elfFile;
            // Missing line-number data returns an empty successful Result, which Program prints as
            // a blank line. An empty macro list returns null, which Program and DwarfAllCommand
            // skip.
            if (file.LineNumber2 == null)
                return new Result(string.Empty);

            if (file.LineNumber2.MacroList.Count == 0)
                return null;

            sb.AppendLine("macro-expand-table:");

            foreach (var asmMacro in file.LineNumber2.MacroList)
            {
                ProcessMacroItem(asmMacro, 1);
            }

            return new Result(sb.ToString());
        }

        void ProcessMacroItem(AsmMacro macro, int level)
        {
            string headWhiteSpace = new string(' ', level * 2);
            sb.AppendFormat("{0}- name: {1}", headWhiteSpace, macro.MacroName);
            sb.AppendLine();

            // The source path is printed in full, unlike the .dbg macro dump, which keeps only the
            // file name.
            sb.AppendFormat("{0}  filename: {1}", headWhiteSpace, macro.SourceFileName);
            sb.AppendLine();

            sb.AppendFormat("{0}  line: {1}", headWhiteSpace, macro.SourceLine);
            sb.AppendLine();

            sb.AppendFormat("{0}  address start: 0x{1:x}", headWhiteSpace, macro.AddressStart);
            sb.AppendLine();
            sb.AppendFormat("{0}  address end: 0x{1:x}", headWhiteSpace, macro.AddressEnd);
            sb.AppendLine();

            if (macro.Children.Any())
            {
                sb.AppendFormat("{0}  children:", headWhiteSpace);
                sb.AppendLine();
            }
            
            foreach (var item in macro.Children)
            {
                ProcessMacroItem(item, level + 1);
            }
        }
    }
}
