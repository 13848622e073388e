/*
 * Compiles a resume-PWM step into a ResumePWM command. Validation checks an optional Thread
 * operand against the thread rule and reports PWM_NOT_USED when no PWM I/O pin is configured.
 * ForbiddenPaths keeps the step out of task and interrupt paths.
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
  internal class StepSystemFunctionResumePwm : StepSystemFunction
  {
    public NY9TOperand Thread { get; set; }

    public override INyasmCode codegen(IServiceProvider provider)
    {
      // With no Thread operand the literal 3 is emitted as the argument; otherwise the operand's
      // number value is passed through.
      return new NyasmCommand("ResumePWM", Thread == null ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(Thread.NumberValue));
    }

    public override void collectInformation(IServiceProvider provider)
    {
    }

    public override void validate(IErrorCollect ec, IServiceProvider provider)
    {
      var pwmIo = provider.GetService<IPwmIoService>();
      var option = provider.GetService<IOptionService>();
      // Thread is optional, so the thread rule only runs when an operand was given.
      if(Thread != null)
      {
        ParameterRules.Apply(NY9TParameterRules.IsThread(), Thread).PopulateTo(ec);
      }
      if(pwmIo.PwmIoPinCount == 0)
      {
        ec.Add(Location, QCodeErrorId.PWM_NOT_USED);
      }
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
