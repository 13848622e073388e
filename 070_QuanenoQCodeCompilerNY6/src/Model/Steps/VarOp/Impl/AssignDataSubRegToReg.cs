/*
 * Turns an assignment of a numeric constant minus a 4-bit register into a 4-bit register into one
 * M_QCI_DatSubVar firmware command in 4-bit mode. Codegen resolves the target and source registers
 * to their RAM pages and emits each as a page and name pair.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
  class AssignDataSubRegToReg : AbstractBinaryOperandAssignCommand
  {
    /// <summary>
    /// This property has no initializer, so it returns the default SymbolType value. Codegen reads
    /// this operand only as NumberValue, the constant minuend.
    /// </summary>
    public override SymbolType RequiredSourceOp1Type { get; }

    public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Register;

    public override SymbolType RequiredTargetType { get; } = SymbolType.Register;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      var regSvc = provider.GetService<IRegisterService>();
      // Registers are looked up by their bare names, unlike the 8-bit variants, which append "l".
      var tgt = regSvc.GetRegisterByName(TargetOp.RegisterValue);
      var src = regSvc.GetRegisterByName(SourceOp2.RegisterValue);

      // The arguments are the width flag, then the target page and name, then the constant, then
      // the source page and name.
      return new NyasmCommand("M_QCI_DatSubVar",
        FirmwareApi.Var4Bit,
        CodegenHelper.AsExpression(tgt.Page),
        CodegenHelper.AsExpression(TargetOp.RegisterValue),
        CodegenHelper.AsExpression(SourceOp1.NumberValue),
        CodegenHelper.AsExpression(src.Page),
        CodegenHelper.AsExpression(SourceOp2.RegisterValue)
        );
    }
  }
}
