/*
 * Turns an assignment of one 4-bit register OR another into a 4-bit register into one
 * M_QCI_VarOrVar command in 4-bit mode. Codegen resolves all three registers to RAM pages by their
 * bare names and emits each as a page and name pair.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
  class AssignRegOrRegToReg : AbstractCommutativeBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Register;

    public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Register;

    public override SymbolType RequiredTargetType { get; } = SymbolType.Register;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      var regSvc = provider.GetService<IRegisterService>();
      // These lookups use bare names, unlike AssignReg8OrReg8ToReg8, which appends "l".
      var tgt = regSvc.GetRegisterByName(TargetOp.RegisterValue);
      var src1 = regSvc.GetRegisterByName(SourceOp1.RegisterValue);
      var src2 = regSvc.GetRegisterByName(SourceOp2.RegisterValue);
      // AssignReg8OrReg8ToReg8 emits this same macro with Var8Bit, so the width flag decides the
      // form. Then come the target pair and the two source pairs.
      return new NyasmCommand("M_QCI_VarOrVar",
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
