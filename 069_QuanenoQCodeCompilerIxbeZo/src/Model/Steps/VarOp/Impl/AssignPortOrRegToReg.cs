/*
 * Declares a VAR target, a port first source and a VAR second source, and turns a matched
 * assignment into one M_QCI_PxOrVar command. Codegen reads TargetOp, SourceOp1 and SourceOp2, so
 * these must be set first.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
  internal class AssignPortOrRegToReg : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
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
    } = SymbolType.VAR;

    /// <summary>
    /// Both the target and the second source are variables read through RegisterValue. Only
    /// SourceOp1 is read as a port, and the order is target, port, then variable.
    /// </summary>
    public override INyasmCode Codegen(IServiceProvider provider)
    {
      return new NyasmCommand("M_QCI_PxOrVar", new INyasmExpression[]
      {
        CodegenHelper.AsExpression(TargetOp.RegisterValue),
        CodegenHelper.AsExpression(SourceOp1.PortValue),
        CodegenHelper.AsExpression(SourceOp2.RegisterValue)
      });
    }
  }
}
