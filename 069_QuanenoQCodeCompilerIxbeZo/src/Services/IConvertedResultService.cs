/*
 * Holds converted results: voice infos keyed by label, one Mdb info and one Spi info, each read
 * back by a matching getter.
 */
using Quaneno.QCode.Compiler.IxbeZo.Infos;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IConvertedResultService
    {
        void Set(string label, IConvertedVoiceInfo info);
        void Set(IConvertedMdbInfo info);
        void Set(IConvertedSpiInfo info);
        IConvertedVoiceInfo GetVoiceInfo(string label);
        IConvertedSpiInfo GetSpiInfo();
        IConvertedMdbInfo GetMdbInfo();
    }
}
