/*
 * Generates Ri_Rj_SUB_Data for an assignment of a Register minus a Data constant into a Register.
 * Codegen looks up the target and source registers for their pages. It emits target page, target
 * name, source page, source name and then the constant.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
  class AssignRegSubDataToReg : AbstractBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type
    {
      get;
    } = SymbolType.Register;

    public override SymbolType RequiredSourceOp2Type
    {
      get;
    } = SymbolType.Data;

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
      // The constant is emitted as it is, with no bit mask applied.
      return new NyasmCommand("Ri_Rj_SUB_Data", targetRegister.Page.AsPageExpression(), TargetOp.RegisterValue.AsExpression(), sourceRegister.Page.AsPageExpression(), SourceOp1.RegisterValue.AsExpression(), SourceOp2.NumberValue.AsExpression());
    }
  }
}
