/*
 * Declares a port target, a port first source and a VAR second source, and turns a matched
 * assignment into one M_QCI_PyOrVar command. Codegen reads TargetOp, SourceOp1 and SourceOp2, so
 * these must be set first.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
  internal class AssignPortOrRegToPort : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
  {
    public override SymbolType RequiredTargetType
    {
      get;
    } = SymbolType.PORT;

    public override SymbolType RequiredSourceOp1Type
    {
      get;
    } = SymbolType.PORT;

    public override SymbolType RequiredSourceOp2Type
    {
      get;
    } = SymbolType.VAR;

    /// <summary>
    /// The argument order is the target port, then the source port, then the variable. The variable
    /// comes through RegisterValue, because SourceOp2 is required to be VAR.
    /// </summary>
    public override INyasmCode Codegen(IServiceProvider provider)
    {
      return new NyasmCommand("M_QCI_PyOrVar", new INyasmExpression[]
      {
        CodegenHelper.AsExpression(TargetOp.PortValue),
        CodegenHelper.AsExpression(SourceOp1.PortValue),
        CodegenHelper.AsExpression(SourceOp2.RegisterValue)
      });
    }
  }
}
