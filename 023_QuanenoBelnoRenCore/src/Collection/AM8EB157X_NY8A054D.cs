/*
 * Gives AM8EB157X/NY8A054D its R, F and S conversion tables by overriding all three that
 * AM8EB157X_NY8A054A defines, so none of the parent's R, F or S tables are used here, while other
 * inherited behaviour still comes from the base chain. The tables match NY8A054A's except that R
 * and F key 15 take 0x47 instead of 0x67 and S key 13 becomes a move rule. Each getter builds a
 * fresh dictionary from the MoveRegisterTable, RegisterStatus and Config held by the base.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// AM8EB157X/NY8A054Dの変換リスト
    /// </summary>
    internal class AM8EB157X_NY8A054D : AM8EB157X_NY8A054A
    {
        /// <summary>
        /// Passes all three arguments straight up through NY8A054A to AbstractConversionDefinition;
        /// this class stores nothing itself.
        /// </summary>
        public AM8EB157X_NY8A054D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        { }

        /// <summary>
        /// Because the override replaces the whole dictionary, changing one key means restating all
        /// sixteen entries here; keys 0 to 14 repeat NY8A054A's R table.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                return new Dictionary<byte, IConvertRule>
                {
                    {0, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {1, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {2, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {3, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {4, new Rule_Alpha_R4(RegisterStatus, Config, 0xBF, false)},
                    {5, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {6, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {8, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {9, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {10, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {11, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {12, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {13, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {14, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {15, new Rule_Alpha_RF(RegisterStatus, Config, 0x47, false)},
                };
            }
        }

        /// <summary>
        /// This F table is identical to NY8A054A's apart from key 15, whose Rule_Alpha_FF takes
        /// 0x47; NY8A053E's F key 15 uses the same byte.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Keys 0 to 4 and 7 go through Rule_Move_F, key 8 uses Rule_Alpha_F8 with no byte
                // argument, and keys 9, 12 and 13 carry 0x3F.
                return new Dictionary<byte, IConvertRule>
                {
                    {0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {3, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {5, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {6, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {8, new Rule_Alpha_F8(RegisterStatus, Config)},
                    {9, new Rule_Alpha_F9(RegisterStatus, Config, 0x3F, false)},
                    {10, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {11, new Rule_Alpha_FB(RegisterStatus, Config, 0xFF, false)},
                    {12, new Rule_UnMove(RegisterStatus, Config, 0x3F)},
                    {13, new Rule_Alpha_FD(RegisterStatus, Config, 0x3F, false)},
                    {14, new Rule_Alpha_FE(RegisterStatus, Config, 0xF8, false)},
                    {15, new Rule_Alpha_FF(RegisterStatus, Config, 0x47, false)},
                };
            }
        }

        /// <summary>
        /// This S table has two move entries, because keys 13 and 15 are both Rule_Move_S where
        /// NY8A054A has only key 15; every other key from 0 to 14 uses Rule_UnMove with 0xFF.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // As in the other getters, each read constructs new rule instances, so the two
                // Move_S entries are separate objects built from the same MoveRegisterTable,
                // RegisterStatus and Config property values.
                return new Dictionary<byte, IConvertRule>
                {
                    {0, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {1, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {2, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {3, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {4, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {5, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {6, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {7, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {8, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {9, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {10, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {11, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {12, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {13, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {14, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {15, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                };
            }
        }
    }
}
