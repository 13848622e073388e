/*
 * Generates a 4-bit left shift of a register by a constant, stored into a register. The target and
 * the source must both be registers, and each one's page is looked up by name. M_QCI_VarLsDat gets
 * the width, the target page and name, the source page and name, then the shift count, in that
 * order.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
  class AssignRegLeftShiftDataToReg : AbstractBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Register;

    public override SymbolType RequiredSourceOp2Type { get; }

    public override SymbolType RequiredTargetType { get; } = SymbolType.Register;

    /// <summary>
    /// Emits a 4-bit left shift by a constant count. Only SourceOp1 needs a register lookup.
    /// </summary>
    public override INyasmCode Codegen(IServiceProvider provider)
    {
      var regSvc = provider.GetService<IRegisterService>();
      var tgt = regSvc.GetRegisterByName(TargetOp.RegisterValue);
      var src = regSvc.GetRegisterByName(SourceOp1.RegisterValue);

      return new NyasmCommand("M_QCI_VarLsDat",
        FirmwareApi.Var4Bit,
        CodegenHelper.AsExpression(tgt.Page),
        CodegenHelper.AsExpression(TargetOp.RegisterValue),
        CodegenHelper.AsExpression(src.Page),
        CodegenHelper.AsExpression(SourceOp1.RegisterValue),
        CodegenHelper.AsExpression(SourceOp2.NumberValue)
        );
    }
  }
}
