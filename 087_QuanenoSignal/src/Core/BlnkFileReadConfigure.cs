using System.Threading;
using Quaneno.Core;

namespace Quaneno.Signal.Core
{
    /// <summary>
    /// Blanking file(.dl) reading configuration. 
    /// </summary>
    public class BlnkFileReadConfigure : SignalReadConfigure
    {
        /// <summary>
        /// The file type of blanking file(.dl).
        /// </summary>
        public override FileType FileType
        {
            get => FileType.BLNK;
            // The setter ignores its value, so this configuration always reports BLNK.
            set { }
        }

        /// <summary>
        /// Samples per second
        /// </summary>
        public int SamplesPerSecond { get; set; } = 1000;

        /// <summary>
        /// Blanking file reading configuration.
        /// </summary>
        /// <param name="samplesPerSecond">samples per second</param>
        /// <param name="cancellationToken">cancellation token</param>
        public BlnkFileReadConfigure(int samplesPerSecond = 1000, CancellationToken cancellationToken = default)
            : base(cancellationToken)
        {
            // The value is stored unchecked; zero or negative rates are accepted as given.
            SamplesPerSecond = samplesPerSecond;
        }
    }
}
