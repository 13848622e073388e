/*
 * Compiles a whole-register copy between two 4-bit registers into one M_QCI_VarToVar macro call in
 * 4-bit mode, ending with FirmwareApi.NotRandom.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    /// <summary>
    /// 4Bit圧の値をレジスタに入れる
    /// </summary>
    class AssignRegToReg : AbstractSingleOperandAssignCommand {
        protected override SymbolType RequiredTargetOpType {
            get { return SymbolType.Register; }
        }

        protected override SymbolType RequiredSourceOpType {
            get { return SymbolType.Register; }
        }

        public override IOperandCommand CreateInstance (IExpression ex)
        {
            // Both sides must be SingleVariableExpression, or the casts leave null and the Op
            // access throws.
            return new AssignRegToReg () {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        public override INyasmCode Codegen (IServiceProvider provider)
        {
            // Registers are resolved by their plain names, with no "l" suffix as in the 8-bit
            // copy. The emitted order is target page and name, then source page and name, then
            // NotRandom.
            var regsvc = provider.GetService<Services.IRegisterService> ();            
            var reg1 = regsvc.GetRegisterByName (TargetOp.RegisterValue);
            var reg2 = regsvc.GetRegisterByName (SourceOp.RegisterValue);

            return new NyasmCommand ("M_QCI_VarToVar", FirmwareApi.Var4Bit, reg1.Page.AsExpression (),
                    TargetOp.RegisterValue.AsExpression (), reg2.Page.AsExpression (), SourceOp.RegisterValue.AsExpression (), FirmwareApi.NotRandom
            );
        }
    }
}
