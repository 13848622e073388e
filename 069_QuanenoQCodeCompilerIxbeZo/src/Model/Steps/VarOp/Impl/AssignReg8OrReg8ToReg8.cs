/*
 * Declares VAR8 for the target and both sources, and emits M_QCI_VarOrVar with FirmwareApi.Var8Bit
 * ahead of the operands. Codegen reads TargetOp, SourceOp1 and SourceOp2, so these must be set
 * before it is called.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
  internal class AssignReg8OrReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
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
    } = SymbolType.VAR8;

    /// <summary>
    /// All three operands are read through RegisterValue because each is required to be VAR8. The
    /// order is target, first source, second source.
    /// </summary>
    public override INyasmCode Codegen(IServiceProvider provider)
    {
      return new NyasmCommand("M_QCI_VarOrVar", new INyasmExpression[]
      {
        FirmwareApi.Var8Bit,
        CodegenHelper.AsExpression(TargetOp.RegisterValue),
        CodegenHelper.AsExpression(SourceOp1.RegisterValue),
        CodegenHelper.AsExpression(SourceOp2.RegisterValue)
      });
    }
  }
}
