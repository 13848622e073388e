/*
 * Prints the decoded line-number table of an ELF file. Execute writes the heading,
 * ProcessLineTable writes the column titles and loops over the entries, and ProcessLineItem writes
 * one row of file, line and hex address. A file without line-number data yields null, so nothing
 * is printed for it.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using Quaneno.Core;
using Quaneno.ElfFormat;

namespace Quaneno.ReadElf.Commands
{
    class DwarfLineCommand : IElfFileCommand
    {
        /// <summary>
        /// Both fields are set at the start of Execute and read by the helper methods during that
        /// call.
        /// </summary>
        private ElfFile file;
        StringBuilder sb;

        public IResult Execute(ElfFile elfFile)
        {
            sb = new StringBuilder();
            file = elfFile;
            if (file.LineNumber2 == null)
                return null;

            sb.AppendFormat("Decoded dump of debug contents of section .debug_line:");
            sb.AppendLine();

            ProcessLineTable(file.LineNumber2.LineList);

            sb.AppendLine();
            return new Result(sb.ToString());
        }

        void ProcessLineItem(LineNumTableItem2 item)
        {
            string ins = "";
            // Entries that are not instructions get " data" after the address.
            if(!item.IsInstruction)
                ins = " data";

            sb.AppendFormat("{0,-30}", item.FileName);
            sb.AppendFormat("{0, 7}", item.Line);
            // The address is lower-case hex, right-aligned in 9 characters to match the width of
            // the "Address" title.
            sb.AppendFormat("{0, 9:x}{1}", item.Address, ins);
            if (item.Tag != NyasmLineNumberTag.None)
                sb.AppendFormat(" {0,7}", TagToString(item.Tag));

            sb.AppendLine();
        }

        void ProcessLineTable(List<LineNumTableItem2> lineNumTable)
        {
            sb.AppendLine();
            sb.AppendFormat("{0,-30}", "File name");
            sb.AppendFormat("{0, 7}", "Line");
            sb.AppendFormat("{0, 9}", "Address");
            sb.AppendLine();

            foreach (LineNumTableItem2 item in lineNumTable)
            {
                ProcessLineItem(item);
            }
        }


        /// <summary>
        /// Any tag with no case here gives an empty label.
        /// </summary>
        string TagToString(NyasmLineNumberTag tag)
        {
            switch (tag)
            {
                case NyasmLineNumberTag.LT_NY8_OSCCR:
                    return "OSCCR";
                case NyasmLineNumberTag.Sleep:
                    return "SLEEP";
                case NyasmLineNumberTag.LT_NY8_FGOTO_LOAD_MSB:
                    return "GOTO MSB";
                case NyasmLineNumberTag.LT_NY8_RET:
                    return "RET";
                case NyasmLineNumberTag.LT_TELTENIX_AUTO_CLD:
                    return "AUTO CLD";
            }
            return "";
        }
    
    }
}
