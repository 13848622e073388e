/*
 * Sends a path to one protected hook, chosen by the path's runtime type. Every hook is empty here,
 * so a subclass overrides only the kinds of path it checks. All other kinds pass without errors.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.PathRules
{
    internal abstract class AbstractPathValidateRule : IPathValidateRule
    {
        public void ValidatePath(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            // The type tests run in this fixed order and the first match wins. A path that passes
            // several tests reaches only the earliest matching hook. A path that matches none of
            // the tests is skipped without any call.
            if (path is QCodeSubroutine)
            {
                validateSubroutine(path, ec, provider);
            }
            else if (path is QCodeSentence)
            {
                validateSentence(path, ec, provider);
            }
            else if (path is QCodeMacro)
            {
                validateMacro(path, ec, provider);
            }
            else if (path is IQCodeIrReceivePath)
            {
                validateIrReceivePath(path, ec, provider);
            }
            else if (path is QCodeBgPath)
            {
                validateBgPath(path, ec, provider);
            }
            else if (path is QCodePath)
            {
                validatePath(path, ec, provider);
            }
        }

        /// <summary>
        /// Every hook does nothing by default, so a kind a subclass does not override adds no
        /// errors.
        /// </summary>
        protected virtual void validateSubroutine(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
        }

        protected virtual void validateSentence(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
        }

        protected virtual void validateMacro(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
        }

        protected virtual void validatePath(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
        }


        protected virtual void validateIrReceivePath(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
        }

        protected virtual void validateBgPath(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
        }
    }
}
