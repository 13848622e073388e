/*
 * Generates Ri_Px_SUB_Rj for an assignment of a Port minus a Register into a Register. Both the
 * target register and the subtracted register are looked up to obtain their pages.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
  class AssignPortSubRegToReg : AbstractBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type
    {
      get;
    } = SymbolType.Port;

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
      var registerIndex = regService.GetRegisterByName(SourceOp2.RegisterValue);
      // Each register is preceded by its page, giving the order target page, target name, source
      // port, source page, source name. AppendPrecharge then receives this collection along with
      // the provider.
      var expr = new NyasmExpressionCollection()
        .Add(
          targetRegister.Page.AsPageExpression(),
          TargetOp.RegisterValue.AsExpression(),
          SourceOp1.PortValue.AsExpression(),
          registerIndex.Page.AsPageExpression(),
          SourceOp2.RegisterValue.AsExpression());

      return new NyasmCommand("Ri_Px_SUB_Rj", this.AppendPrecharge(expr, provider));
    }
  }
}
