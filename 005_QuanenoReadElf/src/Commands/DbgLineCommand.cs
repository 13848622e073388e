/*
 * Reads a .dbg file and prints its line-number list as a table of short file name, line and
 * hexadecimal address. Entries that carry a tag also get a tag label. A failed read yields an
 * unsuccessful Result with the reader's message.
 */
using System.Text;
using System.IO;
using Quaneno.Core;
using Quaneno.QFile;

namespace Quaneno.ReadElf.Commands
{
    class DbgLineCommand : IDbgFileCommand 
    {
        #region IDbgFileCommand Members

        public IResult Execute(string filename)
        {
            var dbgFile = NyasmDbgReader.Read(filename);
            if (!dbgFile.Success)
            {
                return new Result("cannot open file " + dbgFile.AdditionalErrorMessage) { Success = false };
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0,-30} {1,7} {2,9}", "file", "line", "address");
            sb.AppendLine();
            foreach (NyasmFile.NyasmDbgLineNumItem item in dbgFile.LineList)
            {
                // Only the file part of the path is printed, keeping it within the 30-character
                // left-aligned column.
                string shotrFileName = Path.GetFileName(item.FileName);
                // The address is lower-case hex, right-aligned in 9 characters; for example, 26
                // prints as "       1a".
                sb.AppendFormat("{0,-30} {1,7} {2,9:x}", shotrFileName, item.Line, item.Address);
                if (item.Tag != NyasmLineNumberTag.None)
                    sb.AppendFormat(" {0,7}", TagToString(item.Tag));
                sb.AppendLine();
            }
            return new Result(sb.ToString());
        }

        /// <summary>
        /// Any tag without a case here maps to an empty string.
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
            }
            return "";
        }
        #endregion
    }
}
