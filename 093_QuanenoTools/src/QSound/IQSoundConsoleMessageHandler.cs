namespace Quaneno.Tools.QSound
{
    /// <summary>
    /// Receives each file the sound tool reports back.
    /// </summary>
    interface IQSoundConsoleMessageHandler
    {
        void ReturnFile(QSoundConsoleReturnFile file);
    }
}
