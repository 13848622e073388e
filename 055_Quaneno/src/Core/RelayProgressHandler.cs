using System;

namespace Quaneno.Core
{
    /// <summary>
    /// Hands every progress change to a delegate, with the user state (null when there is none).
    /// </summary>
    public class RelayProgressHandler : IProgressHandler
    {
        private readonly Action<int, object> progressChanged;

        public RelayProgressHandler(Action<int, object> progressChanged)
        {
            this.progressChanged = progressChanged;
        }

        public void ProgressChange(int progress)
        {
            progressChanged?.Invoke(progress, null);
        }

        public void ProgressChange(int progress, object userState)
        {
            progressChanged?.Invoke(progress, userState);
        }
    }
}
