/*
 * Matches an assignment whose target is an I/O expander port and whose right side is a binary
 * expression pairing another expander port with a 4-bit variable. It turns that assignment into
 * one M_QCI_EXPyAndVar macro call. Supports decides the match. CreateInstance casts without null
 * checks, so it must only run on expressions Supports accepted. CreateInstance fills Target, Lhs
 * and Rhs, CollectInformation registers their config ids, and Codegen maps both ports to bit-index
 * pairs through IIoExpanderService before emitting the call.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignExpPortAndRegToExpPort : IOperandCommand
    {
        /// <summary>
        /// Target is the expander port being written. Lhs holds the port operand of the binary
        /// expression and Rhs the 4-bit variable, whichever side each was written on.
        /// </summary>
        public Operand Target;
        public Operand Lhs, Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var expService = provider.GetService<IIoExpanderService>();

            int targetBitIndexFirstIndependent, targetBitIndexSecondIndependent;

            expService.TryGetCodegenParam(Target.PortValue, out targetBitIndexFirstIndependent, out targetBitIndexSecondIndependent);

            int bitIndexFirstIndependent, bitIndexSecondIndependent;

            expService.TryGetCodegenParam(Lhs.PortValue, out bitIndexFirstIndependent, out bitIndexSecondIndependent);

            // Arguments go in this order: the Var4Bit width selector, the target port's two bit
            // indices, the source port's two bit indices, then the variable's register number.
            return new NyasmCommand("M_QCI_EXPyAndVar", new INyasmExpression[]
            {
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(targetBitIndexFirstIndependent),
                CodegenHelper.AsExpression(targetBitIndexSecondIndependent),
                CodegenHelper.AsExpression(bitIndexFirstIndependent),
                CodegenHelper.AsExpression(bitIndexSecondIndependent),
                CodegenHelper.AsExpression(Rhs.RegisterValue)
            });
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            // Each operand may yield zero or more config ids, and SelectMany flattens them so
            // every id from all three operands is set.
            foreach (var id in new Operand[]{ Target, Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
                config.Set(id);
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var assignExp = target as AssignExpression;
            var lhsVar = assignExp.Lhs as SingleVariableExpression;
            var rhs = assignExp.Rhs as IBinaryOperationExpression;

            return new AssignExpPortAndRegToExpPort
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

            // The assignment target itself must be an expander port, unlike the register-target
            // variants.
            if (!IoExpanderHelper.IsExpanderPort(lhsVar.Op))
                return false;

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
