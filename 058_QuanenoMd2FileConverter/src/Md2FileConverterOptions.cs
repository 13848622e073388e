/*
 * Carries the output, listing, check, progress and cancellation settings for one conversion;
 * progress reported through TotalProgress is raised as the public ProgressChange event.
 */
using Quaneno.Core;
using System;
using System.ComponentModel;
using System.Threading;

namespace Quaneno.Md2FileConverter
{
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

            // The linked source is cancelled when the caller's token is, and Cancel affects only
            // this source, not the caller's.
            CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // The relay raises the event with these options as sender; with no subscribers nothing
            // happens.
            TotalProgress = new RelayProgressHandler((progress, state) =>
            {
                ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state));
            });
        }

        /// <summary>
        /// Options whose output goes to the folder set in OutputPath.
        /// </summary>
        public Md2FileConverterOptions()
            : this(null)
        {
        }

        private string _outputPath;

        /// <summary>
        /// The output folder; setting it writes the output files under that folder.
        /// </summary>
        public string OutputPath
        {
            get { return _outputPath; }
            // Each set replaces OutputStreamProvider with a file provider rooted at the new value,
            // overriding any provider given to the constructor.
            set
            {
                _outputPath = value;
                OutputStreamProvider = new FileOutputStreamProvider(value);
            }
        }

        public IOutputStreamProvider OutputStreamProvider { get; private set; }
        public bool Check { get; set; }
        public bool Listing { get; set; }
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
