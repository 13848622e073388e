using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
  class AssignReg8LeftShiftDataToReg8 : AbstractBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Register8;

    public override SymbolType RequiredSourceOp2Type { get; }

    public override SymbolType RequiredTargetType { get; } = SymbolType.Register8;

    /// <summary>
    /// Emits an 8-bit left shift by a constant. SourceOp1 is the value and SourceOp2 is the shift
    /// count. The class is not commutative, so the operand order matters.
    /// </summary>
    public override INyasmCode Codegen(IServiceProvider provider)
    {
      var regSvc = provider.GetService<IRegisterService>();
      // The page comes from the "l" register, while the macro receives the bare 8-bit name.
      var tgt = regSvc.GetRegisterByName(TargetOp.RegisterValue + "l");
      var src = regSvc.GetRegisterByName(SourceOp1.RegisterValue + "l");

      return new NyasmCommand("M_QCI_VarLsDat",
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
