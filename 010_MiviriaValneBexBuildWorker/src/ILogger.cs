namespace Miviria.ValneBex.BuildWorker
{
    /// <summary>
    /// Receives the events of a build: Initialize subscribes it to the build's event source.
    /// </summary>
    public interface ILogger
    {
        void Initialize(EventSource eventSource);
    }
}
