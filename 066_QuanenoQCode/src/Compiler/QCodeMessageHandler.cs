namespace Quaneno.QCode.Compiler
{
    using Quaneno.Core;

    /// <summary>
    /// Method delegate to output data as message information
    /// </summary>
    public delegate void QCodeMessageEventHandler(ITextLocation location, MessageSeverity severity, string message);
    /// <summary>
    /// Method delegate to process messages received in compile control
    /// </summary>
    internal delegate void QCodeMessageHandler(QCodeMessage msg);
}
