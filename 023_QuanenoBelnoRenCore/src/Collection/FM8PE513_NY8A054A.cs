/*
 * Supplies the conversion rules for the NY8A054A target as three tables, one each for the R, F and
 * S register groups. Each table is keyed by register address 0x0 to 0xF, with one IConvertRule per
 * address. The constructor only hands its arguments to AbstractConversionDefinition, and each
 * getter then builds its table from the inherited MoveRegisterTable, RegisterStatus and Config.
 * Rule_Move_* rules receive the move register table, while Rule_UnMove and Rule_Feeling_* rules
 * receive only the status and config. NY8A054D derives from this class and replaces only the R
 * table.
 */
using System;
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;
using Quaneno.BelnoRen.Core.Feeling;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// FM8PE513 NY8A054A 変換設定クラス
    /// </summary>
    internal class FM8PE513_NY8A054A : AbstractConversionDefinition
    {
        /// <summary>
        /// Stores nothing itself: the move table, register status and config go to the base, and
        /// the getters below read them back through the inherited MoveRegisterTable, RegisterStatus
        /// and Config members. NY8A054D and NY8A054E also reach the base through this constructor.
        /// </summary>
        internal FM8PE513_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<Boolean>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// レジスタR のconvert rule 取得
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Builds a new dictionary and new rule objects on every read, so two reads never
            // return the same instances; every rule in one table is given the same RegisterStatus
            // and Config objects.
            get
            {
                // Only addresses 5 and 7 use Rule_Move_R. Addresses 0, 1, 2, 6 and 0xB use
                // Rule_UnMove with 0xFF, 9 uses it with 0x3F, and 0xA with 0x3. Addresses 3, 4,
                // 0xC, 0xD and 0xF use register-specific rules with a byte and a flag, and only
                // address 4 passes true. Addresses 8 and 0xE use the _First variants, which take
                // no byte. All sixteen keys from 0x0 to 0xF are present, so no address above 0xF
                // has an entry.
                return new Dictionary<byte, IConvertRule>() {
                    {0, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {1, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {2, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {3, new Rule_Feeling_R3(RegisterStatus, Config, 0x3F, false)},
                    {4, new Rule_Feeling_R4(RegisterStatus, Config, 0xC0, true)},                    
                    {5, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {6, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},                    
                    {8, new Rule_Feeling_R8_First(RegisterStatus, Config)},
                    {9, new Rule_UnMove(RegisterStatus, Config, 0x3F)},
                    {0xA, new Rule_UnMove(RegisterStatus, Config, 0x3)},
                    {0xB, new Rule_UnMove(RegisterStatus, Config, 0xFF)},                    
                    {0xC, new Rule_Feeling_RC(RegisterStatus, Config, 0x3F, false)},
                    {0xD, new Rule_Feeling_RD(RegisterStatus, Config, 0x3F, false)},
                    {0xE, new Rule_Feeling_RE_First(RegisterStatus, Config)},
                    {0xF, new Rule_Feeling_RF(RegisterStatus, Config, 0x7, false)},
                };
            }
        }

        /// <summary>
        /// レジスタF のconvert rule 取得
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Also rebuilt on each read, with the same shared arguments as the R table.
            get
            {
                // Rule_Move_F covers every address except two: 3, which gets Rule_Feeling_F3, and
                // 6, which is not moved and uses Rule_UnMove with 0x3F.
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
            // Returns a fresh table on every access, as the R and F getters do.
            get
            {
                // Every one of the sixteen S addresses uses Rule_Move_S and receives
                // MoveRegisterTable; unlike R, this table has no Rule_UnMove or register-specific
                // entries.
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
