/*
 * Defines NY8A051H on top of NY8A051B and replaces only the F table. Its R table comes from
 * NY8A051A, and its S table, with key 6 carrying 127, comes from NY8A051B.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// NY8A051Hの変換規則
    /// </summary>
    internal class AM8EB157X_NY8A051H : AM8EB157X_NY8A051B
    {
        /// <summary>
        /// Arguments are forwarded through NY8A051B to NY8A051A and then to the abstract base.
        /// </summary>
        public AM8EB157X_NY8A051H(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// This table matches the NY8A051A F table for keys 0–13, including 63 at key 12. Key 14
        /// here passes 248 to Alpha_FE, where the parent passes nothing. Key 15 passes 71 instead
        /// of the parent's 87.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>
        {
            { 0 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 1 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 2 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 3 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 4 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 5 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 6 , new Rule_UnMove(RegisterStatus, Config) },
            { 7 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 8 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 9 , new Rule_Alpha_F9(RegisterStatus, Config) },
            { 10 , new Rule_UnMove(RegisterStatus, Config) },
            { 11 , new Rule_Alpha_FB(RegisterStatus, Config) },
            { 12 , new Rule_UnMove(RegisterStatus, Config, 63) },
            { 13 , new Rule_Alpha_FD(RegisterStatus, Config) },
            { 14 , new Rule_Alpha_FE(RegisterStatus, Config, 248) },
            { 15 , new Rule_Alpha_FF(RegisterStatus, Config, 71) },
        };
    }
}
