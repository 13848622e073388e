/*
 * Emits Xi_Xj_OR_Xk, combining two 8-bit register pairs into a third. IRegisterService resolves
 * every pair as a high register and a low register, and each half is emitted as a page expression
 * followed by an address. The command therefore receives twelve arguments: four for the
 * destination, then four for the first source, then four for the second. Each half's page comes
 * from its own lookup, so the high and low halves are not given a shared page.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignReg8OrReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeAssignCommand

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg8;
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg8;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();
            #region Gen Reg Addr

            // Lowercase suffixes select the registers whose pages are needed; the address names
            // emitted below carry uppercase suffixes instead.
            var destReg = sr.GetRegisterByName(TargetOp.RegisterValue + 'h');
            var destLReg = sr.GetRegisterByName(TargetOp.RegisterValue + 'l');

            var srcOp1Reg = sr.GetRegisterByName(SourceOp1.RegisterValue + 'h');
            var srcOp1LReg = sr.GetRegisterByName(SourceOp1.RegisterValue + 'l');

            var srcOp2Reg = sr.GetRegisterByName(SourceOp2.RegisterValue + 'h');
            var srcOp2LReg = sr.GetRegisterByName(SourceOp2.RegisterValue + 'l');

            var destPage = destReg.Page;
            var destAddr = TargetOp.RegisterValue + 'H';
            var destAddrL = TargetOp.RegisterValue + 'L';
            var srcOp1Page = srcOp1Reg.Page;
            var srcOp1Addr = SourceOp1.RegisterValue + 'H';
            var srcOp1AddrL = SourceOp1.RegisterValue + 'L';

            var srcOp2Page = srcOp2Reg.Page;
            var srcOp2Addr = SourceOp2.RegisterValue + 'H';
            var srcOp2AddrL = SourceOp2.RegisterValue + 'L';

            #endregion
            // Argument groups must stay in destination, SourceOp1, SourceOp2 order, each as high
            // page, high address, low page, low address; swapping entries would pair a page with
            // the wrong address.
            return new NyasmCommand("Xi_Xj_OR_Xk",
                                    CodegenHelper.AsPageExpression(destPage),
                                    CodegenHelper.AsExpression(destAddr),
                                    CodegenHelper.AsPageExpression(destLReg.Page),
                                    CodegenHelper.AsExpression(destAddrL), CodegenHelper.AsPageExpression(srcOp1Page),
                                    CodegenHelper.AsExpression(srcOp1Addr),
                                    CodegenHelper.AsPageExpression(srcOp1LReg.Page),
                                    CodegenHelper.AsExpression(srcOp1AddrL),

                                    CodegenHelper.AsPageExpression(srcOp2Page), CodegenHelper.AsExpression(srcOp2Addr),
                                    CodegenHelper.AsPageExpression(srcOp2LReg.Page),
                                    CodegenHelper.AsExpression(srcOp2AddrL)
                
                );
        }

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg8;

        #endregion
    }
}
