/*
 * Matches an assignment to an 8-bit variable from a binary expression pairing an I/O expander port
 * with a Data16 constant. It emits one M_QCI_EXPxOrDat macro call with the Var8Bit width selector.
 * It mirrors the 4-bit variant: Supports gates the match, and CreateInstance puts the port in Lhs
 * and the constant in Rhs without null checks. Validate checks the constant against an 8-bit width
 * rule. Codegen emits the target register, the port's two bit indices from IIoExpanderService and
 * the constant's number.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignExpPortOrDataToReg8 : IOperandCommand
    {
        public Operand Target;
        public Operand Lhs, Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            int bitIndexFirstIndependent, bitIndexSecondIndependent;

            provider.GetService<IIoExpanderService>().TryGetCodegenParam(Lhs.PortValue, out bitIndexFirstIndependent, out bitIndexSecondIndependent);

            // Same macro as the 4-bit variant; only the Var8Bit selector differs.
            return new NyasmCommand("M_QCI_EXPxOrDat", new INyasmExpression[]
            {
                FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(Target.RegisterValue),
                CodegenHelper.AsExpression(bitIndexFirstIndependent),
                CodegenHelper.AsExpression(bitIndexSecondIndependent),
                CodegenHelper.AsExpression(Rhs.NumberValue)
            });
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            // Config ids from all three operands are flattened and each is set.
            foreach (var id in new Operand[]{ Target, Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
                config.Set(id);
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var assignExp = target as AssignExpression;
            var lhsVar = assignExp.Lhs as SingleVariableExpression;
            var rhs = assignExp.Rhs as IBinaryOperationExpression;

            return new AssignExpPortOrDataToReg8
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

            // The target must be an 8-bit variable.
            if (lhsVar.Op.Type != SymbolType.VariableX8)
                return false;

            if (IoExpanderHelper.IsExpanderPort(rhs.Lhs) && rhs.Rhs.Type == SymbolType.Data16)
                return true;

            if (rhs.Lhs.Type == SymbolType.Data16 && IoExpanderHelper.IsExpanderPort(rhs.Rhs))
                return true;

            return false;
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
             // Applies an 8-bit width rule to a Data16 Rhs and copies any errors into ec. For
             // example, 255 fits in eight bits, whereas 256 needs nine.
             ParameterRules.Apply( 
             	ParameterRules.Bitwidth(ParameterRules.OfType(SymbolType.Data16), 8),
				Rhs
			).PopulateTo(ec);
        }
    }
}
