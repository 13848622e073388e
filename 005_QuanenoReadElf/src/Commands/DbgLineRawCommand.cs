/*
 * Dumps the raw line-number decoding messages a .dbg reader emits under categories starting with
 * "lns". This includes "lns-addr" text, which BufferedVerboseOutput writes without a line break.
 */
using Quaneno.Core;
using Quaneno.QFile;

namespace Quaneno.ReadElf.Commands
{
    class DbgLineRawCommand : IDbgFileCommand
    {
        #region IDbgFileCommand Members

        public IResult Execute(string filename)
        {
            var console = new BufferedVerboseOutput("lns");
            var dbgFile = NyasmDbgReader.Read(filename, console);
            if (!dbgFile.Success)
            {
                return new Result("cannot open file " + dbgFile.AdditionalErrorMessage) { Success = false };
            }
            return new Result("line number table:\r\n" + console.GetText());
        }
        #endregion
    }
}
