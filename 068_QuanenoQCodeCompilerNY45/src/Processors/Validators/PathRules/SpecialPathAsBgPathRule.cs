/*
 * Forbids special path names on background paths, macros, sentences and subroutines. Each of these
 * four hooks leads into one check. That check parses the name and reports
 * SpecialPathBreakInterrupt when the name is a known path type that the configured body supports.
 * Plain paths and IR receive paths keep the empty base hooks, so this rule never flags them.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.PathRules
{
    internal class SpecialPathAsBgPathRule : AbstractPathValidateRule
    {
        protected override void validateBgPath(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(path, ec, provider);
        }

        protected override void validateMacro(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(path, ec, provider);
        }

        protected override void validateSentence(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(path, ec, provider);
        }

        protected override void validateSubroutine(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            validateSingle(path, ec, provider);
        }

        private void validateSingle(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            var optionSrv = provider.GetService<IOptionService>();

            var pathType = PathTypeUtil.ParsePathType(path.Name);

            // Unknown names are ordinary names here. So are special names the body does not
            // support, and neither reports an error.
            if (pathType != PathType.Unknown)
            {
                if (pathType.Supports(optionSrv.Body.Id))
                {
                    //error for special keywords as path name.
                    ec.Add(path.Location, QCodeError.SpecialPathBreakInterrupt);
                }
            }
        }
    }
}
