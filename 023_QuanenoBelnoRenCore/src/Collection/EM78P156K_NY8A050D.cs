/*
 * Defines a full conversion definition that derives directly from AbstractConversionDefinition and
 * supplies three override tables, RegisterR, RegisterF and RegisterS, each mapping byte keys 0
 * through 15 to an IConvertRule. Every rule is built from the inherited RegisterStatus and Config,
 * and the move rules also take MoveRegisterTable, so all three tables work against the state
 * passed to the constructor. Each table is an expression-bodied property, so every access builds a
 * new dictionary and new rule objects instead of returning a cached one.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// The R and S tables match EM78P156K_NY8A051A entry for entry. The F tables differ only at key
    /// 12, which is 0x37 here and 0xFF there, and the R tables differ only at key 15, which is 0xFF
    /// here and 0xB7 there.
    /// </summary>
    internal class EM78P156K_NY8A050D : AbstractConversionDefinition
    {
        /// <summary>
        /// Adds nothing of its own. The three arguments go unchanged to the base, and the rules
        /// below read them back through the inherited members.
        /// </summary>
        internal EM78P156K_NY8A050D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
                                    Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) 
                                    : base(moveRegisterTable, registerStatus, config) { }

        #region 레지스터별 변환 규칙

        /// <summary>
        /// Keys 0, 1, 2 and 6 use Rule_UnMove with 0xFF. Keys 3, 4 and 15 use the R3, R4 and RF
        /// rules, and R4 is the only one of these passed true. Keys 5 and 7 through 14 use
        /// Rule_Move_R, nine move entries in all.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => 
            new Dictionary<byte, IConvertRule>()
            {
                {0, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {1, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {2, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {3, new Rule_Elan_R3(RegisterStatus, Config, 0xFF, false) },
                {4, new Rule_Elan_R4(RegisterStatus, Config, 0xC0, true) },
                {5, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {6, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {8, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {9, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {10, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {11, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {12, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {13, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {14, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {15, new Rule_Elan_RF(RegisterStatus, Config, 0xFF, false) }
            };

        /// <summary>
        /// Nine keys, 0 to 5 and 7 to 9, use Rule_Move_F. Keys 6 and 10 use Rule_UnMove with 0xFF,
        /// and key 12 uses it with 0x37. Key 11's FB_Third rule takes no byte constant, and key 14
        /// is the only F entry passed true.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF =>
            new Dictionary<byte, IConvertRule>()
            {
                {0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {3, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {5, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {6, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {9, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {10, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {11, new Rule_Elan_FB_Third(RegisterStatus, Config) },
                {12, new Rule_UnMove(RegisterStatus, Config, 0x37) },
                {13, new Rule_Elan_FD_Second(RegisterStatus, Config, 0x3F, false) },
                {14, new Rule_Elan_FE_First(RegisterStatus, Config, 0x2F, true) },
                {15, new Rule_Elan_FF_First(RegisterStatus, Config) }
            };
        /// <summary>
        /// Every key from 0 through 15 gets its own Rule_Move_S, so no S entry here is built with a
        /// fixed byte constant.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS =>
            new Dictionary<byte, IConvertRule>()
            {
                {0, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {1, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {2, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {3, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {4, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {5, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {6, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {7, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {8, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {9, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {10, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {11, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {12, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {13, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {14, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {15, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }
            };
        #endregion
    }
}
