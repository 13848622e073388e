/*
 * Turns an assignment of an 8-bit register minus a numeric constant into an 8-bit register into
 * one M_QCI_VarSubDat command in 8-bit mode. Codegen resolves the target and source registers to
 * RAM pages and appends the constant last.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
  class AssignReg8SubDataToReg8 : AbstractBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Register8;

    /// <summary>
    /// This property has no initializer, so it returns the default SymbolType value. It is read as
    /// NumberValue, the constant subtrahend.
    /// </summary>
    public override SymbolType RequiredSourceOp2Type { get; }

    public override SymbolType RequiredTargetType { get; } = SymbolType.Register8;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      var regSvc = provider.GetService<IRegisterService>();
      // The page comes from the register named with "l" appended, while the emitted operand keeps
      // the bare name.
      var tgt = regSvc.GetRegisterByName(TargetOp.RegisterValue + "l");
      var src = regSvc.GetRegisterByName(SourceOp1.RegisterValue + "l");

      // The arguments are the width flag, then the target pair, then the source pair, then the
      // constant.
      return new NyasmCommand("M_QCI_VarSubDat",
        FirmwareApi.Var8Bit,
        CodegenHelper.AsExpression(tgt.Page),
        CodegenHelper.AsExpression(TargetOp.RegisterValue),
        CodegenHelper.AsExpression(src.Page),
        CodegenHelper.AsExpression(SourceOp1.RegisterValue),
        CodegenHelper.AsExpression(SourceOp2.NumberValue)
        );
    }
  }
}
