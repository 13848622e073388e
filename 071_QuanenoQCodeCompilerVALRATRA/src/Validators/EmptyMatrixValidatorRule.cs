/*
 * Reports MatrixNotDefined when a matrix statement is written but the setting holds no matrix
 * pins. One Apply looks for the IOPIN_MATRIX statement of a pin setting, and the other looks for
 * the IO_MATRIX statement of an IO setting.
 */
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Syntax;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    internal class EmptyMatrixValidatorRule : IIoValidatorRule, IIoPinValidatorRule
    {
        public void Apply(NY7IoPinSetting setting, IErrorCollect ec)
        {
            IElement node;
            // A null node means no matrix statement exists, so an empty matrix is accepted and
            // nothing is reported.
            if ((node = setting.GetStatementNodes(NY7IoStatementType.IOPIN_MATRIX)) == null)
            {
                return;
            }

            if (setting.MatrixPins.Count() == 0)
            {
                ec.Add(node.Location, QCodeErrorId.MatrixNotDefined);
            }
        }

        public void Apply(NY7IoSetting setting, IErrorCollect ec)
        {
            IElement node;
            if ((node = setting.GetStatementNodes(NY7IoStatementType.IO_MATRIX)) == null)
            {
                return;
            }

            if (setting.MatrixPins.Count() == 0)
            {
                ec.Add(node.Location, QCodeErrorId.MatrixNotDefined);
            }
        }
    }
}
