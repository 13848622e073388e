/*
 * Generates a 4-bit left shift of one register by a count held in a second register, stored into a
 * target register. All three operands must be registers, and each is looked up by name for its
 * page. M_QCI_VarLsVar takes the width, then page-and-name pairs for the target, the shifted
 * source and the count register.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
  class AssignRegLeftShiftRegToReg : AbstractBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Register;

    public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Register;

    public override SymbolType RequiredTargetType { get; } = SymbolType.Register;

    /// <summary>
    /// Emits a 4-bit left shift where the count is held in a register. The operands cannot be
    /// swapped.
    /// </summary>
    public override INyasmCode Codegen(IServiceProvider provider)
    {
      var regSvc = provider.GetService<IRegisterService>();
      var tgt = regSvc.GetRegisterByName(TargetOp.RegisterValue);
      var src1 = regSvc.GetRegisterByName(SourceOp1.RegisterValue);
      var src2 = regSvc.GetRegisterByName(SourceOp2.RegisterValue);
      // SourceOp1 is the shifted value and SourceOp2 the count, so their page-and-name pairs must
      // stay in this order.
      return new NyasmCommand("M_QCI_VarLsVar",
        FirmwareApi.Var4Bit,
        CodegenHelper.AsExpression(tgt.Page),
        CodegenHelper.AsExpression(TargetOp.RegisterValue),
        CodegenHelper.AsExpression(src1.Page),
        CodegenHelper.AsExpression(SourceOp1.RegisterValue),
        CodegenHelper.AsExpression(src2.Page),
        CodegenHelper.AsExpression(SourceOp2.RegisterValue)
        );
    }
  }
}
