/*
 * Compiles a bit-to-bit copy between two 4-bit registers into one M_QCI_VarbToVarb macro call in
 * 4-bit mode. Both operands must have the type RegisterBit.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    /// <summary>
    /// 4Bitレジスタのbit値から別の4Bitレジスタのbit値へ
    /// </summary>
    class AssignRegBitToRegBit : AbstractSingleOperandAssignCommand {
        protected override SymbolType RequiredTargetOpType {
            get { return SymbolType.RegisterBit; }
        }

        protected override SymbolType RequiredSourceOpType {
            get { return SymbolType.RegisterBit; }
        }

        public override IOperandCommand CreateInstance (IExpression ex)
        {
            // Both sides are cast to SingleVariableExpression, so any other shape leaves null and
            // throws on Op.
            return new AssignRegBitToRegBit () {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        public override INyasmCode Codegen (IServiceProvider provider)
        {
            // Both registers are looked up by their plain names to get their pages. The call lists
            // page, name and bit for the target, then the same three for the source.
            var regsvc = provider.GetService<Services.IRegisterService> ();            
            var reg1 = regsvc.GetRegisterByName (TargetOp.RegisterValue);
            var reg2 = regsvc.GetRegisterByName (SourceOp.RegisterValue);

            return new NyasmCommand ("M_QCI_VarbToVarb", FirmwareApi.Var4Bit, reg1.Page.AsExpression (),
                    TargetOp.RegisterValue.AsExpression (), TargetOp.RegisterBitValue.AsExpression (), 
                    reg2.Page.AsExpression (), SourceOp.RegisterValue.AsExpression (), SourceOp.RegisterBitValue.AsExpression ()
            );
        }
    }
}
