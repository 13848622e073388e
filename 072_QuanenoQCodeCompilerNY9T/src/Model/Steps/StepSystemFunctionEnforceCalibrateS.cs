/*
 * System-function step that emits the lowercase command enforce_calibrate_s with no operands;
 * collectInformation and validate are both empty, so no chip-series check is made.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  using System;
  using System.Collections.Generic;
  using Quaneno.QCode.Compiler.CodeGen.Nyasm;
  using Quaneno.QCode.Compiler.NY9T.Services;
  using Quaneno.QCode.Compiler.Validators;

  internal class StepSystemFunctionEnforceCalibrateS : StepSystemFunction
  {
    override public void collectInformation(IServiceProvider provider)
    {
    }

    override public void validate(IErrorCollect ec, IServiceProvider provider)
    {
    }

    override public INyasmCode codegen(IServiceProvider provider)
    {
      return new NyasmCommand("enforce_calibrate_s");
    }

    /// <summary>
    /// The step is forbidden in interrupt service routine paths and in init subroutine paths.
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
