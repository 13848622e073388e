/*
 * Prints a .dbg file's header, taken from the reader's verbose messages, and then a numbered list
 * of the source files the file names. An unreadable file gives an unsuccessful Result carrying the
 * reader's message.
 */
using System.Linq;
using System.Text;
using Quaneno.Core;
using Quaneno.QFile;

namespace Quaneno.ReadElf.Commands
{
    class DbgHeaderCommand : IDbgFileCommand
    {
        #region IDbgFileCommand Members

        public IResult Execute(string filename)
        {
            // Only categories starting with "header" are kept, so the reader's other verbose
            // output stays out of the header block.
            var console = new BufferedVerboseOutput("header");
            var dbgFile = NyasmDbgReader.Read(filename, console);
            
            if (!dbgFile.Success)
            {
                return new Result("cannot open file " + dbgFile.AdditionalErrorMessage)
                    {Success = false};
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("header:");
            sb.Append(console.GetText());
            sb.AppendLine();
            sb.AppendLine("file list:");
            for (int i = 0; i < dbgFile.FileList.Count;i++)
            {
                var file = dbgFile.FileList[i];
                // Each file is numbered by its list index, starting at 0.
                sb.AppendFormat("file {0}: {1}", i, file.FileName);
                sb.AppendLine();
            }
            return new Result(sb.ToString());
        }
        #endregion
    }
}
