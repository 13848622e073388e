/*
 * Defines the R, F and S rule tables, each keyed 0 through 15, for a conversion built on
 * AbstractConversionDefinition, mixing Rule_Move_*, Rule_UnMove and Rule_Elan_* rules. Each
 * property getter returns a newly built dictionary whose rules are constructed from the inherited
 * MoveRegisterTable, RegisterStatus and Config at the time of the read. The S table here is made
 * entirely of Rule_Move_S, unlike the two AM8EB157X definitions, which move at most two S keys.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;


namespace Quaneno.BelnoRen.Core.Collection
{
    internal class EM78P153K_NY8A050D : AbstractConversionDefinition
    {
        /// <summary>
        /// This constructor is internal, where the AM8EB157X constructors are public; it only
        /// forwards its arguments to the base.
        /// </summary>
        internal EM78P153K_NY8A050D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Keys 5 and 7 through 14 are Rule_Move_R, while key 6 between them stays Rule_UnMove.
        /// Keys 3, 4 and 15 use Rule_Elan_R3, Rule_Elan_R4 and Rule_Elan_RF with 0x7F, 0xC0 and
        /// 0xFF, and key 4 alone passes a fourth argument, true.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                return new Dictionary<byte, IConvertRule>
                {
                    {0,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {1,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {2,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {3,new Rule_Elan_R3(RegisterStatus,Config,0x7F) },
                    {4,new Rule_Elan_R4(RegisterStatus,Config,0xC0,true) },
                    {5,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {6,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {7,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {8,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {9,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {10,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {11,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {12,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {13,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {14,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {15,new Rule_Elan_RF(RegisterStatus,Config,0xFF) },
                };
            }
        }

        /// <summary>
        /// Ten keys (0-5 and 7-10) are Rule_Move_F and take MoveRegisterTable. Key 6 is Rule_UnMove
        /// with Rule_UnMove.FF, and key 12 is Rule_UnMove with 0x37. Keys 11, 13, 14 and 15 use the
        /// Rule_Elan_*_First rules, and of these only key 14's takes an extra value, 0xC0.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                return new Dictionary<byte, IConvertRule>
                {
                    {0,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {1,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {2,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {3,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {4,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {5,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {6,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {7,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {8,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {9,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {10,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {11,new Rule_Elan_FB_First(RegisterStatus,Config) },
                    {12,new Rule_UnMove(RegisterStatus,Config,0x37) },
                    {13,new Rule_Elan_FD_First(RegisterStatus,Config) },
                    {14,new Rule_Elan_FE_First(RegisterStatus,Config,0xC0) },
                    {15,new Rule_Elan_FF_First(RegisterStatus,Config) }
                };
            }
        }

        /// <summary>
        /// All sixteen keys get separate Rule_Move_S instances with identical arguments, so every S
        /// entry receives MoveRegisterTable.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                return new Dictionary<byte, IConvertRule>
                {
                    {0,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    {1,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    {2,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    {3,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    {4,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    {5,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    {6,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    {7,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    {8,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    {9,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    {10,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    {11,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    {12,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    {13,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    {14,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    {15,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) }
                };
            }
        }
    }
}
