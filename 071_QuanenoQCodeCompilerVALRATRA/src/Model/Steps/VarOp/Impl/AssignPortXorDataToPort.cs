/*
 * Emits an XOR of a port with a number and writes the result to a port. The command takes the
 * target port, the source port and the number. No register page is looked up, because no register
 * is involved.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignPortXorDataToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.PORT;
        public override SymbolType RequiredSourceOp1Type
        {
            get;
        } = SymbolType.PORT;
        public override SymbolType RequiredSourceOp2Type
        {
            get;
        }
        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PyXorDat", TargetOp.PortValue.AsExpression(), SourceOp1.PortValue.AsExpression(), SourceOp2.NumberValue.AsExpression());
        }
    }
}
