/*
 * Emits Ri_Rj_OR_Rk over three plain registers. Each is resolved through IRegisterService only to
 * get its page. The command receives six arguments as page-name pairs in the order destination,
 * first source, second source. They go straight to NyasmCommand without AppendPrecharge, as in the
 * other register-only commands.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignRegOrRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeAssignCommand

        public override SymbolType RequiredSourceOp1Type { get; } =  SymbolType.Reg;
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            // Names are used as-is, with none of the 'h'/'l' suffixes the Reg8 commands add; each
            // lookup supplies the Page that precedes that register's name.
            var destReg = sr.GetRegisterByName(TargetOp.RegisterValue);
            var op1Reg = sr.GetRegisterByName(SourceOp1.RegisterValue);
            var op2Reg = sr.GetRegisterByName(SourceOp2.RegisterValue);

            return new NyasmCommand("Ri_Rj_OR_Rk",

                                    CodegenHelper.AsPageExpression(destReg.Page),
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsPageExpression(op1Reg.Page),
                                    CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                                    CodegenHelper.AsPageExpression(op2Reg.Page),
                                    CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                );
        }

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;

        #endregion
    }
}
