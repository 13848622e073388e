using System;
using System.Threading;
using Quaneno.Core;

namespace Quaneno.Audio.Encode.NY4
{
    /// <summary>
    /// Synthesis of the 4-bit mode for voices with software QIO (the counterpart of
    /// Synthesize5BitWithQIO). Its packing of the QIO data into the 4-bit stream is not part of
    /// this source, so such voices cannot be encoded here.
    /// </summary>
    class Synthesize4BitWithQIO : AbstractSynthesize
    {
        internal override bool Synthesize(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, bool bInterpolation, IOutputStreamProvider outputStreamProvider, CancellationToken cancellationToken)
        {
            throw new NotSupportedException("The NY4 4-bit synthesis with QIO is not part of this library.");
        }
    }
}
