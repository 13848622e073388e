/*
 * Derives from AM8EB153X_NY8A051B and replaces only the F table. Its R table therefore comes from
 * AM8EB153X_NY8A051A and its S table from AM8EB153X_NY8A051B. Its constructor chains through both
 * parents to AbstractConversionDefinition without adding state.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// The chain runs from AbstractConversionDefinition to AM8EB153X_NY8A051A, then
    /// AM8EB153X_NY8A051B, then this class. Each table comes from the nearest class in that chain
    /// that overrides it.
    /// </summary>
    internal class AM8EB153X_NY8A051H : AM8EB153X_NY8A051B
    {
        internal AM8EB153X_NY8A051H(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Same as AM8EB153X_NY8A051A's F table apart from two patterns. Key 0xE's Rule_Alpha_FE
        /// gets 0b11111000 instead of 0b11111100, and key 0xF's Rule_Alpha_FF gets 0b11100111
        /// instead of 0b11110111. The full table is restated, so edits to the parent's other F
        /// entries do not carry over here.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>() {
            {0x0,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x1,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x2,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x3,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x4,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x5,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x6,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111) },
            {0x7,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x8,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x9,new Rule_Alpha_F9(      RegisterStatus, Config               ,0b00111111, false ) },
            {0xA,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
            {0xB,new Rule_Alpha_FB(      RegisterStatus, Config               ,0b00001111, true  ) },
            {0xC,new Rule_UnMove(        RegisterStatus, Config               ,0b00111111 ) },
            {0xD,new Rule_Alpha_FD(      RegisterStatus, Config               ,0b00111111, false ) },
            {0xE,new Rule_Alpha_FE(      RegisterStatus, Config               ,0b11111000, false ) },
            {0xF,new Rule_Alpha_FF(      RegisterStatus, Config               ,0b11100111 ,false) },
        };
    }
}
