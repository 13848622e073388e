namespace Quaneno.Core
{
    /// <summary>
    /// Passes progress on to another handler once per value: a report whose progress equals the
    /// last one passed on is dropped, unless it carries a user state. This keeps a worker that
    /// reports often from flooding a progress dialog. Without a handler nothing is passed on.
    /// </summary>
    public class OnceProgressHandler : IProgressHandler
    {
        private readonly object lockObj = new object();
        private readonly IProgressHandler handler;
        private int last = int.MinValue;

        public OnceProgressHandler(IProgressHandler handler)
        {
            this.handler = handler;
        }

        public void ProgressChange(int progress)
        {
            if (IsNew(progress, null))
            {
                handler?.ProgressChange(progress);
            }
        }

        public void ProgressChange(int progress, object userState)
        {
            if (IsNew(progress, userState))
            {
                handler?.ProgressChange(progress, userState);
            }
        }

        private bool IsNew(int progress, object userState)
        {
            lock (lockObj)
            {
                if (progress == last && userState == null)
                {
                    return false;
                }
                last = progress;
                return true;
            }
        }
    }
}
