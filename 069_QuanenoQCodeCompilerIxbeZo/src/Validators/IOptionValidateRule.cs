/*
 * One rule that checks a QCodeOption and reports problems to the collector.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    internal interface IOptionValidateRule
    {
        void Validate(IErrorCollect ec, QCodeOption option);
    }
}
