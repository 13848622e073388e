namespace Quaneno.Tools.QCode
{
    /// <summary>
    /// Receives the compiler's "message" and "err_message" lines.
    /// </summary>
    interface IQCodeCompilerConsoleMessageHandler
    {
        void Message(QCodeConsoleMessage message);
    }
}
