/*
 * Emits Xi_Xj_RShift_Rk, where an 8-bit register pair is right-shifted by a plain register and
 * stored into another pair. The pairs expand through IRegisterService into high and low halves,
 * four arguments each. The single-register second source adds only its page and name, giving ten
 * arguments in all. It derives from AbstractBinaryOperandAssignCommand rather than the commutative
 * base.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignReg8RightShiftRegToReg8 : AbstractBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeAssignCommand

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg8;
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();
            #region Gen Reg Addr

            // Pair halves use a lowercase suffix for the lookup and an uppercase suffix for the
            // emitted address.
            var destReg = sr.GetRegisterByName(TargetOp.RegisterValue + 'h');
            var destLReg = sr.GetRegisterByName(TargetOp.RegisterValue + 'l');

            var srcOp1Reg = sr.GetRegisterByName(SourceOp1.RegisterValue + 'h');
            var srcOp1LReg = sr.GetRegisterByName(SourceOp1.RegisterValue + 'l');

            // SourceOp2 is a plain Reg, so it is looked up by its name without any suffix and
            // emitted under that same name.
            var srcOp2Reg = sr.GetRegisterByName(SourceOp2.RegisterValue);

            var destPage = destReg.Page;
            var destAddr = TargetOp.RegisterValue + 'H';
            var destAddrL = TargetOp.RegisterValue + 'L';
            var srcOp1Page = srcOp1Reg.Page;
            var srcOp1Addr = SourceOp1.RegisterValue + 'H';
            var srcOp1AddrL = SourceOp1.RegisterValue + 'L';
            var srcOp2Addr = SourceOp2.RegisterValue;

            #endregion
            // The last two arguments are the shift register's page and name, after both halves of
            // the destination and the source pair.
            return new NyasmCommand("Xi_Xj_RShift_Rk",
                                    CodegenHelper.AsPageExpression(destPage),
                                    CodegenHelper.AsExpression(destAddr),
                                    CodegenHelper.AsPageExpression(destLReg.Page),
                                    CodegenHelper.AsExpression(destAddrL),
                                    CodegenHelper.AsPageExpression(srcOp1Page),
                                    CodegenHelper.AsExpression(srcOp1Addr),
                                    CodegenHelper.AsPageExpression(srcOp1LReg.Page),
                                    CodegenHelper.AsExpression(srcOp1AddrL),

                                    CodegenHelper.AsPageExpression(srcOp2Reg.Page),
                                    CodegenHelper.AsExpression(srcOp2Addr)
                );
        }

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg8;

        #endregion
    }
}
