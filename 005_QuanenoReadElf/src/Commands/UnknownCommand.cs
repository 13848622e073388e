/*
 * Reports an unrecognized option by returning a failed Result whose text names the option string
 * passed to the constructor. The ELF file passed to Execute is ignored.
 */
using Quaneno.ElfFormat;

namespace Quaneno.ReadElf.Commands
{
    internal class UnknownCommand : IElfFileCommand
    {
        private readonly string command;

        public UnknownCommand(string s)
        {
            command = s;
        }

        #region IElfFileCommand Members

        public IResult Execute(ElfFile elfFile)
        {
            // Success is set to false through the object initializer after the Result is
            // constructed.
            return new Result("unknown option:"+command)
                       {
                           Success=false
                       };
        }

        #endregion
    }
}
