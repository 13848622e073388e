using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
  class AssignReg8LeftShiftRegToReg8 : AbstractBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Register8;

    public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Register;

    public override SymbolType RequiredTargetType { get; } = SymbolType.Register8;

    /// <summary>
    /// Emits an 8-bit left shift by a count held in a 4-bit register.
    /// </summary>
    public override INyasmCode Codegen(IServiceProvider provider)
    {
      var regSvc = provider.GetService<IRegisterService>();
      var tgt = regSvc.GetRegisterByName(TargetOp.RegisterValue + "l");
      var src1 = regSvc.GetRegisterByName(SourceOp1.RegisterValue + "l");
      // The shift count is a 4-bit register, so its name is looked up without the "l" suffix,
      // unlike the 8-bit operands.
      var src2 = regSvc.GetRegisterByName(SourceOp2.RegisterValue);

      return new NyasmCommand("M_QCI_VarLsVar",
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
