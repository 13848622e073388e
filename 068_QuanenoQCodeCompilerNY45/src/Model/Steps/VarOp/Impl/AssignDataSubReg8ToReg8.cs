/*
 * Emits the Nyasm command Xi_Data_SUB_Xj, with an immediate number as the first source and an
 * 8-bit register pair as the second, storing into another register pair. IRegisterService splits
 * each Reg8 operand into a high register and a low register. Each half contributes a page
 * expression followed by an address expression, so the destination and the second source supply
 * four arguments apiece. The number sits between them, matching its place in the command name.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignDataSubReg8ToReg8 : AbstractBinaryOperandAssignCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();
            #region Gen Reg Addr

            // The register service is queried with the lowercase suffixes 'h' and 'l', while the
            // addresses emitted below use 'H' and 'L'; for a target named r1 the lookups are r1h
            // and r1l and the emitted names are r1H and r1L.
            var destReg = sr.GetRegisterByName(TargetOp.RegisterValue + 'h');
            var destLReg = sr.GetRegisterByName(TargetOp.RegisterValue + 'l');

            var srcOp2Reg = sr.GetRegisterByName(SourceOp2.RegisterValue + 'h');
            var srcOp2LReg = sr.GetRegisterByName(SourceOp2.RegisterValue + 'l');

            var destPage = destReg.Page;
            var destAddr = TargetOp.RegisterValue + 'H';
            var destAddrL = TargetOp.RegisterValue + 'L';
            var srcOp2Page = srcOp2Reg.Page;
            var srcOp2Addr = SourceOp2.RegisterValue + 'H';
            var srcOp2AddrL = SourceOp2.RegisterValue + 'L';

            #endregion
            

            return new NyasmCommand("Xi_Data_SUB_Xj",
                                    CodegenHelper.AsPageExpression(destPage),
                                    CodegenHelper.AsExpression(destAddr),
                                    CodegenHelper.AsPageExpression(destLReg.Page),
                                    CodegenHelper.AsExpression(destAddrL),
                                    CodegenHelper.AsExpression(SourceOp1.NumberValue),
                                    CodegenHelper.AsPageExpression(srcOp2Page),
                                    CodegenHelper.AsExpression(srcOp2Addr),
                                    CodegenHelper.AsPageExpression(srcOp2LReg.Page),
                                    CodegenHelper.AsExpression(srcOp2AddrL)
                );
        }

        #region Overrides of AbstractCommutativeAssignCommand

        /// <summary>
        /// Without an initializer this yields SymbolType's default value; SourceOp1 is read only
        /// through NumberValue.
        /// </summary>
        public override SymbolType RequiredSourceOp1Type { get; }
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg8;

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg8;
            #endregion
    }
}
