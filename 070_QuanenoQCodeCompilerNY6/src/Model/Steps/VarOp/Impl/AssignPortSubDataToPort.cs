/*
 * Turns an assignment of a port minus a numeric constant into a port into one M_QCI_PySubDat
 * command. Ports are emitted directly as PortValue, so no register page lookup is needed.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
  class AssignPortSubDataToPort : AbstractBinaryOperandAssignCommand
  {
    public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

    /// <summary>
    /// This property has no initializer, so it returns the default SymbolType value. Codegen reads
    /// this operand as NumberValue, the constant subtrahend.
    /// </summary>
    public override SymbolType RequiredSourceOp2Type { get; }

    public override SymbolType RequiredTargetType { get; } = SymbolType.Port;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      // The arguments are the target port, then the source port, then the constant.
      return new NyasmCommand("M_QCI_PySubDat",
        CodegenHelper.AsExpression(TargetOp.PortValue),
        CodegenHelper.AsExpression(SourceOp1.PortValue),
        CodegenHelper.AsExpression(SourceOp2.NumberValue)
        );
    }
  }
}
