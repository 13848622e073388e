/*
 * Validates a program and reports problems into an IErrorCollect.
 */
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    interface INy45Validator
    {
        void Validate(IErrorCollect ec, QCodeProgramOld prog);
    }
}
