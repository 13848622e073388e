/*
 * Defines FM8PE56 rule tables shared by NY8A053A and NY8A052E. The NY8A052E definition inherits
 * from this class, keeps its S table and overrides R and F. Three protected properties override
 * AbstractConversionDefinition members, and each returns a dictionary that maps every key from 0x0
 * to 0xf to an IConvertRule. The rules are constructed from the MoveRegisterTable, RegisterStatus
 * and Config properties of the base class.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection {
    // FM8PE56 : NY8A053A : NY8A052E 共通仕様
    internal class FM8PE56_NY8A053A: AbstractConversionDefinition {

        /// <summary>
        /// Holds no state of its own; the move table, per-register status lists and config are
        /// forwarded unchanged to AbstractConversionDefinition.
        /// </summary>
        internal FM8PE56_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) {
        }

        /// <summary>
        /// Only key 0x7 gets a move rule, Rule_Move_R, and it alone receives MoveRegisterTable. The
        /// other keys hold Rule_UnMove or Rule_Feeling_* rules that each take a byte argument.
        /// Because the property is expression-bodied, each read allocates a fresh dictionary and
        /// sixteen fresh rule objects, so nothing is cached between reads.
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
            [0xf] = new Rule_Feeling_RF(RegisterStatus, Config, 0Xb7, false)
        };
        
        /// <summary>
        /// Thirteen keys use Rule_Move_F. The exceptions are 0x3, which holds Rule_Feeling_F3 and
        /// takes no byte argument, and 0x5 and 0x6, which hold Rule_UnMove with 0xf and 0xff.
        /// NY8A052E overrides this table and changes only the 0x5 value.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new() {
            [0x0] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x1] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x2] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x3] = new Rule_Feeling_F3(RegisterStatus, Config),
            [0x4] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x5] = new Rule_UnMove(RegisterStatus, Config, 0Xf),
            [0x6] = new Rule_UnMove(RegisterStatus, Config, 0Xff),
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
        /// Every key from 0x0 to 0xf maps to its own Rule_Move_S instance built with the same
        /// arguments, so the S table treats all sixteen keys alike. NY8A052E does not override this
        /// property and uses it as is.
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
