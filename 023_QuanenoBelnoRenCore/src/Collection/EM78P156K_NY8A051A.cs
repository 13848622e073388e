/*
 * Defines a full conversion definition that derives directly from AbstractConversionDefinition and
 * overrides the RegisterR, RegisterF and RegisterS tables, each keyed by bytes 0 through 15. Move
 * rules receive MoveRegisterTable together with RegisterStatus and Config. The other rules receive
 * RegisterStatus and Config and, in most cases, a byte constant and a bool. Because every table is
 * an expression-bodied property, each read builds a new dictionary with new rule instances, so no
 * rule object is shared between two reads of the same table.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// The layout is identical to EM78P156K_NY8A050D except at two keys: RegisterR key 15 passes
    /// 0xB7 instead of 0xFF, and RegisterF key 12 passes 0xFF instead of 0x37.
    /// </summary>
    internal class EM78P156K_NY8A051A : AbstractConversionDefinition
    {
        /// <summary>
        /// Passes the move table, status map and config to the base constructor unchanged. Every
        /// rule created below depends on them through the inherited properties.
        /// </summary>
        internal EM78P156K_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
                                    Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) 
                                    : base(moveRegisterTable, registerStatus, config) { }

        #region 레지스터별 변환 규칙

        /// <summary>
        /// Rule_UnMove with 0xFF covers keys 0, 1, 2 and 6. Key 3 uses the R3 rule with 0xFF, key 4
        /// uses the R4 rule with 0xC0 and true, and key 15 uses the RF rule with 0xB7. The nine
        /// keys 5 and 7 through 14 use Rule_Move_R.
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
                {15, new Rule_Elan_RF(RegisterStatus, Config, 0xB7, false) }
            };

        /// <summary>
        /// Rule_Move_F covers keys 0 to 5 and 7 to 9. Keys 6, 10 and 12 all use Rule_UnMove with
        /// 0xFF. Key 11 uses FB_Third with no constant, key 13 uses FD with 0x3F, key 14 uses FE
        /// with 0x2F and true, and key 15 uses FF_First.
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
                {12, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {13, new Rule_Elan_FD_Second(RegisterStatus, Config, 0x3F, false) },
                {14, new Rule_Elan_FE_First(RegisterStatus, Config, 0x2F, true) },
                {15, new Rule_Elan_FF_First(RegisterStatus, Config) }
            };
        /// <summary>
        /// All sixteen keys map to a separate Rule_Move_S instance built from the same three
        /// inherited members.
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
