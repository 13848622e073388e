/*
 * Routes one program path to the validation hook for its kind, so a rule class overrides only the
 * hooks for the kinds it cares about and inherits empty ones for the rest. ValidatePath tests the
 * path against six model types in a fixed order and calls the hook for the first type that
 * matches. A path that matches none of the six gets no checks.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Infos;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators.PathRules
{
    class AbstractPathValidateRule : IPathValidateRule
    {
        public void ValidatePath(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            var svc = provider.GetService<Services.IValidateElementService>();

            // The first matching type test wins, so if one of these types derives from another,
            // the earlier test takes the path and the later hooks never see it.
            if (path is Model.Paths.QCodeMacro)
            {
                validateMacro(path as Model.Paths.QCodeMacro, ec, provider);
            }
            else if (path is Model.Paths.QCodeSentence)
            {
                validateSentence(path as Model.Paths.QCodeSentence, ec, provider);
            }
            else if (path is Model.Paths.QCodeSubroutine)
            {
                validateSubroutine(path as Model.Paths.QCodeSubroutine, ec, provider);
            }
            else if (path is Model.Paths.QCodeIrReceivePath)
            {
                validateIrReceivePath(path as Model.Paths.QCodeIrReceivePath, ec, provider);
            }
            else if (path is Model.Paths.QCodePath)
            {
                validatePath(path as Model.Paths.QCodePath, ec, provider);
            }
            else if (path is Model.Paths.QCodeBgPath)
            {
                validateBgPath(path as Model.Paths.QCodeBgPath, ec, provider);
            }
        }

        /// <summary>
        /// Each hook is empty by default, so a rule that does not override it adds no errors for
        /// that kind of path.
        /// </summary>
        protected virtual void validatePath(Model.Paths.QCodePath path, IErrorCollect ec, IServiceProvider provider)
        { }

        protected virtual void validateIrReceivePath(Model.Paths.QCodeIrReceivePath path, IErrorCollect ec, IServiceProvider provider)
        { }

        protected virtual void validateBgPath(Model.Paths.QCodeBgPath bg1, IErrorCollect ec, IServiceProvider provider)
        { }

        protected virtual void validateMacro(Model.Paths.QCodeMacro macro, IErrorCollect ec, IServiceProvider provider)
        { }

        protected virtual void validateSentence(Model.Paths.QCodeSentence sentence, IErrorCollect ec, IServiceProvider provider)
        { }

        protected virtual void validateSubroutine(Model.Paths.QCodeSubroutine subroutine, IErrorCollect ec, IServiceProvider provider)
        { }
    }
}
