/*
 * Turns an assignment of a port minus a 4-bit register into a port into one M_QCI_PySubVar
 * command. Only the subtracted register is looked up for its RAM page.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
  class AssignPortSubRegToPort : AbstractBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

    public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Register;

    public override SymbolType RequiredTargetType { get; } = SymbolType.Port;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      var regSvc = provider.GetService<IRegisterService>();
      // The source register is looked up by its bare name. The two ports need no page.
      var src = regSvc.GetRegisterByName(SourceOp2.RegisterValue);
      // The arguments are the target port, then the source port, then the register page and name.
      return new NyasmCommand("M_QCI_PySubVar",
        CodegenHelper.AsExpression(TargetOp.PortValue),
        CodegenHelper.AsExpression(SourceOp1.PortValue),
        CodegenHelper.AsExpression(src.Page),
        CodegenHelper.AsExpression(SourceOp2.RegisterValue)
        );
    }
  }
}
