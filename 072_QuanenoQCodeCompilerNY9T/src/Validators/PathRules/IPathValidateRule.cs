/*
 * Validates one path, reporting to an error collector, with a service provider available.
 */
using System;

namespace Quaneno.QCode.Compiler.NY9T.Validators.PathRules
{
    interface IPathValidateRule
    {
        void ValidatePath(IQCodePath path,IErrorCollect ec,IServiceProvider provider);
    }
}
