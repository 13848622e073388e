namespace Quaneno.Core
{
    /// <summary>
    /// Passes progress on to another handler one report at a time, so that handlers which are
    /// not thread-safe can take reports from parallel tasks. Without a handler nothing is passed
    /// on.
    /// </summary>
    public class ThreadSafeProgressHandler : IProgressHandler
    {
        private readonly object lockObj = new object();
        private readonly IProgressHandler handler;

        public ThreadSafeProgressHandler(IProgressHandler handler)
        {
            this.handler = handler;
        }

        public void ProgressChange(int progress)
        {
            lock (lockObj)
            {
                handler?.ProgressChange(progress);
            }
        }

        public void ProgressChange(int progress, object userState)
        {
            lock (lockObj)
            {
                handler?.ProgressChange(progress, userState);
            }
        }
    }
}
