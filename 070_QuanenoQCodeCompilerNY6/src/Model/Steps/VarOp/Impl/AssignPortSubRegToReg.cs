/*
 * Turns an assignment of a port minus a 4-bit register into a 4-bit register into one
 * M_QCI_PxSubVar command. Both registers are resolved to RAM pages through the register service,
 * while the port is emitted as PortValue.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
  class AssignPortSubRegToReg : AbstractBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

    public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Register;

    public override SymbolType RequiredTargetType { get; } = SymbolType.Register;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      var regSvc = provider.GetService<IRegisterService>();
      // Both lookups use bare names, as these are 4-bit registers.
      var tgt = regSvc.GetRegisterByName(TargetOp.RegisterValue);
      var src = regSvc.GetRegisterByName(SourceOp2.RegisterValue);
      // The arguments are the target page and name, then the port, then the source page and name.
      return new NyasmCommand("M_QCI_PxSubVar",
        CodegenHelper.AsExpression(tgt.Page),
        CodegenHelper.AsExpression(TargetOp.RegisterValue),
        CodegenHelper.AsExpression(SourceOp1.PortValue),
        CodegenHelper.AsExpression(src.Page),
        CodegenHelper.AsExpression(SourceOp2.RegisterValue)
        );
    }
  }
}
