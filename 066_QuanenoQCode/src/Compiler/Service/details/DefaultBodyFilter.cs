using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Service.details
{
    /// <summary>
    /// Accepts the bodies the assembler supports; hidden and unreleased ones only when asked to.
    /// </summary>
    public class DefaultBodyFilter : IBodyFilter
    {
        public bool SupportsBody(MaskRomId id, bool ignore_hidden_flag)
        {
            var status = new NyasmIcBodySupportChecker().GetSupportStatus(id);
            if (status == IcSupportType.NotSupport || status == IcSupportType.Unknown)
            {
                return false;
            }
            return ignore_hidden_flag || (status != IcSupportType.Hidden && status != IcSupportType.NotOpen);
        }
    }
}
