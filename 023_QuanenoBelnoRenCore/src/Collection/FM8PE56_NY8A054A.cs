/*
 * Supplies FM8PE56 rule tables for NY8A054A directly on AbstractConversionDefinition rather than
 * on the NY8A053A definition, so none of its tables are inherited from that class. Its layout
 * mirrors NY8A053A: the same rule type sits at each key in all three tables. Only the byte
 * arguments in R and F differ, and S is identical. Each property builds a new dictionary of
 * sixteen rules on every read.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection {
    /// <summary>
    /// Because this class does not derive from the NY8A053A class, edits to that class's tables do
    /// not carry over here.
    /// </summary>
    internal class FM8PE56_NY8A054A: AbstractConversionDefinition {

        /// <summary>
        /// Forwards its three arguments to AbstractConversionDefinition and adds nothing.
        /// Rule_Move_R, Rule_Move_F and Rule_Move_S reach MoveRegisterTable only through the base
        /// class.
        /// </summary>
        internal FM8PE56_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) {
        }

        /// <summary>
        /// Compared with NY8A053A, keys 0x3, 0x9, 0xc and 0xd take 0x3f instead of 0xff, which
        /// clears the top two bits. Key 0xf takes 0x7 instead of 0xb7. Keys 0x4, 0x8, 0xa and 0xe
        /// keep their values of 0xc0, 0xd0, 0x3 and 0x7.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new() {
            [0x0] = new Rule_UnMove(RegisterStatus, Config, 0Xff),
            [0x1] = new Rule_UnMove(RegisterStatus, Config, 0Xff),
            [0x2] = new Rule_UnMove(RegisterStatus, Config, 0Xff),
            [0x3] = new Rule_Feeling_R3(RegisterStatus, Config, 0X3f, false),
            [0x4] = new Rule_Feeling_R4(RegisterStatus, Config, 0Xc0, true),
            [0x5] = new Rule_UnMove(RegisterStatus, Config, 0Xff),
            [0x6] = new Rule_UnMove(RegisterStatus, Config, 0Xff),
            [0x7] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x8] = new Rule_Feeling_R8_Third(RegisterStatus, Config, 0Xd0),
            [0x9] = new Rule_UnMove(RegisterStatus, Config, 0X3f),
            [0xa] = new Rule_UnMove(RegisterStatus, Config, 0X3),
            [0xb] = new Rule_UnMove(RegisterStatus, Config, 0Xff),
            [0xc] = new Rule_Feeling_RC(RegisterStatus, Config, 0X3f, false),
            [0xd] = new Rule_Feeling_RD(RegisterStatus, Config, 0X3f, false),
            [0xe] = new Rule_Feeling_RE_Second(RegisterStatus, Config, 0X7, false),
            [0xf] = new Rule_Feeling_RF(RegisterStatus, Config, 0X7, false)
        };
        
        /// <summary>
        /// Uses the same rule types as NY8A053A, but the Rule_UnMove values at 0x5 and 0x6 become
        /// 0xff and 0x3f, where NY8A053A has 0xf and 0xff. Every other key except 0x3 uses
        /// Rule_Move_F.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new() {
            [0x0] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x1] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x2] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x3] = new Rule_Feeling_F3(RegisterStatus, Config),
            [0x4] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x5] = new Rule_UnMove(RegisterStatus, Config, 0Xff),
            [0x6] = new Rule_UnMove(RegisterStatus, Config, 0X3f),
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
        
        /// <summary>
        /// Identical to the NY8A053A S table: all sixteen keys map to separate Rule_Move_S
        /// instances built with the same arguments.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new() {
            [0x0] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x1] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x2] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x3] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x4] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x5] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x6] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x7] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x8] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x9] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0xa] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0xb] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0xc] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0xd] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0xe] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0xf] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
        };
    }
}
