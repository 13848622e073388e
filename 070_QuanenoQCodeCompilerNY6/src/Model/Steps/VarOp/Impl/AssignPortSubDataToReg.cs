/*
 * Turns an assignment of a port minus a numeric constant into a 4-bit register into one
 * M_QCI_PxSubDat command. Only the target is a register, so it is the one operand resolved to a
 * RAM page through the register service.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
  class AssignPortSubDataToReg : AbstractBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

    /// <summary>
    /// This property has no initializer, so it returns the default SymbolType value. It is read
    /// only as NumberValue, the constant subtrahend.
    /// </summary>
    public override SymbolType RequiredSourceOp2Type { get; }

    public override SymbolType RequiredTargetType { get; } = SymbolType.Register;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      var regSvc = provider.GetService<IRegisterService>();
      var tgt = regSvc.GetRegisterByName(TargetOp.RegisterValue);
      // The arguments are the target page and name, then the source port, then the constant.
      return new NyasmCommand("M_QCI_PxSubDat",
        CodegenHelper.AsExpression(tgt.Page),
        CodegenHelper.AsExpression(TargetOp.RegisterValue),
        CodegenHelper.AsExpression(SourceOp1.PortValue),
        CodegenHelper.AsExpression(SourceOp2.NumberValue)
        );
    }
  }
}
