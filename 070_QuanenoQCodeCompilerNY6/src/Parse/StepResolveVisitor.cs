/*
 * Model walker that, after the base walker's handling of each step, resolves any StepUnknown step
 * through the service provider supplied at construction.
 */
using System;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps;

namespace Quaneno.QCode.Compiler.NY6.Parse
{
    class StepResolveVisitor : NY6ModelWalker
    {
        IServiceProvider provider;
        public StepResolveVisitor(IServiceProvider provider)
        {
            this.provider = provider;
        }
        public override void VisitStep(IQCodeStep step)
        {
            base.VisitStep(step);
            if (step is StepUnknown)
            {
                ((StepUnknown)step).Resolve(provider);
            }
        }
    }
}
