/*
 * Generates Ri_Rj_SUB_Rk for an assignment of one Register minus another into a Register. Codegen
 * looks up all three registers for their pages. It emits six arguments as page/name pairs in the
 * order target, first source, second source.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
  class AssignRegSubRegToReg : AbstractBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type
    {
      get;
    } = SymbolType.Register;

    public override SymbolType RequiredSourceOp2Type
    {
      get;
    } = SymbolType.Register;

    public override SymbolType RequiredTargetType
    {
      get;
    } = SymbolType.Register;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      var regService = provider.GetService<IRegisterService>();
      var optService = provider.GetService<IOptionService>();
      var targetRegister = regService.GetRegisterByName(TargetOp.RegisterValue);
      var sourceRegister = regService.GetRegisterByName(SourceOp1.RegisterValue);
      var sourceRegister2 = regService.GetRegisterByName(SourceOp2.RegisterValue);
      // The pairs follow operand order, so swapping SourceOp1 and SourceOp2 swaps the last two
      // pairs in the output.
      return new NyasmCommand("Ri_Rj_SUB_Rk", targetRegister.Page.AsPageExpression(), TargetOp.RegisterValue.AsExpression(), sourceRegister.Page.AsPageExpression(), SourceOp1.RegisterValue.AsExpression(), sourceRegister2.Page.AsPageExpression(), SourceOp2.RegisterValue.AsExpression());
    }
  }
}
