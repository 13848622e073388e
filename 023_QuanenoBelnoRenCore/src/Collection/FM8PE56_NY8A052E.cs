/*
 * Supplies the R and F rule tables for FM8PE56 on NY8A052E by reusing the NY8A053A definition and
 * replacing only those two tables, so the S table comes unchanged from the base class. Each table
 * maps the sixteen keys 0x0 through 0xf to a rule object built from the base class's
 * MoveRegisterTable, RegisterStatus and Config properties.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection {
    // FM8PE56 : NY8A052E : NY8A053A 共通仕様に、領域追加
    internal class FM8PE56_NY8A052E: FM8PE56_NY8A053A {
        
        /// <summary>
        /// Adds no state of its own; the three arguments go straight to the NY8A053A constructor,
        /// which passes them on to AbstractConversionDefinition.
        /// </summary>
        internal FM8PE56_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) {
        }
        
        /// <summary>
        /// Matches the NY8A053A R table except at key 0xf, where Rule_Feeling_RF gets 0xa7 instead
        /// of 0xb7; the two values differ only in bit 0x10. Because the property is
        /// expression-bodied, every read builds a new dictionary with new rule instances.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new() {
            [0x0] = new Rule_UnMove(RegisterStatus, Config, 0Xff),
            [0x1] = new Rule_UnMove(RegisterStatus, Config, 0Xff),
            [0x2] = new Rule_UnMove(RegisterStatus, Config, 0Xff),
            [0x3] = new Rule_Feeling_R3(RegisterStatus, Config, 0Xff, false),
            [0x4] = new Rule_Feeling_R4(RegisterStatus, Config, 0Xc0, true),
            [0x5] = new Rule_UnMove(RegisterStatus, Config, 0Xff),
            [0x6] = new Rule_UnMove(RegisterStatus, Config, 0Xff),
            [0x7] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x8] = new Rule_Feeling_R8_Third(RegisterStatus, Config, 0Xd0),
            [0x9] = new Rule_UnMove(RegisterStatus, Config, 0Xff),
            [0xa] = new Rule_UnMove(RegisterStatus, Config, 0X3),
            [0xb] = new Rule_UnMove(RegisterStatus, Config, 0Xff),
            [0xc] = new Rule_Feeling_RC(RegisterStatus, Config, 0Xff, false),
            [0xd] = new Rule_Feeling_RD(RegisterStatus, Config, 0Xff, false),
            [0xe] = new Rule_Feeling_RE_Second(RegisterStatus, Config, 0X7, false),
            [0xf] = new Rule_Feeling_RF(RegisterStatus, Config, 0Xa7, false)
        };
        
        /// <summary>
        /// Matches the NY8A053A F table except at key 0x5, where Rule_UnMove gets 0x3f instead of
        /// 0xf, which also sets bits 0x10 and 0x20. Thirteen keys use Rule_Move_F, the only rules
        /// in this table given MoveRegisterTable.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new() {
            [0x0] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x1] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x2] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x3] = new Rule_Feeling_F3(RegisterStatus, Config),
            [0x4] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x5] = new Rule_UnMove(RegisterStatus, Config, 0X3f),
            [0x6] = new Rule_UnMove(RegisterStatus, Config, 0xff),
            [0x7] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x8] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x9] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0xa] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0xb] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0xc] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0xd] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0xe] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0xf] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
        };
    }
}
