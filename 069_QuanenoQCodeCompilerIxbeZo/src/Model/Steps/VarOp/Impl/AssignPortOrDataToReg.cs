/*
 * Declares a VAR target, a port first source and a number second source, and turns a matched
 * assignment into one M_QCI_PxOrDat command. Codegen reads TargetOp, SourceOp1 and SourceOp2, so
 * these must be set first.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
  internal class AssignPortOrDataToReg : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
  {
    public override SymbolType RequiredTargetType
    {
      get;
    } = SymbolType.VAR;

    public override SymbolType RequiredSourceOp1Type
    {
      get;
    } = SymbolType.PORT;

    public override SymbolType RequiredSourceOp2Type
    {
      get;
    } = SymbolType.NUMBER;

    /// <summary>
    /// The target is a variable, so it is read through RegisterValue rather than PortValue. Its
    /// position is still first, followed by the source port and the literal number.
    /// </summary>
    public override INyasmCode Codegen(IServiceProvider provider)
    {
      return new NyasmCommand("M_QCI_PxOrDat", new INyasmExpression[]
      {
        CodegenHelper.AsExpression(TargetOp.RegisterValue),
        CodegenHelper.AsExpression(SourceOp1.PortValue),
        CodegenHelper.AsExpression(SourceOp2.NumberValue)
      });
    }
  }
}
