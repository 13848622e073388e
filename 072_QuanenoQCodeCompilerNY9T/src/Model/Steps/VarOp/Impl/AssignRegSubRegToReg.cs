/*
 * Emits Ri_Rj_SUB_Rk for subtracting one register from another into a third register.
 */
using System;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignRegSubRegToReg : AbstractBinaryOperandAssignCommand
    {
        /// <summary>
        /// All three kinds are REGISTER, so this differs from AssignRegSubDataToReg only in its
        /// second source.
        /// </summary>
        public override NY9TSymbolType RequiredSourceOp1Type { get { return NY9TSymbolType.REGISTER; } }
        public override NY9TSymbolType RequiredSourceOp2Type { get { return NY9TSymbolType.REGISTER; } }
        public override NY9TSymbolType RequiredTargetType { get { return NY9TSymbolType.REGISTER; } }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var _options = provider.GetService<IOptionService>();
            var _registers = provider.GetService<IRegisterService>();

            // There is one lookup per register: r1 for the target, r2 for the first source and r3
            // for the second. The arguments pair each page with its name in that same order, six
            // in all.
            var r1 = _registers.GetRegisterByName(TargetOp.RegisterValue);
            var r2 = _registers.GetRegisterByName(SourceOp1.RegisterValue);
            var r3 = _registers.GetRegisterByName(SourceOp2.RegisterValue);

            return new NyasmCommand("Ri_Rj_SUB_Rk",
                CodegenHelper.AsPageExpression(r1.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(r2.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsPageExpression(r3.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                );
        }
    }
}
