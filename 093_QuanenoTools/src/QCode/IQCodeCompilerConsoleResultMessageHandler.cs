namespace Quaneno.Tools.QCode
{
    /// <summary>
    /// Receives the compiler's "resultmessage" lines with the ROM sizes.
    /// </summary>
    interface IQCodeCompilerConsoleResultMessageHandler
    {
        void Result(QCodeConsoleResultMessage msg);
    }
}
