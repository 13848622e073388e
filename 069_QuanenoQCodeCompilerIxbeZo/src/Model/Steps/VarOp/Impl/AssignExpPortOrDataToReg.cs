/*
 * Matches an assignment to a 4-bit variable from a binary expression pairing an I/O expander port
 * with a Data16 constant. It emits one M_QCI_EXPxOrDat macro call with the Var4Bit width selector.
 * Supports gates the match. CreateInstance assumes Supports accepted the expression and orders the
 * operands so the port is Lhs and the constant Rhs. Validate checks the constant against a 4-bit
 * width rule. Codegen emits the target register, the port's two bit indices and the constant's
 * number.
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
    internal class AssignExpPortOrDataToReg : IOperandCommand
    {
        public Operand Target;
        public Operand Lhs, Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            int bitIndexFirstIndependent, bitIndexSecondIndependent;

            // Only the source port is looked up; the target is a register number.
            provider.GetService<IIoExpanderService>().TryGetCodegenParam(Lhs.PortValue, out bitIndexFirstIndependent, out bitIndexSecondIndependent);

            return new NyasmCommand("M_QCI_EXPxOrDat", new INyasmExpression[]
            {
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(Target.RegisterValue),
                CodegenHelper.AsExpression(bitIndexFirstIndependent),
                CodegenHelper.AsExpression(bitIndexSecondIndependent),
                CodegenHelper.AsExpression(Rhs.NumberValue)
            });
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            // Every config id from Target, Lhs and Rhs is set.
            foreach (var id in new Operand[]{ Target, Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
                config.Set(id);
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var assignExp = target as AssignExpression;
            var lhsVar = assignExp.Lhs as SingleVariableExpression;
            var rhs = assignExp.Rhs as IBinaryOperationExpression;

            return new AssignExpPortOrDataToReg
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

            // The target must be a 4-bit variable; the Reg8 variant handles VariableX8.
            if (lhsVar.Op.Type != SymbolType.VariableX4)
                return false;

            if (IoExpanderHelper.IsExpanderPort(rhs.Lhs) && rhs.Rhs.Type == SymbolType.Data16)
                return true;

            if (rhs.Lhs.Type == SymbolType.Data16 && IoExpanderHelper.IsExpanderPort(rhs.Rhs))
                return true;

            return false;
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
             // Applies a 4-bit width rule to Rhs when it is a Data16 constant and copies any
             // errors into ec. For example, 15 fits in four bits, whereas 16 needs five.
             ParameterRules.Apply( 
             	ParameterRules.Bitwidth(ParameterRules.OfType(SymbolType.Data16), 4),
				Rhs
			).PopulateTo(ec);
        }
    }
}
