/*
 * Reports a macro, sentence, subroutine or background path whose name parses as a special path
 * type that the selected chip body supports. Plain paths and IR receive paths keep the empty base
 * hooks and are not checked here.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
using System;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Infos;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators.PathRules
{
    class SpecialPathAsBgPathRule : AbstractPathValidateRule
    {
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

        private void validateSingle(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            var optSvc = provider.GetService<IOptionService>();
            // A name that parses to PathType.NONE is an ordinary name and passes. A special name
            // passes only when PathTypeUtil.Supports says the body id from the option service does
            // not support it.
            var type = PathTypeUtil.ParsePathType(path.Name);
            if (type != PathType.NONE)
            {
                if (PathTypeUtil.Supports(type, optSvc.Body.Id))
                {
                    ec.Add(path.Location, QCodeErrorId.RCC_SPECIAL_NAME_AS_BGPATH_GENERAL);
                }
            }
        }
    }
}
