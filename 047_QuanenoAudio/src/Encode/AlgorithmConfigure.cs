/*
 * Holds the cancellation and progress plumbing for an algorithm run. Token is cancelled by either
 * Cancel or the token passed to the constructor, and progress reported to TotalProgress is raised
 * again as ProgressChange with this object as the sender.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace Quaneno.Audio.Encode
{
    public class AlgorithmConfigure
    {
        public AlgorithmConfigure(CancellationToken cancellationToken = default)
        {

            CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            TotalProgress = new Quaneno.Core.RelayProgressHandler((progress, state) =>
            {
                ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state));
            });

        }
        private CancellationTokenSource CancellationTokenSource { get; }

        public event EventHandler<ProgressChangedEventArgs> ProgressChange;

        public CancellationToken Token => CancellationTokenSource.Token;

        internal Quaneno.Core.RelayProgressHandler TotalProgress { get; }

        public void Cancel() => CancellationTokenSource.Cancel();
    }
}
