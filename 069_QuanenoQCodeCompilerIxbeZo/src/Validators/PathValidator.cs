/*
 * Runs a fixed list of path rules on every path and macro of the program, then validates the steps
 * inside macros. Validate stores the error collector and provider in fields so the callbacks can
 * reach them; each call overwrites them. The first walk over the program sets only PathAction, so
 * steps are not checked there. StepAction is then set and each macro value is walked again.
 * PathAction stays set during that second walk, so paths met inside macros also go through the
 * rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using IServiceProvider = System.IServiceProvider;
using Quaneno.QCode.Compiler.IxbeZo.Validators.PathRules;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;


namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
  /// <summary>
  /// Validator which will iterate the entire step to find out eligible feature
  /// </summary>
  class PathValidator : IIxbeZoValidator
  {
    IErrorCollect ec;
    IServiceProvider provider;
    /// <summary>
    /// Rules run in insertion order for every path, and each rule runs even after an earlier one
    /// has reported an error.
    /// </summary>
    List<IPathValidateRule> rules = new List<IPathValidateRule>();

    public PathValidator()
    {
      rules.Add(new SpecialPathAsBgPathRule());
      rules.Add(new SpecialPathStepSupportValidateRule());
      rules.Add(new PathNameValidateRule());
      rules.Add(new SpecialPathOptionValidateRule());
      rules.Add(new SpecialPathSupportValidateRule());
    }

    class PathVisitor : QCodeModelWalker
    {
      public Action<IQCodePath> PathAction;
      public Action<IQCodeStep> StepAction;

      /// <summary>
      /// The callback runs before the base walk, so a path is checked before anything beneath it is
      /// visited.
      /// </summary>
      public override void VisitPath(IQCodePath path)
      {
        if (PathAction != null)
          PathAction(path);
        base.VisitPath(path);
      }
      public override void VisitMacro(IQCodePath path)
      {
        if (PathAction != null)
          PathAction(path);
        base.VisitMacro(path);
      }

      public override void VisitStep(IQCodeStep step)
      {
        if (StepAction != null)
          StepAction(step);
        base.VisitStep(step);
      }

    }

    #region IIxbeZoValidator Members

    public void Validate(IErrorCollect ec, IServiceProvider provider)
    {
      this.ec = ec;
      this.provider = provider;
      QCodeProgram program = provider.GetService<QCodeProgram>();
      PathVisitor iter = new PathVisitor();
      iter.PathAction = validateSingle;
      program.Accept(iter);

      iter.StepAction = validateStep;
      foreach (var o in program.Macros.Select(kvp => kvp.Value))
        o.Accept(iter);
    }


    #endregion


    private void validateSingle(IQCodePath path)
    {
      foreach(IPathValidateRule rule in rules)
        rule.ValidatePath(path, ec, provider);
    }

    /// <summary>
    /// The step is cast to the concrete Step type, and its validate method receives only the
    /// provider, not the error collector.
    /// </summary>
    private void validateStep(IQCodeStep s)
    {
      QCode.Compiler.IxbeZo.Model.Step step = s as QCode.Compiler.IxbeZo.Model.Step;
      step.validate(provider);
    }
  }

}
