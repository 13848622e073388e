/*
 * Serial-transmit step that sends one numeric Value. Validation adds a 0 to 65535 number check
 * after the base mode checks, and codegen emits Sc_TX_DATA with the inherited TargetMode followed
 * by the value.
 */
using System;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  internal class StepSystemFunctionScTxData : StepSystemFunctionScTxBase
  {
    public StepSystemFunctionScTxData()
    {
    }

    public NY9TOperand Value { get; set; }

    public override void validate(IErrorCollect ec, IServiceProvider provider)
    {
      base.validate(ec, provider);
      // Value is range-checked only when present.
      if(Value != null)
      {
        ParameterRules.Apply(ParameterRules.Range(NY9TParameterRules.OfNY9TType(NY9TSymbolType.NUMBER), 0, 65535, ""), Value).PopulateTo(ec);
      }
    }

    public override INyasmCode codegen(IServiceProvider provider)
    {
      return new NyasmCommand("Sc_TX_DATA", CodegenHelper.AsExpression(TargetMode), CodegenHelper.AsExpression(Value.NumberValue));
    }
  }
}
