/*
 * Matches an assignment to an I/O expander port from a binary expression pairing another expander
 * port with a Data16 constant, and emits one M_QCI_EXPyOrDat macro call. Supports accepts the
 * constant on either side. CreateInstance casts without null checks and moves the port into Lhs
 * and the constant into Rhs. Codegen resolves the target and source ports to bit-index pairs
 * through IIoExpanderService and appends the constant's numeric value. Unlike the register-target
 * variants, no width selector is passed, and Validate applies no width rule.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignExpPortOrDataToExpPort : IOperandCommand
    {
        /// <summary>
        /// Target is the expander port written; Lhs is the source port and Rhs the Data16 constant
        /// after CreateInstance orders them.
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

            // This call takes five arguments: the target's two bit indices, the source's two bit
            // indices, then the literal from Rhs.NumberValue.
            return new NyasmCommand("M_QCI_EXPyOrDat", new INyasmExpression[]
            {
                CodegenHelper.AsExpression(targetBitIndexFirstIndependent),
                CodegenHelper.AsExpression(targetBitIndexSecondIndependent),
                CodegenHelper.AsExpression(bitIndexFirstIndependent),
                CodegenHelper.AsExpression(bitIndexSecondIndependent),
                CodegenHelper.AsExpression(Rhs.NumberValue)
            });
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            // Config ids are gathered from all three operands, including the constant, and each is
            // set.
            foreach (var id in new Operand[]{ Target, Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
                config.Set(id);
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var assignExp = target as AssignExpression;
            var lhsVar = assignExp.Lhs as SingleVariableExpression;
            var rhs = assignExp.Rhs as IBinaryOperationExpression;

            return new AssignExpPortOrDataToExpPort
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

            // The target must itself be an expander port.
            if (!IoExpanderHelper.IsExpanderPort(lhsVar.Op))
                return false;

            // Data16 on the right of the port, or on the left as checked next, both match.
            if (IoExpanderHelper.IsExpanderPort(rhs.Lhs) && rhs.Rhs.Type == SymbolType.Data16)
                return true;

            if (rhs.Lhs.Type == SymbolType.Data16 && IoExpanderHelper.IsExpanderPort(rhs.Rhs))
                return true;

            return false;
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }
    }
}
