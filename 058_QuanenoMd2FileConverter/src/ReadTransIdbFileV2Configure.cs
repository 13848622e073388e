/*
 * Holds cancellation and progress reporting for a read or translation job. The internal token
 * source is linked to the caller's token, so both Cancel and cancellation of the caller's token
 * cancel Token. TotalProgress forwards each report to the ProgressChange event, with this object
 * as sender.
 */
using System;
using System.Threading;
using System.ComponentModel;

using Quaneno.Core;

namespace Quaneno.Md2FileConverter
{
    public class ReadTransIdbFileV2Configure
    {
        public event EventHandler<ProgressChangedEventArgs> ProgressChange;

        public ReadTransIdbFileV2Configure(CancellationToken cancellationToken = default)
        {
            this.CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // With no ProgressChange subscribers, reports are dropped.
            this.TotalProgress = new RelayProgressHandler((progress, state) =>
                                                          {
                                                              ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state));
                                                          });
        }

        internal RelayProgressHandler TotalProgress { get; }

        private CancellationTokenSource CancellationTokenSource { get; }

        public CancellationToken Token => this.CancellationTokenSource.Token;

        public void Cancel()
        {
            this.CancellationTokenSource.Cancel();
        }
    }
}
