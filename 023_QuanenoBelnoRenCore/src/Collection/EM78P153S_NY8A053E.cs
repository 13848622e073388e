/*
 * Defines a conversion definition that keeps everything from EM78P153S_NY8A053A except its
 * RegisterF table, which maps byte keys 0 through 15 to IConvertRule objects.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Only RegisterF is overridden here, so every other member comes unchanged from
    /// EM78P153S_NY8A053A.
    /// </summary>
    internal class EM78P153S_NY8A053E : EM78P153S_NY8A053A
    {
        /// <summary>
        /// Forwards the move table, status map and config unchanged to the base constructor and
        /// adds no state of its own.
        /// </summary>
        internal EM78P153S_NY8A053E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
                                    Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) 
                                    : base(moveRegisterTable, registerStatus, config) { }

        #region 레지스터별 변환 규칙

        /// <summary>
        /// Each read creates a new dictionary of sixteen new rules. Keys 5, 6 and 12 use
        /// Rule_UnMove with 0xFF, keys 11, 13, 14 and 15 use the FB, FD, FE and FF rules with the
        /// constants shown, and the remaining nine keys use Rule_Move_F.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF =>
            new Dictionary<byte, IConvertRule>()
            {
                {0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {3, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {5, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {6, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {9, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {10, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {11, new Rule_Elan_FB_Second(RegisterStatus, Config, 0x77, false) },
                {12, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {13, new Rule_Elan_FD_Second(RegisterStatus, Config, 0xF7, false) },
                {14, new Rule_Elan_FE_First(RegisterStatus, Config, 0xD3, false) },
                {15, new Rule_Elan_FF_First(RegisterStatus, Config) }
            };
        #endregion
    }
}
