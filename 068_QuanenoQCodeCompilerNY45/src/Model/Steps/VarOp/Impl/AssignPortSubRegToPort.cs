/*
 * Generates the Px_Py_SUB_Ri instruction for an assignment whose target and first source are Ports
 * and whose second source is a Register. Codegen looks up the register to get its page. It builds
 * the operands in this order: target port, source port, register page, register name. It then
 * passes that collection, together with the provider, through AppendPrecharge before wrapping the
 * result in the command.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
  class AssignPortSubRegToPort : AbstractBinaryOperandAssignCommand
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
    } = SymbolType.Port;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      var regService = provider.GetService<IRegisterService>();
      var optService = provider.GetService<IOptionService>();
      var registerIndex = regService.GetRegisterByName(SourceOp2.RegisterValue);

      var expr = new NyasmExpressionCollection()
        .Add(
          TargetOp.PortValue.AsExpression(),
          SourceOp1.PortValue.AsExpression(),
          registerIndex.Page.AsPageExpression(),
          SourceOp2.RegisterValue.AsExpression());

      return new NyasmCommand("Px_Py_SUB_Ri", this.AppendPrecharge(expr, provider));
    }
  }
}
