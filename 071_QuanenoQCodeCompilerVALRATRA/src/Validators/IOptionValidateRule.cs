/*
 * Declares one check that reports problems in a QCodeOption through IErrorCollect.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    internal interface IOptionValidateRule
    {
        void Validate(IErrorCollect ec, QCodeOption option);
    }
}
