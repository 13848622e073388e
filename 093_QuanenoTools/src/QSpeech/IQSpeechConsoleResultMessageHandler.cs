namespace Quaneno.Tools.QSpeech
{
    /// <summary>
    /// Receives the speech tool's result lines.
    /// </summary>
    interface IQSpeechConsoleResultMessageHandler
    {
        void ResultMessage(QSpeechConsoleResultMessage msg);
    }
}
