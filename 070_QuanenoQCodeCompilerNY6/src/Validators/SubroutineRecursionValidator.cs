/*
 * Checks each subroutine of a program for calls back to itself and for calling other subroutines.
 * For every subroutine a new SubroutineVisitor walks its steps recursively. The walk follows
 * subroutine calls, repeat sets and both branches of conditional steps. A branch is either a named
 * target, found through the subroutine, path, background-path and macro services, or a list of
 * inline steps. Validate turns HasRecursion into ID0466 and CallingDepthOver into ID0468 at the
 * subroutine's location.
 */
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
  internal class SubroutineRecursionValidator : INy6Validator
  {
    public void Validate(IErrorCollect ec, QCodeProgram prog)
    {
      foreach (var item in prog.Subroutines)
      {
        // A new visitor per subroutine keeps the flags and counters from carrying over between
        // subroutines.
        validateSubroutine(item.Value, ec, prog.Context.ServiceProvider);
      }
    }

    private void validateSubroutine(QCodeSubroutine sub, IErrorCollect ec, IServiceContainer serviceProvider)
    {
      var visitor = new SubroutineVisitor(sub, serviceProvider);
      visitor.Accept(sub.StepsImpl);
      if (visitor.HasRecursion)
      {
        ec.Add(sub.Location, QCodeErrorId.ID0466);
      }

      // The two flags are tested separately, so one subroutine can get both errors.
      if (visitor.CallingDepthOver)
      {
        ec.Add(sub.Location, QCodeErrorId.ID0468);
      }
    }

    private class SubroutineVisitor
    {
      /// <summary>
      /// Caps how deeply step lists are nested during one walk.
      /// </summary>
      private const int maxDepth = 20;
      private const int maxCallingDepth = 1;
      private QCodeSubroutine sub;
      private IServiceProvider provider;
      /// <summary>
      /// Starts at maxCallingDepth, not zero: the first subroutine call met makes 1 + 1 &gt; 1
      /// true, which sets CallingDepthOver and ends the walk of the current list.
      /// </summary>
      private int callingDepth = maxCallingDepth;

      public bool HasRecursion
      {
        get;
        private set;
      }

      public bool CallingDepthOver
      {
        get;
        private set;
      }

      private int currentDepth;
      public SubroutineVisitor(QCodeSubroutine sub, IServiceProvider provider)
      {
        this.sub = sub;
        this.provider = provider;
      }

      public void Accept(IEnumerable<Step> steps)
      {
        // currentDepth is raised before the limit test and lowered again when a walk hits the
        // limit, so later lists of this visitor are still walked.
        currentDepth++;

        if (currentDepth > maxDepth)
        {
          currentDepth--;
          return;
        }

        foreach (var item in steps)
        {
          if (item.Type == StepType.SUBROUTINE)
          {
            // Case-insensitive name lookup; the depth test below runs before the result is used.
            var path = provider.GetService<ISubroutineService>().Subroutines.FirstOrDefault((o) => String.Compare(o.Name, item.Name, ignoreCase: true) == 0);
            if (callingDepth + 1 > maxCallingDepth)
            {
              CallingDepthOver = true;
              return;
            }

            // Only a call to the very subroutine being checked, compared without case, counts as
            // recursion.
            if (String.Compare(sub.Name, item.Name, ignoreCase: true) == 0)
            {
              HasRecursion = true;
              return;
            }
            // The count is raised around the nested walk and restored afterwards, so later steps
            // in this list see the caller's depth.
            ++callingDepth;
            Accept(path.StepsImpl);
            --callingDepth;
          }
          else if (item is StepRepeatSet)
          {
            var set = item as StepRepeatSet;
            // Repeat sets are walked with the same calling depth, since they do not enter a
            // subroutine.
            Accept(set.Steps);
          }
          else if (item is StepConditionalBase)
          {
            // Named branch targets are followed; a branch without a target walks its inline steps.
            string truePath = (item as StepConditionalBase).TruePath?.Text;
            string falsePath = (item as StepConditionalBase).FalsePath?.Text;

            // The services are fetched again for each conditional step.
            var subSver = provider.GetService<ISubroutineService>();
            var pathSvr = provider.GetService<IPathService>();
            var mSrv = provider.GetService<IMacroService>();

            // A branch name is resolved in this order: subroutines, main paths, Bg1 paths, Bg2
            // paths, macros; the first match is walked, and a name matching none of them is
            // skipped.
            if (!string.IsNullOrEmpty(truePath))
            {
              if (subSver.Exists(truePath))
              {
                var path = subSver.Subroutines.First((o) => String.Compare(o.Name, truePath, ignoreCase: true) == 0);
                // Branch targets that are subroutines go through the same depth and recursion
                // tests as direct calls.
                if (callingDepth + 1 > maxCallingDepth)
                {
                  CallingDepthOver = true;
                  return;
                }

                if (String.Compare(sub.Name, truePath, ignoreCase: true) == 0)
                {
                  HasRecursion = true;
                  return;
                }
                ++callingDepth;
                Accept(path.StepsImpl);
                --callingDepth;
              }
              else if (pathSvr.Paths.Any((o) => String.Compare(o.Name, truePath, ignoreCase: true) == 0))
              {
                var path = pathSvr.Paths.First((o) => String.Compare(o.Name, truePath, ignoreCase: true) == 0);
                Accept(path.StepsImpl);
              }
              else if (pathSvr.Bg1Paths.Any((o) => String.Compare(o.Name, truePath, ignoreCase: true) == 0))
              {
                var path = pathSvr.Bg1Paths.First((o) => String.Compare(o.Name, truePath, ignoreCase: true) == 0);
                Accept(path.StepsImpl);
              }
              else if (pathSvr.Bg2Paths.Any((o) => String.Compare(o.Name, truePath, ignoreCase: true) == 0))
              {
                var path = pathSvr.Bg2Paths.First((o) => String.Compare(o.Name, truePath, ignoreCase: true) == 0);
                Accept(path.StepsImpl);
              }
              else if (mSrv.Exists(truePath))
              {
                var path = mSrv.Get(truePath);
                Accept(path.StepsImpl);
              }
            }
            else if ((item as StepConditionalBase).TruePath == null && (item as StepConditionalBase).TrueSteps != null)
            {
              Accept((item as StepConditionalBase).TrueSteps);
            }

            // The false branch mirrors the true branch, with the same lookup order and the same
            // tests.
            if (!string.IsNullOrEmpty(falsePath))
            {
              if (subSver.Exists(falsePath))
              {
                var path = subSver.Get(falsePath);
                if (callingDepth + 1 > maxCallingDepth)
                {
                  CallingDepthOver = true;
                  return;
                }

                if (String.Compare(sub.Name, falsePath, ignoreCase: true) == 0)
                {
                  HasRecursion = true;
                  return;
                }
                ++callingDepth;
                Accept(path.StepsImpl);
                --callingDepth;
              }
              else if (pathSvr.Paths.Any((o) => String.Compare(o.Name, falsePath, ignoreCase: true) == 0))
              {
                var path = pathSvr.Paths.First((o) => String.Compare(o.Name, falsePath, ignoreCase: true) == 0);
                Accept(path.StepsImpl);
              }
              else if (pathSvr.Bg1Paths.Any((o) => String.Compare(o.Name, falsePath, ignoreCase: true) == 0))
              {
                var path = pathSvr.Bg1Paths.First((o) => String.Compare(o.Name, falsePath, ignoreCase: true) == 0);
                Accept(path.StepsImpl);
              }
              else if (pathSvr.Bg2Paths.Any((o) => String.Compare(o.Name, falsePath, ignoreCase: true) == 0))
              {
                var path = pathSvr.Bg2Paths.First((o) => String.Compare(o.Name, falsePath, ignoreCase: true) == 0);
                Accept(path.StepsImpl);
              }
              else if (mSrv.Exists(falsePath))
              {
                var path = mSrv.Get(falsePath);
                Accept(path.StepsImpl);
              }
            }
            else if ((item as StepConditionalBase).FalsePath == null && (item as StepConditionalBase).FalseSteps != null)
            {
              Accept((item as StepConditionalBase).FalseSteps);
            }
          }
        }
        // Lowered after the list is finished, so that sibling lists start from the caller's depth.
        currentDepth--;
      }

      /// <summary>
      /// Builds one list from the true branch followed by the false branch. Each named target uses
      /// the first match among main, Bg1 and Bg2 paths and macros, and adds nothing if none match.
      /// A branch without a path object adds its inline steps instead.
      /// </summary>
      private IEnumerable<Step> getConditionalSteps(StepConditionalBase step, IServiceProvider provider)
      {
        var pSvr = provider.GetService<IPathService>();
        var mSvr = provider.GetService<IMacroService>();

        var cond = step;
        var steps = new List<Step>();

        if (cond.TruePath != null)
        {
          if (pSvr.Paths.Any((o) => String.Compare(o.Name, cond.TruePath.Text, ignoreCase: true) == 0))
          {
            steps.AddRange(pSvr.Paths.First((o) => String.Compare(o.Name, cond.TruePath.Text, ignoreCase: true) == 0).StepsImpl);
          }
          else if (pSvr.Bg1Paths.Any((o) => String.Compare(o.Name, cond.TruePath.Text, ignoreCase: true) == 0))
          {
            steps.AddRange(pSvr.Bg1Paths.First((o) => String.Compare(o.Name, cond.TruePath.Text, ignoreCase: true) == 0).StepsImpl);
          }
          else if (pSvr.Bg2Paths.Any((o) => String.Compare(o.Name, cond.TruePath.Text, ignoreCase: true) == 0))
          {
            steps.AddRange(pSvr.Bg2Paths.First((o) => String.Compare(o.Name, cond.TruePath.Text, ignoreCase: true) == 0).StepsImpl);
          }
          else if (mSvr.Exists(cond.TruePath.Text))
          {
            steps.AddRange(mSvr.Get(cond.TruePath.Text).StepsImpl);
          }
        }
        else
        {
          steps.AddRange(cond.TrueSteps);
        }

        if (cond.FalsePath != null)
        {
          if (pSvr.Paths.Any((o) => String.Compare(o.Name, cond.FalsePath.Text, ignoreCase: true) == 0))
          {
            steps.AddRange(pSvr.Paths.First((o) => String.Compare(o.Name, cond.FalsePath.Text, ignoreCase: true) == 0).StepsImpl);
          }
          else if (pSvr.Bg1Paths.Any((o) => String.Compare(o.Name, cond.FalsePath.Text, ignoreCase: true) == 0))
          {
            steps.AddRange(pSvr.Bg1Paths.First((o) => String.Compare(o.Name, cond.FalsePath.Text, ignoreCase: true) == 0).StepsImpl);
          }
          else if (pSvr.Bg2Paths.Any((o) => String.Compare(o.Name, cond.FalsePath.Text, ignoreCase: true) == 0))
          {
            steps.AddRange(pSvr.Bg2Paths.First((o) => String.Compare(o.Name, cond.FalsePath.Text, ignoreCase: true) == 0).StepsImpl);
          }
          else if (mSvr.Exists(cond.FalsePath.Text))
          {
            steps.AddRange(mSvr.Get(cond.FalsePath.Text).StepsImpl);
          }
        }
        else
        {
          steps.AddRange(cond.FalseSteps);
        }

        return steps;
      }
    }
  }
}
