/*
 * Declares VAR for the target and first source and NUMBER for the second source, and emits
 * M_QCI_VarLsDat with FirmwareApi.Var4Bit first. It derives from
 * AbstractBinaryOperandAssignCommand, not from the commutative base that the Or commands use.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
  internal class AssignRegLeftShiftDataToReg : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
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
    } = SymbolType.NUMBER;

    /// <summary>
    /// SourceOp1 is read as a register and SourceOp2 as a literal through NumberValue. They are
    /// placed after the width flag and the target register.
    /// </summary>
    public override INyasmCode Codegen(IServiceProvider provider)
    {
      return new NyasmCommand("M_QCI_VarLsDat", new INyasmExpression[]
      {
        FirmwareApi.Var4Bit,
        CodegenHelper.AsExpression(TargetOp.RegisterValue),
        CodegenHelper.AsExpression(SourceOp1.RegisterValue),
        CodegenHelper.AsExpression(SourceOp2.NumberValue)
      });
    }
  }
}
