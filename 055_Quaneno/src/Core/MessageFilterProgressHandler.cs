namespace Quaneno.Core
{
    /// <summary>
    /// Passes only the progress on to another handler and drops the user state (the message) of
    /// each report, e.g. the log lines of a tool run inside a larger job. Without a handler
    /// nothing is passed on.
    /// </summary>
    public class MessageFilterProgressHandler : IProgressHandler
    {
        private readonly IProgressHandler handler;

        public MessageFilterProgressHandler(IProgressHandler handler)
        {
            this.handler = handler;
        }

        public void ProgressChange(int progress)
        {
            handler?.ProgressChange(progress);
        }

        public void ProgressChange(int progress, object userState)
        {
            handler?.ProgressChange(progress);
        }
    }
}
