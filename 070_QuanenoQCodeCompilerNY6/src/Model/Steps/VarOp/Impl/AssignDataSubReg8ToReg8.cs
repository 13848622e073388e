/*
 * Turns an assignment of a numeric constant minus an 8-bit register into an 8-bit register into
 * one M_QCI_DatSubVar firmware command in 8-bit mode. Codegen looks up the RAM page of the target
 * and of the subtracted register through the register service. It then passes each register as a
 * page and name pair around the constant.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
  class AssignDataSubReg8ToReg8 : AbstractBinaryOperandAssignCommand
  {
    /// <summary>
    /// This property has no initializer, so it returns the default SymbolType value. Codegen reads
    /// this operand only through NumberValue, as the constant being subtracted from.
    /// </summary>
    public override SymbolType RequiredSourceOp1Type { get; }

    public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Register8;

    public override SymbolType RequiredTargetType { get; } = SymbolType.Register8;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      var regSvc = provider.GetService<IRegisterService>();
      // The page comes from the register whose name has "l" appended, so a name X is looked up as
      // Xl. The emitted operand still uses the bare name X.
      var tgt = regSvc.GetRegisterByName(TargetOp.RegisterValue + "l");
      var src = regSvc.GetRegisterByName(SourceOp2.RegisterValue + "l");

      return new NyasmCommand("M_QCI_DatSubVar",
        FirmwareApi.Var8Bit,
        CodegenHelper.AsExpression(tgt.Page),
        CodegenHelper.AsExpression(TargetOp.RegisterValue),
        CodegenHelper.AsExpression(SourceOp1.NumberValue),
        CodegenHelper.AsExpression(src.Page),
        CodegenHelper.AsExpression(SourceOp2.RegisterValue)
        );
    }
  }
}
