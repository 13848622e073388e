/*
 * System-function step that emits TOUCH_KEY_CLR with no operands; validate reports
 * Feature_N_Is_Not_Supported on any chip series other than NY9TA, and collectInformation does
 * nothing.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  using System;
  using System.Collections.Generic;
  using Quaneno.QCode.Compiler.CodeGen.Nyasm;
  using Quaneno.QCode.Compiler.NY9T.Services;

  internal class StepSystemFunctionTouchKeyCLR : StepSystemFunction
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
      return new NyasmCommand("TOUCH_KEY_CLR");
    }

    /// <summary>
    /// The step may not be used in interrupt service routine paths or in init subroutine paths.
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
