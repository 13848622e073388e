/*
 * Generates Xi_Xj_SUB_Xk for an assignment of one Reg8 minus another into a Reg8. Every Reg8 is
 * split into high and low halves, found by appending "h" and "l" to its name. Codegen emits six
 * page/name pairs: target, then first source, then second source, each with high before low.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
  class AssignReg8SubReg8ToReg8 : AbstractBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type
    {
      get;
    } = SymbolType.Reg8;

    public override SymbolType RequiredSourceOp2Type
    {
      get;
    } = SymbolType.Reg8;

    public override SymbolType RequiredTargetType
    {
      get;
    } = SymbolType.Reg8;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      var regService = provider.GetService<IRegisterService>();
      var optService = provider.GetService<IOptionService>();
      var targetRegisterHigh = regService.GetRegisterByName(TargetOp.RegisterValue + "h");
      var targetRegisterLow = regService.GetRegisterByName(TargetOp.RegisterValue + "l");
      var sourceRegisterHigh = regService.GetRegisterByName(SourceOp1.RegisterValue + "h");
      var sourceRegisterLow = regService.GetRegisterByName(SourceOp1.RegisterValue + "l");
      var sourceRegisterHigh2 = regService.GetRegisterByName(SourceOp2.RegisterValue + "h");
      var sourceRegisterLow2 = regService.GetRegisterByName(SourceOp2.RegisterValue + "l");

      // Twelve arguments follow the instruction name, with a page before each half's name. Halves
      // are looked up with lowercase "h" and "l" but written with "H" and "L", so a Reg8 named "b"
      // appears as "bH" and "bL" in the instruction.
      return new NyasmCommand(
        "Xi_Xj_SUB_Xk",
        targetRegisterHigh.Page.AsPageExpression(),
        (TargetOp.RegisterValue + "H").AsExpression(),
        targetRegisterLow.Page.AsPageExpression(),
        (TargetOp.RegisterValue + "L").AsExpression(),
        sourceRegisterHigh.Page.AsPageExpression(),
        (SourceOp1.RegisterValue + "H").AsExpression(),
        sourceRegisterLow.Page.AsPageExpression(),
        (SourceOp1.RegisterValue + "L").AsExpression(),
        sourceRegisterHigh2.Page.AsPageExpression(),
        (SourceOp2.RegisterValue + "H").AsExpression(),
        sourceRegisterLow2.Page.AsPageExpression(),
        (SourceOp2.RegisterValue + "L").AsExpression());
    }
  }
}
