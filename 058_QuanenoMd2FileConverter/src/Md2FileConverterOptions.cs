using Quaneno.Core;
using System;
using System.ComponentModel;
using System.Threading;

namespace Quaneno.Md2FileConverter
{
    /// <summary>
    /// Settings for one conversion: output target, listing and check flags, cancellation and
    /// progress relay.
    /// </summary>
    public class Md2FileConverterOptions
    {
        public Md2FileConverterOptions(IOutputStreamProvider outputStreamProvider,
            bool listing = false,
            bool check = false,
            CancellationToken cancellationToken = default)
        {
            OutputStreamProvider = outputStreamProvider;
            Listing = listing;
            Check = check;

            // A linked source lets Cancel() stop this run while still honouring the caller's
            // token.
            CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // Progress from the whole run is re-raised as the ProgressChange event, with the
            // options object as sender.
            TotalProgress = new RelayProgressHandler((progress, state) =>
            {
                ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state));
            });
        }

        public IOutputStreamProvider OutputStreamProvider { get; }
        internal bool Check { get; }
        public bool Listing { get; }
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
