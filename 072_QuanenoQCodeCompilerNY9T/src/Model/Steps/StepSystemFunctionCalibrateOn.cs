/*
 * System-function step that emits TOUCH_KEY_CALIBRATE_ON with no operands; collectInformation is
 * empty, and validate reports Feature_N_Is_Not_Supported unless the chip series is NY9TA.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  using System;
  using System.Collections.Generic;
  using Quaneno.QCode.Compiler.CodeGen.Nyasm;
  using Quaneno.QCode.Compiler.NY9T.Services;
  using Quaneno.QCode.Compiler.Validators;

  internal class StepSystemFunctionCalibrateOn : StepSystemFunction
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
      return new NyasmCommand("TOUCH_KEY_CALIBRATE_ON");
    }

    /// <summary>
    /// The step is rejected when it appears in an interrupt service routine path or an init
    /// subroutine path.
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
