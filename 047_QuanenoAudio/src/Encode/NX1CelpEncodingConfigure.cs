using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;
using System.Threading;
using System.Xml.Linq;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Provide nx1 CELP encoding configure
    /// </summary>
    public class NX1CelpEncodingConfigure : AbstractNX1EncodingConfigure
    {
        /// <summary>
        /// Gets the target file type
        /// </summary>
        internal sealed override TargetFileType TargetFileType => TargetFileType.CELP;
        /// <summary>
        /// Gets a value indicating whether the input file DC component will be removed before encoding
        /// </summary>
        public override bool RemoveDC => false;
        /// <summary>
        /// Gets a value indicating whether the silence data can be removed during the encoding process
        /// </summary>
        public override bool Silence => false;

        /// <summary>
        /// Initializes a new instance of the NX1CelpEncodingConfigure class by assigning the specified values to the properties.
        /// </summary>
        /// <remarks>Factor set invalid item;Software QioConfigure set invalid item.</remarks>
        public NX1CelpEncodingConfigure(string filePath, bool split = false, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LevelDefault3rd, bool hasHeader = true, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default, byte[] globalVoiceEncodingConfigure = null)
            : base(filePath, VoiceEncodingFactor.Invalid, split, noiseFilterEq, noiseFilterEqValue, hasHeader, globalVoiceEncodingConfigure, new QioConfigure(false), outputStreamProvider ?? new DefaultFileOutputStreamProvider(filePath), cancellationToken)
        {
        }
        /// <summary>
        /// Initializes a new instance of the NX1CelpEncodingConfigure class by assigning the specified values to the properties.
        /// </summary>
        /// <remarks>Factor set invalid item;Software QioConfigure set invalid item.</remarks>
        public NX1CelpEncodingConfigure(IRawAudioSource source, bool split = false, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.LevelDefault3rd, bool hasHeader = true, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default, byte[] globalVoiceEncodingConfigure = null)
            : base(source, VoiceEncodingFactor.Invalid, split, noiseFilterEq, noiseFilterEqValue, hasHeader, globalVoiceEncodingConfigure, new QioConfigure(false), outputStreamProvider, cancellationToken)
        {
        }

        /// <summary>
        /// Accepts every Config element. CELP takes no options from the global document.
        /// </summary>
        internal override bool SubAnalyzeConfigure(XElement element)
        {
            return true;
        }
    }
}
