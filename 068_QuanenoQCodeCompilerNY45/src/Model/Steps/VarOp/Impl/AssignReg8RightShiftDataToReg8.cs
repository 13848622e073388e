/*
 * Emits Xi_Xj_RShift_Data, a right shift of an 8-bit register pair by an immediate Data operand,
 * stored into another pair. IRegisterService splits the destination and source pairs into high and
 * low registers, each half emitted as page then address, and the number comes last. The class
 * derives from AbstractBinaryOperandAssignCommand, not the commutative base used by the OR
 * commands, and requires Data explicitly for the second source.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignReg8RightShiftDataToReg8 : AbstractBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeAssignCommand

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg8;
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Data;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();
            #region Gen Reg Addr

            // Lookups use 'h'/'l' while the emitted addresses use 'H'/'L'; a source s contributes
            // s's high page, sH, its low page, then sL.
            var destReg = sr.GetRegisterByName(TargetOp.RegisterValue + 'h');
            var destLReg = sr.GetRegisterByName(TargetOp.RegisterValue + 'l');

            var srcOp1Reg = sr.GetRegisterByName(SourceOp1.RegisterValue + 'h');
            var srcOp1LReg = sr.GetRegisterByName(SourceOp1.RegisterValue + 'l');

            var destPage = destReg.Page;
            var destAddr = TargetOp.RegisterValue + 'H';
            var destAddrL = TargetOp.RegisterValue + 'L';
            var srcOp1Page = srcOp1Reg.Page;
            var srcOp1Addr = SourceOp1.RegisterValue + 'H';
            var srcOp1AddrL = SourceOp1.RegisterValue + 'L';

            #endregion
            // Nine arguments: four for the destination pair, four for the source pair, then the
            // number.
            return new NyasmCommand("Xi_Xj_RShift_Data",
                                    CodegenHelper.AsPageExpression(destPage),
                                    CodegenHelper.AsExpression(destAddr),
                                    CodegenHelper.AsPageExpression(destLReg.Page),
                                    CodegenHelper.AsExpression(destAddrL),
                                    CodegenHelper.AsPageExpression(srcOp1Page),
                                    CodegenHelper.AsExpression(srcOp1Addr),
                                    CodegenHelper.AsPageExpression(srcOp1LReg.Page),
                                    CodegenHelper.AsExpression(srcOp1AddrL),

                                    CodegenHelper.AsExpression(SourceOp2.NumberValue)
                );
        }

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg8;

        #endregion
    }
}
