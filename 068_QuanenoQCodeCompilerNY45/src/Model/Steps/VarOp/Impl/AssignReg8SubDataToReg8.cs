/*
 * Generates Xi_Xj_SUB_Data for an assignment of a Reg8 minus a Data constant into a Reg8. Each
 * Reg8 operand is handled as two halves. Codegen looks up the name plus "h" and the name plus "l"
 * to get each half's page. It emits target high, target low, source high and source low as
 * page/name pairs, followed by the constant.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
  class AssignReg8SubDataToReg8 : AbstractBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type
    {
      get;
    } = SymbolType.Reg8;

    public override SymbolType RequiredSourceOp2Type
    {
      get;
    } = SymbolType.Data;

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

      // Lookups use lowercase suffixes, but emitted names use upper-case ones. For a Reg8 named
      // "a", the service is asked for "ah" and "al", while the instruction gets "aH" and "aL".
      return new NyasmCommand(
        "Xi_Xj_SUB_Data",
        targetRegisterHigh.Page.AsPageExpression(),
        (TargetOp.RegisterValue + "H").AsExpression(),
        targetRegisterLow.Page.AsPageExpression(),
        (TargetOp.RegisterValue + "L").AsExpression(),
        sourceRegisterHigh.Page.AsPageExpression(),
        (SourceOp1.RegisterValue + "H").AsExpression(),
        sourceRegisterLow.Page.AsPageExpression(),
        (SourceOp1.RegisterValue + "L").AsExpression(),
        SourceOp2.NumberValue.AsExpression());
    }
  }
}
