/*
 * Defines the R, F and S rule tables for one conversion, each keyed 0 through 15, directly on top
 * of AbstractConversionDefinition. Each getter returns a new dictionary of new rule objects built
 * from the inherited MoveRegisterTable, RegisterStatus and Config members, so nothing is cached
 * between reads and every read sees the current values of those members. Only the Rule_Move_*
 * entries take MoveRegisterTable; all other rules work from RegisterStatus and Config alone.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;


namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB157X_NY8A056A : AbstractConversionDefinition
    {
        /// <summary>
        /// Stores nothing itself; the arguments go straight to the base constructor and are read
        /// back by the getters through the inherited members.
        /// </summary>
        public AM8EB157X_NY8A056A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Keys 7 through 14 are Rule_Move_R entries. Key 4 uses Rule_Alpha_R4 with Rule_UnMove.FF,
        /// key 15 uses Rule_Alpha_RF with 0x67, and the remaining six keys (0-3, 5 and 6) map to
        /// Rule_UnMove with Rule_UnMove.FF.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Rules are not shared between keys: keys 7 through 14 each get their own
                // Rule_Move_R instance built from the same three arguments.
                return new Dictionary<byte, IConvertRule>
                {
                    {0,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {1,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {2,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {3,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {4,new Rule_Alpha_R4(RegisterStatus,Config,Rule_UnMove.FF) },
                    {5,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {6,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {7,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {8,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {9,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {10,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {11,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {12,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {13,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {14,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                    {15,new Rule_Alpha_RF(RegisterStatus,Config,0x67) },
                };
            }
        }

        /// <summary>
        /// Places the same rule type at each key as the F table of AM8EB157X_NY8A054E. Keys 9, 11,
        /// 12 and 13 pass Rule_UnMove.FF here, and keys 14 and 15 pass 0xF8 and 0x67. Key 15 thus
        /// carries the same 0x67 as key 15 of the R table.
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
                    {5,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {6,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {7,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {8,new Rule_Alpha_F8(RegisterStatus,Config) },
                    {9,new Rule_Alpha_F9(RegisterStatus,Config,Rule_UnMove.FF) },
                    {10,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {11,new Rule_Alpha_FB(RegisterStatus,Config,Rule_UnMove.FF) },
                    {12,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {13,new Rule_Alpha_FD(RegisterStatus,Config,Rule_UnMove.FF) },
                    {14,new Rule_Alpha_FE(RegisterStatus,Config,0xF8) },
                    {15,new Rule_Alpha_FF(RegisterStatus,Config,0x67) },
                };
            }
        }

        /// <summary>
        /// Fifteen keys map to Rule_UnMove with Rule_UnMove.FF. Key 15 is the only Rule_Move_S
        /// entry, so it is the only S entry that receives MoveRegisterTable.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                return new Dictionary<byte, IConvertRule>
                {
                    {0,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {1,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {2,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {3,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {4,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {5,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {6,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {7,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {8,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {9,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {10,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {11,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {12,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {13,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {14,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {15,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                };
            }
        }
    }
}
