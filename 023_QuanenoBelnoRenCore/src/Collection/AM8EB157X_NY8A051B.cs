/*
 * Defines NY8A051B as NY8A051A with a different S table. The R and F tables come from the base
 * class unchanged, and only RegisterS is replaced. NY8A051H derives from this class in turn and
 * keeps this S table.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// NY8A051Bの変換規則
    /// </summary>
    internal class AM8EB157X_NY8A051B : AM8EB157X_NY8A051A
    {
        /// <summary>
        /// Passes all three arguments on to the NY8A051A constructor.
        /// </summary>
        public AM8EB157X_NY8A051B(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// This table is identical to the NY8A051A S table except that key 6 passes the extra
        /// argument 127 to its Rule_UnMove. Keys 0–8 stay unmoved and keys 9–15 still move.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>
        {
            { 0 , new Rule_UnMove(RegisterStatus, Config) },
            { 1 , new Rule_UnMove(RegisterStatus, Config) },
            { 2 , new Rule_UnMove(RegisterStatus, Config) },
            { 3 , new Rule_UnMove(RegisterStatus, Config) },
            { 4 , new Rule_UnMove(RegisterStatus, Config) },
            { 5 , new Rule_UnMove(RegisterStatus, Config) },
            { 6 , new Rule_UnMove(RegisterStatus, Config, 127) },
            { 7 , new Rule_UnMove(RegisterStatus, Config) },
            { 8 , new Rule_UnMove(RegisterStatus, Config) },
            { 9 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 10 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 11 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 12 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 13 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 14 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 15 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        };
    }
}
