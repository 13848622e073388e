/*
 * Base for steps that work on a list of operands: the constructor marks the step as a variable
 * operation and stores its source location. Subclasses or callers fill Operands.
 * collectInformation resolves each operand through the operand service. validate checks each
 * operand and then rejects a first operand that is a port whose pins are all PWM.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  using System.Collections.Generic;
  using System;
  using Quaneno.QCode.Compiler.NY9T.Services;
  using Quaneno.Core;
  using Quaneno.QCode.Compiler.NY9T.Validators;
  using Quaneno.QCode.Compiler.Validators;
  using Quaneno.QCode.Compiler.NY9T.IOPinMappings;

  internal abstract class AbstractStepVarOp : Step
  {
    /// <summary>
    /// The list is created here and never replaced, so the Operands property always returns this
    /// same list.
    /// </summary>
    private List<NY9TOperand> operands = new List<NY9TOperand>();
    public AbstractStepVarOp(ITextLocation loc)
    {
      this.Type = StepType.VAROP;
      this.Location = loc;
    }
    public List<NY9TOperand> Operands { get { return operands; } }
    override public void collectInformation(IServiceProvider provider)
    {
      var os = provider.GetService<IOperandService>();
      for (int i = 0; i < operands.Count; i++) {
        var op = operands[i];
        os.findOperand(op);
      }
    }

    override public void validate(IErrorCollect ec, IServiceProvider provider)
    {
      var os = provider.GetService<IOperandService> ();

      for (int i = 0; i < operands.Count; i++) {
        os.validateOperand (ec, operands [i]);
      }

      var ioInfo = provider.GetService<INY9TIoInfo> ();

      // Only the first operand gets the PWM port check, so validate needs at least one operand.
      if (Operands [0].Type == SymbolType.PORT
				&& NY9TMicronPinExtensions.IsAllPortPWM (Operands [0].PortValue, ioInfo))
				ec.Add (Operands [0].Location, QCodeErrorId.CannotWritePadDirectionRegister, Operands [0].PortValue.ToString());
    }
  }
}
