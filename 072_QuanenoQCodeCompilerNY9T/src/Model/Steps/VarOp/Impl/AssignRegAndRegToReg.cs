/*
 * Emits Ri_Rj_AND_Rk, assigning to a register the AND of two registers. Unlike the other AND
 * commands here, it derives from AbstractBinaryOperandAssignCommand rather than the commutative
 * base; that base supplies the operands, and this class gives the types and builds the command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignRegAndRegToReg : AbstractBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.REGISTER;
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.REGISTER;
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var reigster = provider.GetService<IRegisterService>();

            // Each of the three registers is looked up to get its page for the command.
            var r = reigster.GetRegisterByName(this.TargetOp.RegisterValue);
            var x = reigster.GetRegisterByName(this.SourceOp1.RegisterValue);
            var y = reigster.GetRegisterByName(this.SourceOp2.RegisterValue);

            // Arguments come as page/name pairs in the order target, SourceOp1, SourceOp2.
            return new NyasmCommand("Ri_Rj_AND_Rk",
                CodegenHelper.AsPageExpression(r.Page),
                CodegenHelper.AsExpression(this.TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(x.Page),
                CodegenHelper.AsExpression(this.SourceOp1.RegisterValue),
                CodegenHelper.AsPageExpression(y.Page),
                CodegenHelper.AsExpression(this.SourceOp2.RegisterValue));
        }
    }
}
