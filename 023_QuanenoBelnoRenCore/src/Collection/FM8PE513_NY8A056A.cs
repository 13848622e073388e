/*
 * Conversion rules for the NY8A056A target, built as R, F and S tables keyed by register address
 * 0x0 to 0xF like those of NY8A054A. This class derives directly from AbstractConversionDefinition
 * rather than from NY8A054A, so all three tables are written out here and edits to the NY8A054A
 * tables do not carry over. Its F and S tables match NY8A054A's entry for entry; only the byte
 * arguments of several R rules differ.
 */
using System;
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;
using Quaneno.BelnoRen.Core.Feeling;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// FM8PE513 NY8A056A 変換設定クラス
    /// </summary>
    internal class FM8PE513_NY8A056A : AbstractConversionDefinition
    {
        /// <summary>
        /// Hands the move table, register status and config to the base unchanged; the getters read
        /// them back through the inherited MoveRegisterTable, RegisterStatus and Config members.
        /// </summary>
        internal FM8PE513_NY8A056A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<Boolean>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// レジスタR のconvert rule 取得
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Every read allocates a new dictionary and new rule objects, all given the same
            // RegisterStatus and Config.
            get
            {
                // The rule kind at each address is the same as in NY8A054A, but several bytes
                // differ. Address 3 passes 0x7F instead of 0x3F, addresses 9, 0xC and 0xD pass
                // 0xFF instead of 0x3F, and 0xF passes 0x87 instead of 0x7. Address 4 keeps 0xC0
                // with the flag set to true, and 0xA keeps 0x3.
                return new Dictionary<byte, IConvertRule>() {
                    {0, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {1, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {2, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {3, new Rule_Feeling_R3(RegisterStatus, Config, 0x7F, false)},
                    {4, new Rule_Feeling_R4(RegisterStatus, Config, 0xC0, true)},                    
                    {5, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {6, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},                    
                    {8, new Rule_Feeling_R8_First(RegisterStatus, Config)},
                    {9, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0xA, new Rule_UnMove(RegisterStatus, Config, 0x3)},
                    {0xB, new Rule_UnMove(RegisterStatus, Config, 0xFF)},                    
                    {0xC, new Rule_Feeling_RC(RegisterStatus, Config, 0xFF, false)},
                    {0xD, new Rule_Feeling_RD(RegisterStatus, Config, 0xFF, false)},
                    {0xE, new Rule_Feeling_RE_First(RegisterStatus, Config)},
                    {0xF, new Rule_Feeling_RF(RegisterStatus, Config, 0x87, false)},
                };
            }
        }

        /// <summary>
        /// レジスタF のconvert rule 取得
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Rebuilt on each read, like the R table.
            get
            {
                // Every address uses Rule_Move_F with the move register table except two: 3,
                // handled by Rule_Feeling_F3, and 6, left unmoved by Rule_UnMove with 0x3F.
                return new Dictionary<byte, IConvertRule>() {
                    {0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {3, new Rule_Feeling_F3(RegisterStatus, Config)},
                    {4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},                    
                    {5, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {6, new Rule_UnMove(RegisterStatus, Config, 0x3F)},
                    {7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},                    
                    {8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {9, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0xA, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0xB, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},                    
                    {0xC, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0xD, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0xE, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0xF, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                };
            }
        }

        /// <summary>
        /// レジスタS のconvert rule 取得
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // Also returns a new table on each access.
            get
            {
                // All sixteen S addresses use Rule_Move_S, so every entry in the S group receives
                // MoveRegisterTable.
                return new Dictionary<byte, IConvertRule>() {
                    {0, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {1, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {2, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {3, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {4, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},                    
                    {5, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {6, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {7, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},                    
                    {8, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {9, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0xA, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0xB, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},                    
                    {0xC, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0xD, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0xE, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0xF, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                };
            }
        }
    }
}
