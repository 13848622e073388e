/*
 * Matches an assignment of a 4-bit variable from a binary expression that pairs an I/O expander
 * port with another 4-bit variable. It emits one M_QCI_EXPxAndVar macro call with the Var4Bit
 * width selector. Supports gates the match, and CreateInstance, which casts without null checks,
 * must only run on expressions Supports accepted. Codegen looks up the port's two bit indices
 * through IIoExpanderService and places them between the target and source register numbers.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignExpPortAndRegToReg : IOperandCommand
    {
        public Operand Target;
        public Operand Lhs, Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            int bitIndexFirstIndependent, bitIndexSecondIndependent;

            // Only the source port needs a lookup; the target is a register, so its register
            // number goes into the call directly.
            provider.GetService<IIoExpanderService>().TryGetCodegenParam(Lhs.PortValue, out bitIndexFirstIndependent, out bitIndexSecondIndependent);

            return new NyasmCommand("M_QCI_EXPxAndVar", new INyasmExpression[]
            {
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(Target.RegisterValue),
                CodegenHelper.AsExpression(bitIndexFirstIndependent),
                CodegenHelper.AsExpression(bitIndexSecondIndependent),
                CodegenHelper.AsExpression(Rhs.RegisterValue)
            });
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            // Operand config ids are flattened across Target, Lhs and Rhs, and each one is set.
            foreach (var id in new Operand[]{ Target, Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
                config.Set(id);
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var assignExp = target as AssignExpression;
            var lhsVar = assignExp.Lhs as SingleVariableExpression;
            var rhs = assignExp.Rhs as IBinaryOperationExpression;

            return new AssignExpPortAndRegToReg
            {
                Target = lhsVar.Op,
                Lhs = IoExpanderHelper.IsExpanderPort(rhs.Lhs) ? rhs.Lhs : rhs.Rhs,
                Rhs = !IoExpanderHelper.IsExpanderPort(rhs.Lhs) ? rhs.Lhs:rhs.Rhs
            };
        }

        public bool Supports(IExpression target)
        {
            var assignExp = target as AssignExpression;
            if (assignExp == null)
                return false;

            var lhsVar = assignExp.Lhs as SingleVariableExpression;
            if (lhsVar == null)
                return false;

            var rhs = assignExp.Rhs as IBinaryOperationExpression;
            if (rhs == null)
                return false;

            // The target must be a 4-bit variable rather than a port; 8-bit targets are matched by
            // the Reg8 variant instead.
            if (lhsVar.Op.Type != SymbolType.VariableX4)
                return false;

            // Either order is accepted: port then VariableX4, or VariableX4 then port.
            if (IoExpanderHelper.IsExpanderPort(rhs.Lhs) && rhs.Rhs.Type == SymbolType.VariableX4)
                return true;

            if (rhs.Lhs.Type == SymbolType.VariableX4 && IoExpanderHelper.IsExpanderPort(rhs.Rhs))
                return true;

            return false;
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }
    }
}
