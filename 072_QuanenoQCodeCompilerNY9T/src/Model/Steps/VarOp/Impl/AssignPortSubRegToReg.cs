/*
 * Emits Ri_Px_SUB_Rj for a port minus a register stored into a register, which needs page lookups
 * for both registers.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignPortSubRegToReg : AbstractBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get { return NY9TSymbolType.PORT; } }
        public override NY9TSymbolType RequiredSourceOp2Type { get { return NY9TSymbolType.REGISTER; } }
        public override NY9TSymbolType RequiredTargetType { get { return NY9TSymbolType.REGISTER; } }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var _options = provider.GetService<IOptionService>();
            var _registers = provider.GetService<IRegisterService>();

            // r1 belongs to the target and r2 to the second source. Each page is emitted right
            // before its own register's name, so the arguments run target page, target name, port,
            // source page, source name.
            var r1 = _registers.GetRegisterByName(TargetOp.RegisterValue);
            var r2 = _registers.GetRegisterByName(SourceOp2.RegisterValue);

            return new NyasmCommand("Ri_Px_SUB_Rj",
                CodegenHelper.AsPageExpression(r1.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsPageExpression(r2.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                );
        }
    }
}
