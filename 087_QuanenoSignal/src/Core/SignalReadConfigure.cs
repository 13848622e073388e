/*
 * Read options shared with a reader. The linked token source means cancelling either the caller's
 * token or Cancel stops the read. TotalProgress forwards reports to the ProgressChange event.
 */
namespace Quaneno.Signal.Core
{
    using System;
    using System.Threading;
    using System.ComponentModel;
    using Quaneno.Core;

    public class SignalReadConfigure
    {
        public event EventHandler<ProgressChangedEventArgs> ProgressChange;

        public SignalReadConfigure(CancellationToken cancellationToken = default(CancellationToken))
        {
            this.CancellationTokenSource =
                CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            this.TotalProgress = new RelayProgressHandler((progress, state) =>
            this.ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state)));
        }

        public virtual FileType FileType { get; set; } = FileType.Unknown;

        /// <summary>
        /// Defaults to true, so QuanenoPastRiffFileReader closes even a caller-supplied stream
        /// unless this is set false.
        /// </summary>
        public bool ReleaseStream { get; set; } = true;

        internal RelayProgressHandler TotalProgress { get; }

        private CancellationTokenSource CancellationTokenSource { get; }

        public CancellationToken Token => this.CancellationTokenSource.Token;

        public void Cancel()
        {
            this.CancellationTokenSource.Cancel();
        }
    }
}
