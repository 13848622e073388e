/*
 * Concrete NXP encoding settings whose output type is VNX. The base constructor first stores path,
 * factor, split and EQ; then any factor that VoiceEncodingFactorFactory does not support for the
 * VmusicIC_or_RIP series with VNX output is rejected with an exception. Only after that check is
 * the sample bit width stored, Bit4 by default.
 */
using Quaneno.Core;
using Quaneno.Audio.Encode.Factory;
namespace Quaneno.Audio.Encode
{
    public class NXPEncodingConfigure : AbstractNXPEncodingConfigure
    {
        public NXPEncodingConfigure(string filePath, SmapleBitType smapleBit = (SmapleBitType.Bit4), VoiceEncodingFactor factor = (VoiceEncodingFactor.Factor6), bool split = false, string noiseFilterEq = NoiseFilterEqType.DB30)
            : base(filePath, factor, split, noiseFilterEq)
        {
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(Quaneno.Core.New.ChipSeries.VmusicIC_or_RIP, factor, this.TargetFileType))
            {
                throw new System.Exception("set factor not support this function.");
            }
            this.SmapleBit = smapleBit;
        }

        sealed override internal TargetFileType TargetFileType { get { return TargetFileType.VNX; } }

        public SmapleBitType SmapleBit { get; private set; }
    }
}
