/*
 * One rule that checks a single QCodeOption and reports into the error collector.
 */
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Validators {
    interface IOptionValidateRule {
        void Validate(IErrorCollect ec,  QCodeOption option);
    }
}
