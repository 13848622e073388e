/*
 * Validates a whole QCodeProgram and reports any problems into the error collector.
 */
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Validators {
    interface INy6Validator {
        void Validate(
            IErrorCollect ec,
             QCodeProgram prog);
    }
}
