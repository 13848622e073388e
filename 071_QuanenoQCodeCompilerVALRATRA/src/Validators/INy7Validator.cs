/*
 * Declares a whole-program check that reports problems in a QCodeProgram through IErrorCollect.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    internal interface INy7Validator
    {
        void Validate(IErrorCollect ec, QCodeProgram prog);
    }
}
