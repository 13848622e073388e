/*
 * Checks the right-hand side of the input resistor statement against the chip family, which is
 * read from the program options given at construction.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Syntax;
using Quaneno.Core;
namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.IoRules {
    class InputResistorTypeValidateRule : IIoValidatorRule {
        QCodeProgramOld prog;

        public InputResistorTypeValidateRule(QCodeProgramOld prog) {
            this.prog = prog;
        }

        public void Apply(NY45IoSetting setting, IErrorCollect ec) {
            // The statement is matched as an assignment; any other node kind, or no statement at
            // all, ends the check without an error.
            var node = setting.GetStatementNodes(NY45IoStatementType.IO_INPUT_RESISTOR) as ExpressionAssignStatement;
            if (node == null) {
                return;
            }

            var rvalue = node.Expression as ArrayExpression;
            // NY4 accepts any form of the value, so only NY5 is checked; any other family also
            // passes without error.
            if (prog.Option.ChipFamily == ChipFamily.NY4) {
                return;
            }
            else if (prog.Option.ChipFamily == ChipFamily.NY5) {
                // On NY5 the error fires when the value is written as an array expression, and it
                // is placed on that expression.
                if (rvalue != null) {
                    ec.Add(node.Expression.Location, QCodeErrorId.INPUT_RESISTOR_TYPE_MUST_BE_MULTIPLE_VALUE);
                }
            }
        }
    }
}
