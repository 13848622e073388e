/*
 * Base for NXP SPI encoding settings: it forwards the path and factor to
 * AbstractSPIEncodingConfigure with CancellationToken.None, so these settings carry no
 * cancellation, and it leaves TargetFileType to subclasses.
 */
using System.Threading;
using Quaneno.Core;
using Quaneno.Audio.Encode.Factory;
namespace Quaneno.Audio.Encode
{
    abstract public class AbstractNXPSPIEncodingConfigure : AbstractSPIEncodingConfigure
    {
        protected AbstractNXPSPIEncodingConfigure(string filePath, VoiceEncodingFactor factor)
            : base(filePath, factor, CancellationToken.None)
        {
        }

        abstract internal TargetFileType TargetFileType { get; }
    }
}
