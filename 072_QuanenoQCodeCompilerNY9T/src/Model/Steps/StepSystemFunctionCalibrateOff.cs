/*
 * System-function step that emits TOUCH_KEY_CALIBRATE_OFF with no operands; validate adds
 * Feature_N_Is_Not_Supported for every chip series except NY9TA, and collection is empty.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  using System;
  using System.Collections.Generic;
  using Quaneno.QCode.Compiler.CodeGen.Nyasm;
  using Quaneno.QCode.Compiler.NY9T.Services;
  
  internal class StepSystemFunctionCalibrateOff : StepSystemFunction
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
      return new NyasmCommand("TOUCH_KEY_CALIBRATE_OFF");
    }

    /// <summary>
    /// Lists the path kinds this step may not appear in: the interrupt service routine and the init
    /// subroutine.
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
