/*
 * Rejects path names that collide with built-in register names or reserved names. It covers every
 * path kind except IR receive paths, whose hook is not overridden, and each overridden hook
 * forwards to one shared check.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators.PathRules
{
    class PathNameValidateRule : AbstractPathValidateRule
    {
        protected override void validatePath(Model.Paths.QCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(path, ec, provider);
        }

        protected override void validateBgPath(Model.Paths.QCodeBgPath bg1, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(bg1, ec, provider);
        }

        protected override void validateMacro(Model.Paths.QCodeMacro macro, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(macro, ec, provider);
        }

        protected override void validateSentence(Model.Paths.QCodeSentence sentence, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(sentence, ec, provider);
        }

        protected override void validateSubroutine(Model.Paths.QCodeSubroutine subroutine, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(subroutine, ec, provider);
        }

        /// <summary>
        /// The two tests are independent, so a name that is both a built-in register and a reserved
        /// name is reported twice, once under each error id.
        /// </summary>
        private void validateSingle(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            if (BuiltinRegisterNameChecker.CheckIsRegister(path.Name))
            {
                ec.Add(path.Location, QCodeErrorId.RCC_PATH_CANNT_BE_REGISTER, path.Name);
            }
            if (QCodeReservedNames.Exists(path.Name))
            {
                ec.Add(path.Location, QCodeErrorId.RCC_SYMBOL_NAME_CONFLICT, path.Name);
            }
        }
    }
}
