/*
 * Compiles an assignment of a whole 4-bit register to a port into one M_QCI_VarToPx macro call in
 * 4-bit mode. Only the source register's page needs resolving.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    /// <summary>
    /// 4Bitレジスタの値をポートへ
    /// </summary>
    class AssignRegToPort : AbstractSingleOperandAssignCommand {
        protected override SymbolType RequiredTargetOpType {
            get { return SymbolType.Port; }
        }

        protected override SymbolType RequiredSourceOpType {
            get { return SymbolType.Register; }
        }

        public override IOperandCommand CreateInstance (IExpression ex)
        {
            // Expects SingleVariableExpression on both sides, and the casts yield null otherwise.
            return new AssignRegToPort () {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        public override INyasmCode Codegen (IServiceProvider provider)
        {
            var regsvc = provider.GetService<Services.IRegisterService> ();
            var reg = regsvc.GetRegisterByName (SourceOp.RegisterValue);

            // The port value comes first, followed by a constant 0, then the source register's
            // page and name.
            return new NyasmCommand("M_QCI_VarToPx", FirmwareApi.Var4Bit, 
                TargetOp.PortValue.AsExpression (), 0.AsExpression (),
                reg.Page.AsExpression (), SourceOp.RegisterValue.AsExpression ());
        }
    }
}
