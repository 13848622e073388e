using System.Collections.Generic;

namespace Quaneno.Tools.DALSAFEN_NX1
{
    /// <summary>
    /// File structure information read from a COC xml file. A failed read gives the default value,
    /// whose lists are null.
    /// </summary>
    public struct NDS32CocInfo
    {
        /// <summary>
        /// Functions of the jump table, in file order.
        /// </summary>
        public List<string> JumpTable;

        /// <summary>
        /// OTP functions that XIP code calls.
        /// </summary>
        public List<string> OtpFuncCalledByXip;
    }
}
