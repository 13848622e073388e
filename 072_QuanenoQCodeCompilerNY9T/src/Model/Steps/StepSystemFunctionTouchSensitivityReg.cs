/*
 * System-function step that sets touch sensitivity from a register. collectInformation resolves
 * Op. validate reports chip series other than NY9TA and requires Op to be a register. codegen
 * emits TOUCH_KEY_SENSITIVITY_R with the register's page and name. Unlike the ReadRadj step, it
 * does not set ConfigId.RADJ, and validate never calls validateOperand.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  using System;
  using System.Collections.Generic;
  using Quaneno.QCode.Compiler.CodeGen.Nyasm;
  using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
  using Quaneno.QCode.Compiler.NY9T.Services;
  using Quaneno.QCode.Compiler.NY9T.Validators;
  using Quaneno.QCode.Compiler.Validators;

  internal class StepSystemFunctionTouchSensitivityReg : StepSystemFunction
  {
    private NY9TOperand op;
    public NY9TOperand Op {
      get { return this.op; }
      set { this.op = value; }
    }

    override public void collectInformation(IServiceProvider provider)
    {
      var os = provider.GetService<IOperandService>();
      os.findOperand(this.op);
    }

    override public void validate(IErrorCollect ec, IServiceProvider provider)
    {
      var option = provider.GetService<IOptionService>();
      if (option.ChipSeries != ChipGroup.NY9TA)
      {
        ec.Add(this.Location, QCodeErrorId.Feature_N_Is_Not_Supported);
      }
      ParameterRules.Apply(NY9TParameterRules.OfNY9TType(NY9TSymbolType.REGISTER), new Operand[] {
        this.Op
      }).PopulateTo(ec);
    }

    override public INyasmCode codegen(IServiceProvider provider)
    {
      var option = provider.GetService<IOptionService>();
      var registerService = provider.GetService<IRegisterService>();
      // Looks up the register by Op's register name to get its page, so Op must name a register
      // the register service knows.
      var reg = registerService.GetRegisterByName(this.Op.RegisterValue);
      return new NyasmCommand("TOUCH_KEY_SENSITIVITY_R",
        CodegenHelper.AsPageExpression(reg.Page),
        CodegenHelper.AsExpression(this.Op.RegisterValue));
    }

    /// <summary>
    /// Interrupt service routine paths and init subroutine paths may not contain this step.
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
