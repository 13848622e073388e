/*
 * Declares one check on an IQCodePath, given an IServiceProvider, reporting through IErrorCollect.
 */
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    internal interface IPathValidateRule
    {
        void ValidatePath(IQCodePath path, IErrorCollect ec, IServiceProvider provider);
    }
}
