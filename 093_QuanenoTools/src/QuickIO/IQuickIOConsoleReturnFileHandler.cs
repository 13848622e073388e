namespace Quaneno.Tools.QuickIO
{
    /// <summary>
    /// Receives each file the IO tool reports back.
    /// </summary>
    interface IQuickIOConsoleReturnFileHandler
    {
        void ReturnFile(QuickIOConsoleReturnFile file);
    }
}
