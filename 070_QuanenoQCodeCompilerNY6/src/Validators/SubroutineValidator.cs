/*
 * Reports ID0170 for each conditional step in a subroutine that uses inline steps rather than a
 * named target on either branch. A CondVisitor is applied to every subroutine from the subroutine
 * service, and its handler closure receives each conditional step it visits.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;
using System;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
  internal class SubroutineValidator : INy6Validator
  {
    private IServiceProvider provider;

    public SubroutineValidator(IServiceProvider provider)
    {
      this.provider = provider;
    }

    public void Validate(IErrorCollect ec, QCodeProgram prog)
    {
      var svr = provider.GetService<ISubroutineService>();

      var v = new CondVisitor() { Handler = (step) =>
      {
        validateConditional(ec, step);
      }};
      foreach (var item in svr.Subroutines)
      {
        item.Accept(v);
      }
    }

    private void validateConditional(IErrorCollect ec, StepConditionalBase cond)
    {
      // && binds tighter than ||, so either branch having no path object and non-null inline steps
      // triggers the error.
      if (cond.TruePath == null && cond.TrueSteps != null || cond.FalsePath == null && cond.FalseSteps != null)
      {
        ec.Add(cond.Location, QCodeErrorId.ID0170);
      }
    }
    private class CondVisitor : NY6ModelWalker
    {
      public System.Action<StepConditionalBase> Handler;
      public override void VisitStep(IQCodeStep step)
      {
        // The base walk runs first, then the handler gets the step if it is a conditional.
        base.VisitStep(step);

        if (step is StepConditionalBase)
        {
          if (Handler != null)
          {
            Handler(step as StepConditionalBase);
          }
        }
      }
    }
  }
}
