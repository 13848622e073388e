using System.Linq;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    /// <summary>
    /// Reports a matrix statement that lists no pins, in both the IO and the IO pin section.
    /// </summary>
    internal class EmptyMatrixValidatorRule : IIoValidatorRule, IIoPinValidatorRule
    {
        public void Apply(NY6IoSetting setting, IErrorCollect ec)
        {
            // No matrix statement at all is allowed; only an empty one is reported.
            var node = setting.GetStatementNodes(NY6IoStatementType.IO_MATRIX);
            if (node != null && !setting.MatrixPins.Any())
                ec.Add(node.Location, QCodeErrorId.MATRIX_PINS_SHOULD_NOT_BE_EMPTY);
        }

        public void Apply(NY6IoPinSetting setting, IErrorCollect ec)
        {
            var node = setting.GetStatementNodes(NY6IoStatementType.IOPIN_MATRIX);
            if (node != null && !setting.MatrixPins.Any())
                ec.Add(node.Location, QCodeErrorId.MATRIX_PINS_SHOULD_NOT_BE_EMPTY);
        }
    }
}
