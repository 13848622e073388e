/*
 * Bans timer and comparison-counter use while mixed voice output is active. The check is on when
 * any VOICE_MIXED channel from 0 to 5 is configured or an SPI file is attached; otherwise nothing
 * is checked. A walker reports ID0524 on each step of a listed system-function type, and a path
 * stored under the key `int_tmr` gets the same error.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Core;
using Resx = Quaneno.QCode.Compiler.NY6.Resources;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.Action.Service;
using Quaneno.Tools;
using Quaneno.Resource;
using Quaneno.Bin.Html;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
  internal class VoiceMixModeWithTimerValidateRule : INy6Validator
  {
    public void Validate(IErrorCollect ec, QCodeProgram prog)
    {
      if (!checkMixMode(prog))
      {
        return;
      }
      validateSteps(ec, prog);
      validatePaths(ec, prog);
    }

    private void validatePaths(IErrorCollect ec, QCodeProgram prog)
    {
      // A timer-interrupt path keyed `int_tmr` is itself reported, at the path's location.
      if (prog.Paths.ContainsKey("int_tmr"))
      {
        ec.Add(prog.Paths["int_tmr"].Location, QCodeErrorId.ID0524);
      }
    }

    private void validateSteps(IErrorCollect ec, QCodeProgram prog)
    {
      var types = new Type[]{
        typeof(StepSystemFunctionTmrOn),
        typeof(StepSystemFunctionTmrOff),
        typeof(StepSystemFunctionTmrRead),
        typeof(StepSystemFunctionCompCntOn),
        typeof(StepSystemFunctionCompCntOff)
      };
      System.Action<Step> func = (o) =>
      {
        // Matches the exact runtime type, so subclasses of the listed step types are not reported.
        if (Array.Exists(types, (p) => p == o.GetType()))
        {
          ec.Add(o.Location, QCodeErrorId.ID0524);
        }
      };
      var w = new StepWalker() { StepCheck = func };
      prog.Accept(w);
    }

    private bool checkMixMode(QCodeProgram prog)
    {
      var conf = prog.Context.ServiceProvider.GetService<IProgramConfigService>();
      // An attached SPI file alone is enough to turn the checks on.
      return conf.IsAnySet(
            ConfigId.VOICE_MIXED_CH0,
            ConfigId.VOICE_MIXED_CH1,
            ConfigId.VOICE_MIXED_CH2,
            ConfigId.VOICE_MIXED_CH3,
            ConfigId.VOICE_MIXED_CH4,
            ConfigId.VOICE_MIXED_CH5
        ) || prog.SpiFile != null;
    }

    private class StepWalker : NY6ModelWalker
    {
      public System.Action<Step> StepCheck { get; set; }

      /// <summary>
      /// Only visited steps that are Step instances reach StepCheck; base.VisitStep is not called
      /// in this override.
      /// </summary>
      public override void VisitStep(IQCodeStep s)
      {
        var stepImpl = s as Step;
        if (stepImpl != null)
        {
          StepCheck(stepImpl);
        }
      }
    }
  }
}
