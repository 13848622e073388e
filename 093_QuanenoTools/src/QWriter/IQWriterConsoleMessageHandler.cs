namespace Quaneno.Tools.QWriter
{
    /// <summary>
    /// Receives the writer's error and warning lines and its progress lines.
    /// </summary>
    interface IQWriterConsoleMessageHandler
    {
        void Message(QWriterReturnMessage message);

        void Progress(QWriterConsoleProgress progress);
    }
}
