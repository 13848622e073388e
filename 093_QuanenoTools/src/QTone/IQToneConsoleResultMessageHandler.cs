namespace Quaneno.Tools.QTone
{
    /// <summary>
    /// Receives the tone tool's result lines.
    /// </summary>
    interface IQToneConsoleResultMessageHandler
    {
        void ResultMessage(QToneConsoleResultMessage msg);
    }
}
