/*
 * System-function step that reads into a register operand. collectInformation resolves Op and sets
 * ConfigId.RADJ in the program configuration. validate checks Op and requires it to be a register.
 * codegen emits ReadRAdj_R with the register's page and name, so Op must be set and resolved
 * before that call.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  using System;
  using System.Collections.Generic;
  using Quaneno.QCode.Compiler.CodeGen.Nyasm;
  using Quaneno.QCode.Compiler.NY9T.Services;
  using Quaneno.QCode.Compiler.NY9T.Validators;
  using Quaneno.QCode.Compiler.Validators;

  internal class StepSystemFunctionReadRadj : StepSystemFunction
  {
    private NY9TOperand op;

    public NY9TOperand Op {
      get { return this.op; }
      set { this.op = value; }
    }

    override public void collectInformation(IServiceProvider provider)
    {
      var os = provider.GetService<IOperandService>();
      var pc = provider.GetService<IProgramConfig>();
      os.findOperand(this.op);
      // Sets RADJ during collection, so the program configuration records it before any validation
      // or code generation runs.
      pc.Set(ConfigId.RADJ);
    }

    override public void validate(IErrorCollect ec, IServiceProvider provider)
    {

      var os = provider.GetService<IOperandService>();
      os.validateOperand(ec, this.op);
      // Adds an error unless Op has the NY9T register type.
      ParameterRules.Apply(NY9TParameterRules.OfNY9TType(NY9TSymbolType.REGISTER), new Operand[] {
        this.op
      }).PopulateTo(ec);
    }

    override public INyasmCode codegen(IServiceProvider provider)
    {
      var option = provider.GetService<IOptionService>();
      var registerService = provider.GetService<IRegisterService>();
      // The register is looked up by Op's register name to get the page placed before the name.
      var reg = registerService.GetRegisterByName(this.op.RegisterValue);
      return new NyasmCommand("ReadRAdj_R",
        CodegenHelper.AsPageExpression(reg.Page),
        CodegenHelper.AsExpression(this.op.RegisterValue));
    }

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
