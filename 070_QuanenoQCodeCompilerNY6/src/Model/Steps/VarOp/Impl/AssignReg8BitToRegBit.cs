/*
 * Compiles an assignment that copies a bit of an 8-bit register into a bit of a 4-bit register. It
 * emits one M_QCI_VarbToVarb macro call in mixed mode (FirmwareApi.VarMix).
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    /// <summary>
    /// 8Bit値のbitを4Bitレジスタへ
    /// </summary>
    class AssignReg8BitToRegBit : AbstractSingleOperandAssignCommand {
        protected override SymbolType RequiredTargetOpType {
            get { return SymbolType.RegisterBit; }
        }

        protected override SymbolType RequiredSourceOpType {
            get { return SymbolType.Register8BitBit; }
        }

        public override IOperandCommand CreateInstance (IExpression ex)
        {
            // Expects SingleVariableExpression on both sides, and the casts yield null otherwise.
            return new AssignReg8BitToRegBit () {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        public override INyasmCode Codegen (IServiceProvider provider)
        {
            // The lookups differ by width: the 4-bit target is found by its plain name, while the
            // 8-bit source is found by its name plus "l". Target page, name and bit come first,
            // then the source's three values.
            var regsvc = provider.GetService<Services.IRegisterService> ();            
            var reg1 = regsvc.GetRegisterByName (TargetOp.RegisterValue);
            var reg2 = regsvc.GetRegisterByName (SourceOp.RegisterValue + "l");

            return new NyasmCommand ("M_QCI_VarbToVarb", FirmwareApi.VarMix, reg1.Page.AsExpression (),
                    TargetOp.RegisterValue.AsExpression (), TargetOp.RegisterBitValue.AsExpression (), 
                    reg2.Page.AsExpression (), SourceOp.RegisterValue.AsExpression (), SourceOp.RegisterBitValue.AsExpression ()
            );
        }
    }
}
