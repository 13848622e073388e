/*
 * Compiles an assignment that copies a bit of a 4-bit register into a bit of an 8-bit register. It
 * emits one M_QCI_VarbToVarb macro call in mixed mode, the mirror of the 8-bit-to-4-bit case.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    /// <summary>
    /// 4Bitレジスタのbit値を8Bit圧へ
    /// </summary>
    class AssignRegBitToReg8Bit : AbstractSingleOperandAssignCommand {
        protected override SymbolType RequiredTargetOpType {
            get { return SymbolType.Register8BitBit; }
        }

        protected override SymbolType RequiredSourceOpType {
            get { return SymbolType.RegisterBit; }
        }

        public override IOperandCommand CreateInstance (IExpression ex)
        {
            // Expects SingleVariableExpression on both sides, and other shapes make the casts
            // null.
            return new AssignRegBitToReg8Bit () {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        public override INyasmCode Codegen (IServiceProvider provider)
        {
            // Here the 8-bit target is the one looked up with "l" appended, and the 4-bit source
            // uses its plain name. Target page, name and bit come first, then the source's three
            // values, so the order tells the two mixed directions apart.
            var regsvc = provider.GetService<Services.IRegisterService> ();            
            var reg1 = regsvc.GetRegisterByName (TargetOp.RegisterValue + "l");
            var reg2 = regsvc.GetRegisterByName (SourceOp.RegisterValue);

            return new NyasmCommand ("M_QCI_VarbToVarb", FirmwareApi.VarMix, reg1.Page.AsExpression (),
                    TargetOp.RegisterValue.AsExpression (), TargetOp.RegisterBitValue.AsExpression (), 
                    reg2.Page.AsExpression (), SourceOp.RegisterValue.AsExpression (), SourceOp.RegisterBitValue.AsExpression ()
            );
        }
    }
}
