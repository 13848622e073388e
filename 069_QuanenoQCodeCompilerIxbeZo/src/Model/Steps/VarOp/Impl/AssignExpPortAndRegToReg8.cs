/*
 * Matches an assignment to an 8-bit variable from a binary expression that pairs an I/O expander
 * port with a 4-bit variable. It emits one M_QCI_EXPxAndVar macro call. It mirrors the
 * 4-bit-target variant, except that the target must be VariableX8 and the width selector passed is
 * FirmwareApi.VarMix. CreateInstance casts without null checks and relies on Supports having
 * returned true first. Codegen resolves the port to two bit indices via IIoExpanderService.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignExpPortAndRegToReg8 : IOperandCommand
    {
        public Operand Target;
        public Operand Lhs, Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            int bitIndexFirstIndependent, bitIndexSecondIndependent;

            provider.GetService<IIoExpanderService>().TryGetCodegenParam(Lhs.PortValue, out bitIndexFirstIndependent, out bitIndexSecondIndependent);

            return new NyasmCommand("M_QCI_EXPxAndVar", new INyasmExpression[]
            {
                FirmwareApi.VarMix,
                CodegenHelper.AsExpression(Target.RegisterValue),
                CodegenHelper.AsExpression(bitIndexFirstIndependent),
                CodegenHelper.AsExpression(bitIndexSecondIndependent),
                CodegenHelper.AsExpression(Rhs.RegisterValue)
            });
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            // Every config id produced for any of the three operands is set; an operand yielding
            // none contributes nothing.
            foreach (var id in new Operand[]{ Target, Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
                config.Set(id);
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var assignExp = target as AssignExpression;
            var lhsVar = assignExp.Lhs as SingleVariableExpression;
            var rhs = assignExp.Rhs as IBinaryOperationExpression;

            return new AssignExpPortAndRegToReg8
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

            // An 8-bit target is required; a 4-bit target falls to the Var4Bit variant.
            if (lhsVar.Op.Type != SymbolType.VariableX8)
                return false;

            // X[4] Exp and v[4] [8]
            if (IoExpanderHelper.IsExpanderPort(rhs.Lhs) && rhs.Rhs.Type == SymbolType.VariableX4)
                return true;

            // Mirror case, with the variable first and the port second.
            if (rhs.Lhs.Type == SymbolType.VariableX4 && IoExpanderHelper.IsExpanderPort(rhs.Rhs))
                return true;

            return false;
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }
    }
}
