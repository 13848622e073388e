/*
 * One rule that checks a path, reporting errors to the collector and using services from the
 * provider.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    internal interface IPathValidateRule
    {
        void ValidatePath(IQCodePath path, IErrorCollect ec, IServiceProvider provider);
    }
}
