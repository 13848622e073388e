/*
 * Defines the R, F and S register conversion tables for AM8EB157X/NY8A054A on top of
 * AbstractConversionDefinition, mapping each key from 0 to 15 to the IConvertRule that handles it.
 * The constructor only hands the move table, register status and config to the base, and every
 * getter then builds its rules from the base's MoveRegisterTable, RegisterStatus and Config
 * properties. Only the Move rules receive MoveRegisterTable; UnMove and Alpha rules get the status
 * and config, most of them with a byte argument, and the Alpha ones with that byte also get a
 * false flag.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// AM8EB157X/NY8A054Aの変換リスト
    /// </summary>
    internal class AM8EB157X_NY8A054A : AbstractConversionDefinition
    {
        /// <summary>
        /// Keeps no state of its own; the tables later read the three arguments back through the
        /// base's properties.
        /// </summary>
        public AM8EB157X_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        { }

        /// <summary>
        /// In the R table, keys 0 to 3, 5 and 6 are UnMove with 0xFF, key 4 is an Alpha_R4 rule,
        /// keys 7 to 14 are Move_R, and key 15 is an Alpha_RF rule taking 0x67; NY8A054D changes
        /// only that 0x67.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Each read returns a new dictionary holding new rule objects, so two reads give
                // distinct instances, and a change made to one returned dictionary does not reach
                // the next.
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
                    {15, new Rule_Alpha_RF(RegisterStatus, Config, 0x67, false)},
                };
            }
        }

        /// <summary>
        /// In the F table, keys 0 to 4 and 7 use Move_F, keys 5, 6 and 10 use UnMove with 0xFF, key
        /// 8 uses Rule_Alpha_F8 with no byte argument, and the rest carry Alpha or UnMove rules
        /// with their own byte value.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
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
                    {15, new Rule_Alpha_FF(RegisterStatus, Config, 0x67, false)},
                };
            }
        }

        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // In the S table, only key 15 is a Move_S rule; keys 0 to 14 all use UnMove with
                // 0xFF.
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
                    {13, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {14, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {15, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                };
            }
        }
    }
}
