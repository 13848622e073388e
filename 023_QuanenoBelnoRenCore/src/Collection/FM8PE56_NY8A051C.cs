/*
 * Reuses FM8PE54_NY8A051A for everything except the R table. RegisterF and RegisterS are not
 * overridden here, so they come from that class. The constructor forwards the move-register table,
 * register status and config to it unchanged.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// FM8PE56_NY8A051C controller code, all following code use the same rule.
    /// Chip type:D. OTP No.:0. Rev. Code:0524. Mask Code:051C
    /// </summary>
    internal class FM8PE56_NY8A051C : FM8PE54_NY8A051A
    {
        #region Internal Constructors

        /// <summary> Initializes an instance of <see cref="FM8PE56_NY8A051C" />. </summary>
        internal FM8PE56_NY8A051C(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        #endregion Internal Constructors

        #region Protected Properties

        /// <summary> 直接寻址 R </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Each read builds a new dictionary of new rule instances.
            get
            {
                // Differs from FM8PE56_NY8A051A's R table only at R8, which uses Rule_UnMove with
                // 0xD0 instead of Rule_Feeling_R8_Third with 208. 0xD0 equals 208, so only the
                // rule type changes, not the constant.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0, new Rule_UnMove(RegisterStatus, Config) },
                    { 1, new Rule_UnMove(RegisterStatus, Config) },
                    { 2, new Rule_UnMove(RegisterStatus, Config) },
                    { 3, new Rule_Feeling_R3(RegisterStatus, Config) },
                    { 4, new Rule_Feeling_R4(RegisterStatus, Config,192,true) },
                    { 5, new Rule_Move_R(MoveRegisterTable, RegisterStatus ,Config) },
                    { 6, new Rule_UnMove(RegisterStatus, Config) },
                    { 7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 8, new Rule_UnMove(RegisterStatus, Config,0xD0) },
                    { 9, new Rule_UnMove(RegisterStatus, Config,63) },
                    { 10, new Rule_UnMove(RegisterStatus, Config,3) },
                    { 11, new Rule_UnMove(RegisterStatus, Config,240) },
                    { 12, new Rule_Feeling_RC(RegisterStatus, Config,63,false) },
                    { 13, new Rule_Feeling_RD(RegisterStatus, Config,55,false) },
                    { 14, new Rule_Feeling_RE_Second(RegisterStatus, Config,7,false) },
                    { 15, new Rule_Feeling_RF(RegisterStatus, Config,183,false) },
                };
            }
        }

        #endregion Protected Properties
    }
}
