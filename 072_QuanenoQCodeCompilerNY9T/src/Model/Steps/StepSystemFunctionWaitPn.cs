/*
 * Compiles a wait-PN step whose command depends on the context running it. collectInformation sets
 * the FG, BG1 and BG2 WAITPN config flags for each context the step runs in directly. Inside a
 * subroutine, it also sets them for each context that uses the subroutine. validate reports
 * PWM_NOT_USED when no PWM I/O pin exists, and task and interrupt paths are forbidden.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.Action;
using Quaneno.Signal;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  internal class StepSystemFunctionWaitPn : StepSystemFunction
  {
    public StepSystemFunctionWaitPn()
    {
    }

    public override void collectInformation(IServiceProvider provider)
    {
      IProgramConfig config = provider.GetService<IProgramConfig>();
      if(InSubroutine)
      {
        if(Subroutine.UsedInFg)
        {
          config.Set(ConfigId.FG_WAITPN);
        }
        if (Subroutine.UsedInBg1)
        {
          config.Set(ConfigId.BG1_WAITPN);
        }
        if (Subroutine.UsedInBg2)
        {
          config.Set(ConfigId.BG2_WAITPN);
        }
      }
      if(IsFg) { config.Set(ConfigId.FG_WAITPN); }
      if(IsBg1) { config.Set(ConfigId.BG1_WAITPN); }
      if(IsBg2) { config.Set(ConfigId.BG2_WAITPN); }
    }

    public override void validate(IErrorCollect ec, IServiceProvider provider)
    {
      var pwmIo = provider.GetService<IPwmIoService>();
      var option = provider.GetService<IOptionService>();
      if(pwmIo.PwmIoPinCount == 0)
      {
        ec.Add(Location, QCodeErrorId.PWM_NOT_USED);
      }
    }

    public override INyasmCode codegen(IServiceProvider provider)
    {
      // Checks IsFg, then IsBg1, then IsBg2, and emits FG_WaitPN, BG1_WaitPN or BG2_WaitPN for the
      // first that holds. If none holds, an ArgumentException is thrown instead of emitting code.
      if(IsFg)
      {
        return new NyasmCommand("FG_WaitPN");
      }
      else if(IsBg1)
      {
        return new NyasmCommand("BG1_WaitPN");
      }
      else if(IsBg2)
      {
        return new NyasmCommand("BG2_WaitPN");
      }
      throw new ArgumentException("should not reach here");
    }

    protected override IEnumerable<PathType> ForbiddenPaths
    {
      get
      {
        return new PathType[]
        {
          PathType.TYPE_TASK,
          PathType.TYPE_INTERRUPT
        };
      }
    }
  }
}
