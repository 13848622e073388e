/*
 * Turns an assignment of one 8-bit register minus another into an 8-bit register into one
 * M_QCI_VarSubVar command in 8-bit mode. Codegen resolves all three registers to RAM pages and
 * emits each as a page and name pair.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
  class AssignReg8SubReg8ToReg8 : AbstractBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Register8;

    public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Register8;

    public override SymbolType RequiredTargetType { get; } = SymbolType.Register8;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      var regSvc = provider.GetService<IRegisterService>();
      // Each lookup appends "l" to the name, so a register X takes the page of Xl. The emitted
      // names stay bare.
      var tgt = regSvc.GetRegisterByName(TargetOp.RegisterValue + "l");
      var src1 = regSvc.GetRegisterByName(SourceOp1.RegisterValue + "l");
      var src2 = regSvc.GetRegisterByName(SourceOp2.RegisterValue + "l");
      // Order matters, because subtraction is not commutative. The arguments are the target pair,
      // then the minuend SourceOp1, then the subtrahend SourceOp2.
      return new NyasmCommand("M_QCI_VarSubVar",
        FirmwareApi.Var8Bit,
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
