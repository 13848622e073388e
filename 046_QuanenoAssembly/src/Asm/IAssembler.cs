using System;
using System.Collections.Generic;
using Quaneno.Assembly.Asm.NY45.Instructions;
using Quaneno.Assembly.Asm.Messages;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly.Asm
{
    public delegate void AssemblyMessageHandler(IAsmMessage message);
    public delegate void AssemblyProgressHandler(string currentFileName, int lineCount, double percentage);

    /// <summary>
    /// NOTHING follows WARNING and takes the value 2. Error and Warning are the same values under
    /// the names the command-line tool uses.
    /// </summary>
    public enum AsmMsgSeverity
    {
        ERROR = 0,
        WARNING = 1,
        NOTHING,
        Error = ERROR,
        Warning = WARNING
    }

    public interface IAsmMessage
    {
        AsmMsgSeverity Severity { get; }
        MessageCode Code { get; }
        String Message { get; }
        /// <summary>
        /// A message can point to several locations, for example both the use site and the macro
        /// definition.
        /// </summary>
        IList<LineNumber> Locations { get; }
        String ListingMessage { get; }
        String GetOneLineMessage();
    }

    internal interface IAssemblerImpl
    {
        AssemblyResult Execute(AsmConfigImp config);
    }
}
