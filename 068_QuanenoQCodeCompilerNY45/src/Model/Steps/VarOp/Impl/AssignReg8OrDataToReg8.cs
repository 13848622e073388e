/*
 * Emits Xi_Xj_OR_Data, storing into an 8-bit register pair the result of combining another pair
 * with an immediate number. IRegisterService splits both pairs into high and low registers, and
 * each half contributes a page expression and an address name, giving four arguments per pair
 * ahead of the number. No AppendPrecharge step is added, as with the other register-only commands.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignReg8OrDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeAssignCommand

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg8;
        public override SymbolType RequiredSourceOp2Type { get; }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();
            #region Gen Reg Addr

            var destReg = sr.GetRegisterByName(TargetOp.RegisterValue + 'h');
            var destLReg = sr.GetRegisterByName(TargetOp.RegisterValue + 'l');

            // Despite the srcOp2 names, these lookups and the addresses below come from SourceOp1,
            // the Reg8 operand; SourceOp2 is used only as the number at the end.
            var srcOp2Reg = sr.GetRegisterByName(SourceOp1.RegisterValue + 'h');
            var srcOp2LReg = sr.GetRegisterByName(SourceOp1.RegisterValue + 'l');

            var destPage = destReg.Page;
            // Lookups use lowercase 'h'/'l' names but the emitted addresses use uppercase 'H'/'L';
            // a target q gives the lookups qh and ql and the emitted names qH and qL.
            var destAddr = TargetOp.RegisterValue + 'H';
            var destAddrL = TargetOp.RegisterValue + 'L';
            var srcOp2Page = srcOp2Reg.Page;
            var srcOp2Addr = SourceOp1.RegisterValue + 'H';
            var srcOp2AddrL = SourceOp1.RegisterValue + 'L';

            #endregion
            return new NyasmCommand("Xi_Xj_OR_Data",
                                    CodegenHelper.AsPageExpression(destPage),
                                    CodegenHelper.AsExpression(destAddr),
                                    CodegenHelper.AsPageExpression(destLReg.Page),
                                    CodegenHelper.AsExpression(destAddrL),
                                    CodegenHelper.AsPageExpression(srcOp2Page),
                                    CodegenHelper.AsExpression(srcOp2Addr),
                                    CodegenHelper.AsPageExpression(srcOp2LReg.Page),
                                    CodegenHelper.AsExpression(srcOp2AddrL),
                                    CodegenHelper.AsExpression(SourceOp2.NumberValue)
                );
        }

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg8;

        #endregion
    }
}
