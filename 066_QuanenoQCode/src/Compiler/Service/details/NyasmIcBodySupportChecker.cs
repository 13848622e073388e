using System;
using System.Linq;
using Quaneno.Assembly;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Service.details
{
    /// <summary>
    /// Whether the assembler supports a body, from the chips it lists.
    /// </summary>
    internal class NyasmIcBodySupportChecker : IIcBodySupportChecker
    {
        /// <summary>
        /// The support type the assembler gives the body; NotSupport for a body it does not list,
        /// Unknown when its list cannot be read.
        /// </summary>
        public IcSupportType GetSupportStatus(MaskRomId body)
        {
            IcSupportSituation[] chips;
            try
            {
                chips = AssemblyManager.GetAvailableChips();
            }
            catch (Exception)
            {
                return IcSupportType.Unknown;
            }
            var found = chips.Where(o => o.MaskId == body).ToArray();
            return found.Length == 0 ? IcSupportType.NotSupport : found[0].SupportType;
        }
    }
}
