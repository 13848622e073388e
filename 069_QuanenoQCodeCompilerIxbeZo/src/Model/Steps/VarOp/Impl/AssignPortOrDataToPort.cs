/*
 * Declares a port target, a port first source and a number second source, and turns a matched
 * assignment into one M_QCI_PyOrDat command. Codegen reads TargetOp, SourceOp1 and SourceOp2, so
 * these must already be set when it runs.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
  internal class AssignPortOrDataToPort : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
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
    } = SymbolType.NUMBER;

    /// <summary>
    /// The arguments go in a fixed order: the target port, then the source port, then the literal.
    /// Ports are read through PortValue and the literal through NumberValue, and each is wrapped by
    /// CodegenHelper.AsExpression.
    /// </summary>
    public override INyasmCode Codegen(IServiceProvider provider)
    {
      return new NyasmCommand("M_QCI_PyOrDat", new INyasmExpression[]
      {
        CodegenHelper.AsExpression(TargetOp.PortValue),
        CodegenHelper.AsExpression(SourceOp1.PortValue),
        CodegenHelper.AsExpression(SourceOp2.NumberValue)
      });
    }
  }
}
