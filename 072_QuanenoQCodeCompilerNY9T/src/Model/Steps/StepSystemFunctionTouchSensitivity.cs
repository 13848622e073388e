/*
 * System-function step that sets touch sensitivity from a numeric operand. validate reports chip
 * series other than NY9TA and checks Sensitivity. codegen emits TOUCH_KEY_SENSITIVITY with
 * Sensitivity's number value.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  using System;
  using System.Collections.Generic;
  using Quaneno.QCode.Compiler.CodeGen.Nyasm;
  using Quaneno.QCode.Compiler.NY9T.Services;
  using Quaneno.QCode.Compiler.NY9T.Validators;
  using Quaneno.QCode.Compiler.Validators;

  internal class StepSystemFunctionTouchSensitivity : StepSystemFunction
  {
    public Operand Sensitivity { get; set; }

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
      
      
      // A null Sensitivity skips the check. Otherwise it must be of NY9T number type and is
      // checked against the bounds 0 and 7.
      if (this.Sensitivity != null)
      {
        ParameterRules.Apply(ParameterRules.Range(NY9TParameterRules.OfNY9TType(NY9TSymbolType.NUMBER), 0, 7),
          new Operand[] {
            this.Sensitivity
          }).PopulateTo(ec);
      }
    }

    override public INyasmCode codegen(IServiceProvider provider)
    {
      // Reads Sensitivity.NumberValue, so codegen needs a Sensitivity operand to be set.
      return new NyasmCommand("TOUCH_KEY_SENSITIVITY",
        CodegenHelper.AsExpression(this.Sensitivity.NumberValue));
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
