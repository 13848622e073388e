/*
 * Holds the options for one in-system programming run, plus a cancellation source linked to the
 * caller's token, so either that token or Cancel stops work that watches Token. Progress sent
 * through TotalProgress is raised as ProgressChange, with this object as the sender.
 */
using Quaneno.Core;
using System;
using System.ComponentModel;
using System.Threading;

namespace Quaneno.USBClassLibrary
{
    public class InSystemProgramingConfigure
    {
        public InSystemProgramingConfigure(CancellationToken cancellationToken)
        {
            // Cancelling through this linked source does not cancel the caller's own token.
            CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            TotalProgress = new RelayProgressHandler((progress, state) =>
            {
                ProgressChange?.Invoke(this,new ProgressChangedEventArgs(progress, state));
            });
        }
        public bool Protect { get; set; } = true;
        public bool Offline { get; set; }

        public event EventHandler<ProgressChangedEventArgs> ProgressChange;

        internal RelayProgressHandler TotalProgress { get; }
        private CancellationTokenSource CancellationTokenSource { get; }
        public CancellationToken Token => CancellationTokenSource.Token;

        public void Cancel()
        {
            CancellationTokenSource.Cancel();
        }
    }
}
