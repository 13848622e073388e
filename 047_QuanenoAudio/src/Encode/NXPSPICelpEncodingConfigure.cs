/*
 * CELP settings for NXP SPI encoding: the factor is always Unknow, and the constructor throws
 * unless VoiceEncodingFactorFactory accepts Unknow for the VmusicIC_or_RIP series with CELP
 * output.
 */
using Quaneno.Core;
using Quaneno.Audio.Encode.Factory;

namespace Quaneno.Audio.Encode
{
    public class NXPSPICelpEncodingConfigure : AbstractNXPSPIEncodingConfigure
    {
        public NXPSPICelpEncodingConfigure(string filePath)
            : base(filePath, VoiceEncodingFactor.Unknow)
        {
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(Quaneno.Core.New.ChipSeries.VmusicIC_or_RIP, VoiceEncodingFactor.Unknow, this.TargetFileType))
            {
                throw new System.Exception("set factor not support this function.");
            }
        }
        sealed override internal TargetFileType TargetFileType { get { return TargetFileType.CELP; } }
    }
}
