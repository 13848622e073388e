using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// What an envelope conversion needs besides its points: the wave mode of the sample, where the
    /// envelope is written, and the firmware envelope timing.
    /// </summary>
    internal class EnvConfigure
    {
        internal EnvConfigure(SourceWaveMode sourceWaveMode, ChangeNameOutputStreamProvider outputStreamProvider, double envelopeServiceTime, double envelopeDecayTime)
        {
            this.SourceWaveMode = sourceWaveMode;
            this.OutputStreamProvider = outputStreamProvider;
            this.EnvelopeTimeBase = envelopeServiceTime;
            this.EnvelopeDecayTime = envelopeDecayTime;
        }

        internal SourceWaveMode SourceWaveMode { get; }

        internal ChangeNameOutputStreamProvider OutputStreamProvider { get; }

        /// <summary>
        /// Milliseconds between two envelope steps of the firmware; point times are divided by it.
        /// </summary>
        internal double EnvelopeTimeBase { get; }

        /// <summary>
        /// Milliseconds a head-only sample takes to fade out when it has no release.
        /// </summary>
        internal double EnvelopeDecayTime { get; }
    }
}
