/*
 * Step that reports whether it is forbidden inside a given path.
 */
using System;

namespace Quaneno.QCode.Compiler
{
    internal interface IUsageRestrictedStep
    {
        Boolean IsForbiddenIn(IQCodePath path, IServiceProvider provider);
    }
}
