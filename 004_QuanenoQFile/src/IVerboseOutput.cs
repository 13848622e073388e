namespace Quaneno.QFile
{
    /// <summary>
    /// Sink for the readers' debug messages, each under a category such as "header" or "lns".
    /// </summary>
    public interface IVerboseOutput
    {
        void Verbose(string category, string message);

        void Verbose(string category, string messageFormat, params object[] args);
    }
}
