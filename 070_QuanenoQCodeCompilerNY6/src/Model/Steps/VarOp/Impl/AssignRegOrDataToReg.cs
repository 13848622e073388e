/*
 * Turns an assignment of a 4-bit register OR a numeric constant into a 4-bit register into one
 * M_QCI_VarOrDat command in 4-bit mode. Codegen resolves the target and the register operand to
 * RAM pages and passes the constant last.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
  class AssignRegOrDataToReg : AbstractCommutativeBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Register;

    /// <summary>
    /// Unlike the shift and subtract steps, this class sets the constant operand's type explicitly
    /// to Number.
    /// </summary>
    public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Number;

    public override SymbolType RequiredTargetType { get; } = SymbolType.Register;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      var regSvc = provider.GetService<IRegisterService>();
      var tgt = regSvc.GetRegisterByName(TargetOp.RegisterValue);
      // Only SourceOp1 is looked up for a page, because SourceOp2 is a constant.
      var src = regSvc.GetRegisterByName(SourceOp1.RegisterValue);

      
      // The arguments are the width flag, then the target pair, then the register source pair,
      // then the constant.
      return new NyasmCommand("M_QCI_VarOrDat",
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
