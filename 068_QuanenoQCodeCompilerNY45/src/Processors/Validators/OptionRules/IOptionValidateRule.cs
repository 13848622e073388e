/*
 * A single rule that checks a QCodeOption and reports into an error collector.
 */
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules
{
    interface IOptionValidateRule
    {
        void Validate(IErrorCollect ec, QCodeOption option);
    }
}
