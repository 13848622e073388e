using System.Threading;
using Quaneno.Core;

namespace Quaneno.Signal.Core
{
    /// <summary>
    /// Logic analyzer file(.la) reading configuration. 
    /// </summary>
    public class LogicAnalyzerFileReadConfigure : SignalReadConfigure
    {
        /// <summary>
        /// The file type of logic analysis file(.la).
        /// </summary>
        public override FileType FileType
        {
            // The setter ignores its value, so this configuration always reports CSV_SECOND.
            get => FileType.CSV_SECOND;
            set { }
        }

        /// <summary>
        /// Samples per second
        /// </summary>
        internal int SamplesPerSecond { get; } = 1000;

        /// <summary>
        /// Logic analyzer file reading configuration.
        /// </summary>
        public LogicAnalyzerFileReadConfigure(int samplesPerSecond = 1000, CancellationToken cancellationToken = default)
            : base(cancellationToken)
        {
            // Unlike the blanking configuration, the rate can only be set here, and it is not
            // range-checked.
            SamplesPerSecond = samplesPerSecond;
        }
    }
}
