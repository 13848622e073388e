/*
 * Reports MATRIX_PINS_SHOULD_NOT_BE_EMPTY when a matrix statement is present but yields no matrix
 * pins. It checks the I/O setting in one Apply overload and the I/O pin setting in the other, and
 * both run the same steps with only the statement type they look up being different.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Syntax;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.IoRules
{
    class EmptyMatrixValidatorRule : IIoValidatorRule, IIoPinValidatorRule
    {
        public void Apply(NY45IoSetting setting, IErrorCollect ec)
        {
            var node = setting.GetStatementNodes(NY45IoStatementType.IO_MATRIX);
            // No matrix statement means there is nothing to check, so a missing matrix is not an
            // error; only one that is written but empty is.
            if (node == null)
            {
                return;
            }

            if (setting.MatrixPins.Count() == 0)
            {
                // The error sits on the matrix statement itself, because there are no pins to
                // point at.
                ec.Add(node.Location, QCodeErrorId.MATRIX_PINS_SHOULD_NOT_BE_EMPTY);
            }
        }

        public void Apply(NY45IoPinSetting setting, IErrorCollect ec)
        {
            var node = setting.GetStatementNodes(NY45IoStatementType.IOPIN_MATRIX);
            if (node == null)
            {
                return;
            }

            if (setting.MatrixPins.Count() == 0)
            {
                ec.Add(node.Location, QCodeErrorId.MATRIX_PINS_SHOULD_NOT_BE_EMPTY);
            }
        }
    }
}
