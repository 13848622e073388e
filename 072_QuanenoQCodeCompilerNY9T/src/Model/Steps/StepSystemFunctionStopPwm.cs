/*
 * Compiles a stop-PWM step into a StopPWM command. Its argument is the Thread operand's number, or
 * the literal 3 when Thread is null. Validation applies the thread rule to Thread and reports
 * PWM_NOT_USED when no PWM I/O pin is configured. Task and interrupt paths are forbidden.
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
  internal class StepSystemFunctionStopPwm : StepSystemFunction
  {
    public StepSystemFunctionStopPwm()
    {
      // NOP
    }

    /// <summary>
    /// Typed as the general Operand, while the resume step uses NY9TOperand.
    /// </summary>
    public Operand Thread { get; set; }

    public override void collectInformation(IServiceProvider provider)
    {
    }

    public override void validate(IErrorCollect ec, IServiceProvider provider)
    {
      var pwmIo = provider.GetService<IPwmIoService>();
      var option = provider.GetService<IOptionService>();
      ParameterRules.Apply(NY9TParameterRules.IsThread(), Thread).PopulateTo(ec);
      if(pwmIo.PwmIoPinCount == 0)
      {
        ec.Add(Location, QCodeErrorId.PWM_NOT_USED);
      }
    }

    public override INyasmCode codegen(IServiceProvider provider)
    {
      return new NyasmCommand("StopPWM", Thread == null ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(Thread.NumberValue));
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
