/*
 * System-function step that emits AutoJudge_CALIBRATE with no operands; collectInformation does
 * nothing, and validate reports Feature_N_Is_Not_Supported on any chip series other than NY9TA.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  using System;
  using System.Collections.Generic;
  using Quaneno.QCode.Compiler.CodeGen.Nyasm;
  using Quaneno.QCode.Compiler.NY9T.Services;

  internal class StepSystemFunctionAutoJudgeCalibrate : StepSystemFunction
  {
    override public void collectInformation(IServiceProvider provider)
    {
    }

    override public void validate(IErrorCollect ec, IServiceProvider provider)
    {
      var option = provider.GetService<IOptionService>();
      if (option.ChipSeries != ChipGroup.NY9TA)
      {
        ec.Add(this.Location, QCodeErrorId.Feature_N_Is_Not_Supported);
      }
    }

    override public INyasmCode codegen(IServiceProvider provider)
    {
      return new NyasmCommand("AutoJudge_CALIBRATE");
    }

    /// <summary>
    /// This step is not allowed in interrupt service routine paths or init subroutine paths.
    /// </summary>
    override protected IEnumerable<PathType> ForbiddenPaths {
      get {
        return new PathType[] {
          PathType.INTERRUPT_ISR,
          PathType.INIT_SUB_ROUTINE
        };
      }
    }
  }
}
