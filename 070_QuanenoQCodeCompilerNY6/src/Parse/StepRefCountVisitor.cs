/*
 * Step visitor that asks each step it is given to compute its reference count, passing along the
 * service provider it was built with.
 */
using System;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Parse
{
    class StepRefCountVisitor : IStepVisitor
    {
        public StepRefCountVisitor(IServiceProvider provider)
        {
            Provider = provider;
        }

        public IServiceProvider Provider { get; }

        public void Accept(Step s)
        {
            s.calcRefCount(Provider);
        }
    }
}
