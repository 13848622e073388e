/*
 * Validates one option, reporting problems through the error collector.
 */
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    interface IOptionValidateRule
    {
        void Validate(IErrorCollect ec,QCodeOption option);
    }
}
