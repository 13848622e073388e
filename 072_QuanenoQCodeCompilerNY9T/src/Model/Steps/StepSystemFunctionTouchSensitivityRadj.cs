/*
 * System-function step that emits TOUCH_KEY_SENSITIVITY_Radj with no operands. During collection
 * it sets ConfigId.RADJ in the program configuration, and validate reports nothing.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  using System;
  using System.Collections.Generic;
  using Quaneno.QCode.Compiler.CodeGen.Nyasm;
  using Quaneno.QCode.Compiler.NY9T.Services;

  internal class StepSystemFunctionTouchSensitivityRadj : StepSystemFunction
  {
    override public void collectInformation(IServiceProvider provider)
    {
      var pc = provider.GetService<IProgramConfig>(); 
      pc.Set(ConfigId.RADJ);
    }

    override public void validate(IErrorCollect ec, IServiceProvider provider)
    {
    }

    override public INyasmCode codegen(IServiceProvider provider)
    {
      return new NyasmCommand("TOUCH_KEY_SENSITIVITY_Radj");
    }

    /// <summary>
    /// The step may not appear in an interrupt service routine path or an init subroutine path.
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
