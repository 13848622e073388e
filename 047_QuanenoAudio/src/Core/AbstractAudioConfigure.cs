/*
 * Shared base for audio operations that carries their cancellation and progress. Token comes from
 * a source linked to the caller's token, and each report sent through TotalProgress is raised as a
 * ProgressChange event with this object as sender.
 */
using System;
using System.Threading;

namespace Quaneno.Audio.Core
{
    public abstract class AbstractAudioConfigure
    {
        public event EventHandler<System.ComponentModel.ProgressChangedEventArgs> ProgressChange;
        internal Quaneno.Core.RelayProgressHandler TotalProgress { get; }
        private CancellationTokenSource CancellationTokenSource { get; }

        public CancellationToken Token => CancellationTokenSource.Token;
        
        public AbstractAudioConfigure(CancellationToken cancellationToken = new CancellationToken())
        {
            // A linked source is cancelled when the caller's token is cancelled, but Cancel here
            // does not cancel the caller's token.
            CancellationTokenSource =
                CancellationTokenSource.CreateLinkedTokenSource(new[] { cancellationToken });
            TotalProgress = new Quaneno.Core.RelayProgressHandler(delegate(int progress, object state)
            {
                this.ProgressChange?.Invoke(this, new System.ComponentModel.ProgressChangedEventArgs(progress, state));
            });
        }

        public void Cancel()
        {
            CancellationTokenSource.Cancel();
        }
    }
}
