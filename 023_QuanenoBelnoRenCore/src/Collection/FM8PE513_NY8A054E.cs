/*
 * Conversion rules for the NY8A054E target. The class derives from NY8A054D, so its F and S tables
 * are those of NY8A054A, and it overrides only the R table.
 */
using System;
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;
using Quaneno.BelnoRen.Core.Feeling;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// FM8PE513 NY8A054E 変換設定クラス
    /// </summary>
    internal class FM8PE513_NY8A054E : FM8PE513_NY8A054D
    {
        /// <summary>
        /// Adds no state; the arguments pass through NY8A054D and NY8A054A to the base.
        /// </summary>
        internal FM8PE513_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<Boolean>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// レジスタR のconvert rule 取得
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Builds a fresh dictionary and fresh rules on every read, as the other R getters do.
            get
            {
                // Matches the NY8A054D R table, including 0x27 for Rule_Feeling_RF at 0xF, except
                // that address 8 uses Rule_Feeling_R8_Fourth rather than Rule_Feeling_R8_First.
                // Because the full table is restated, edits to NY8A054D's R entries are not picked
                // up here.
                return new Dictionary<byte, IConvertRule>() {
                    {0, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {1, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {2, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {3, new Rule_Feeling_R3(RegisterStatus, Config, 0x3F, false)},
                    {4, new Rule_Feeling_R4(RegisterStatus, Config, 0xC0, true)},                    
                    {5, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {6, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},                    
                    {8, new Rule_Feeling_R8_Fourth(RegisterStatus, Config)},
                    {9, new Rule_UnMove(RegisterStatus, Config, 0x3F)},
                    {0xA, new Rule_UnMove(RegisterStatus, Config, 0x3)},
                    {0xB, new Rule_UnMove(RegisterStatus, Config, 0xFF)},                    
                    {0xC, new Rule_Feeling_RC(RegisterStatus, Config, 0x3F, false)},
                    {0xD, new Rule_Feeling_RD(RegisterStatus, Config, 0x3F, false)},
                    {0xE, new Rule_Feeling_RE_First(RegisterStatus, Config)},
                    {0xF, new Rule_Feeling_RF(RegisterStatus, Config, 0x27, false)},
                };
            }
        }
    }
}
