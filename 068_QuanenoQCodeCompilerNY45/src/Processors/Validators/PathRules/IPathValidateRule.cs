/*
 * Checks one path and reports problems to the error collector, using services for lookups.
 */
using System;

using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.PathRules
{
    interface IPathValidateRule
    {
        void ValidatePath(IQCodePath path, IErrorCollect ec, System.IServiceProvider provider);
    }
}
