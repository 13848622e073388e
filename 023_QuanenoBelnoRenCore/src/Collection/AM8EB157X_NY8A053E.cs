/*
 * Supplies the F register conversion table for AM8EB157X/NY8A053E, a subclass of
 * AM8EB157X_NY8A053A that replaces only RegisterF and leaves every other table to its base class.
 * The constructor forwards the move table, register status and config to the base, and each rule
 * in the table is built from those same values.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// AM8EB157X/NY8A053Eの変換リスト
    /// </summary>
    internal class AM8EB157X_NY8A053E : AM8EB157X_NY8A053A
    {
        public AM8EB157X_NY8A053E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        { }

        /// <summary>
        /// Keys 0 to 15 each map to one rule. Compared with NY8A054A's F table, key 5 takes 0x0F,
        /// key 8 is a Rule_Move_F rather than Rule_Alpha_F8, keys 9, 12 and 13 take 0xFF instead of
        /// 0x3F, and key 15 takes 0x47 instead of 0x67.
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
                    {5, new Rule_UnMove(RegisterStatus, Config, 0x0F)},
                    {6, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {9, new Rule_Alpha_F9(RegisterStatus, Config, 0xFF, false)},
                    {10, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {11, new Rule_Alpha_FB(RegisterStatus, Config, 0xFF, false)},
                    {12, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {13, new Rule_Alpha_FD(RegisterStatus, Config, 0xFF, false)},
                    {14, new Rule_Alpha_FE(RegisterStatus, Config, 0xF8, false)},
                    {15, new Rule_Alpha_FF(RegisterStatus, Config, 0x47, false)},
                };
            }
        }
    }
}
