/*
 * Extends the base model walk so nested steps are reached: after the base visit, a background or
 * repeat decorator passes the walk to its wrapped step, a conditional to its true then false
 * steps, and a macro setter to its body, each through Accept on this same walker.
 */
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Model
{
  internal class NY9TModelWalker:QCodeModelWalker
  {
    #region メソッド

    public override void VisitStep(IQCodeStep step)
    {
      base.VisitStep(step);

      {
        StepBgDecorator ass = step as StepBgDecorator;
        if (ass != null)
        {
          // A decorator holds one target step; returning here skips the later type checks.
          ass.TargetStep.Accept(this);
          return;
        }
      }

      {
        StepRepeatDecorator ass = step as StepRepeatDecorator;
        if (ass != null)
        {
          ass.TargetStep.Accept(this);
          return;
        }
      }

      {
        StepConditionalBase ass = step as StepConditionalBase;
        if (ass != null)
        {
          if (ass.TrueSteps != null) foreach (Step s in ass.TrueSteps) s.Accept(this);
          if (ass.FalseSteps != null) foreach (Step s in ass.FalseSteps) s.Accept(this);
        }
      }
      {
        StepSetMacro ass = step as StepSetMacro;
        if (ass != null)
        {
          if (ass.Steps != null) foreach (Step s in ass.Steps) s.Accept(this);
        }
      }
    }

    #endregion
  }
}
