/*
 * Declares VAR8 for the target and first source and NUMBER for the second source, and emits
 * M_QCI_VarOrDat with FirmwareApi.Var8Bit ahead of the operands. Codegen reads TargetOp, SourceOp1
 * and SourceOp2, so they must be set first.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
  internal class AssignReg8OrDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
  {
    public override SymbolType RequiredTargetType
    {
      get;
    } = SymbolType.VAR8;

    public override SymbolType RequiredSourceOp1Type
    {
      get;
    } = SymbolType.VAR8;

    public override SymbolType RequiredSourceOp2Type
    {
      get;
    } = SymbolType.NUMBER;

    /// <summary>
    /// The width flag must stay in the first position. After it come the target register, the
    /// source register and the literal read through NumberValue.
    /// </summary>
    public override INyasmCode Codegen(IServiceProvider provider)
    {
      return new NyasmCommand("M_QCI_VarOrDat", new INyasmExpression[]
      {
        FirmwareApi.Var8Bit,
        CodegenHelper.AsExpression(TargetOp.RegisterValue),
        CodegenHelper.AsExpression(SourceOp1.RegisterValue),
        CodegenHelper.AsExpression(SourceOp2.NumberValue)
      });
    }
  }
}
