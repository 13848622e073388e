/*
 * Declares VAR for the target and both sources, and emits M_QCI_VarLsVar with FirmwareApi.Var4Bit
 * first. It derives from AbstractBinaryOperandAssignCommand rather than the commutative base used
 * by the Or commands.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
  internal class AssignRegLeftShiftRegToReg : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
  {
    public override SymbolType RequiredTargetType
    {
      get;
    } = SymbolType.VAR;

    public override SymbolType RequiredSourceOp1Type
    {
      get;
    } = SymbolType.VAR;

    public override SymbolType RequiredSourceOp2Type
    {
      get;
    } = SymbolType.VAR;

    /// <summary>
    /// After the width flag come the target, SourceOp1 and SourceOp2, all read through
    /// RegisterValue. SourceOp1 and SourceOp2 keep the positions the base class assigned.
    /// </summary>
    public override INyasmCode Codegen(IServiceProvider provider)
    {
      return new NyasmCommand("M_QCI_VarLsVar", new INyasmExpression[]
      {
        FirmwareApi.Var4Bit,
        CodegenHelper.AsExpression(TargetOp.RegisterValue),
        CodegenHelper.AsExpression(SourceOp1.RegisterValue),
        CodegenHelper.AsExpression(SourceOp2.RegisterValue)
      });
    }
  }
}
