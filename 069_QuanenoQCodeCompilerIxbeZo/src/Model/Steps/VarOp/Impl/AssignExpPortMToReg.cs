/*
 * Matches a plain assignment of an ExpansionPortM symbol to a 4-bit variable and emits one
 * M_QCI_EXPxmToVar macro call with the Var4Bit width selector.
 * IoExpanderHelper.ConvertExpPxMToPort turns the source symbol's register value into an expander
 * port. IIoExpanderService then maps that port to two bit indices, which become the macro's last
 * arguments. Supports performs the same conversion inside a try block, so a value that throws or
 * is not an expander port is rejected there rather than in Codegen.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Services;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignExpPortMToReg : IOperandCommand
    {
        /// <summary>
        /// Lhs is the 4-bit destination variable and Rhs the ExpansionPortM source; this command
        /// has no separate Target field.
        /// </summary>
        public Operand Lhs,Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var lut = provider.GetService<IIoExpanderService>();

            // Codegen has no exception handling here; it relies on Supports having already
            // converted this same value without error.
            var port = IoExpanderHelper.ConvertExpPxMToPort(Rhs.RegisterValue);
            int bitIndexFirstIndependent, bitIndexSecondIndependent;

            lut.TryGetCodegenParam( port, out bitIndexFirstIndependent,  out bitIndexSecondIndependent);

            return new NyasmCommand("M_QCI_EXPxmToVar", new INyasmExpression[]
            {
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(Lhs.RegisterValue),
                CodegenHelper.AsExpression(bitIndexFirstIndependent),
                CodegenHelper.AsExpression(bitIndexSecondIndependent)
            });
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            // Only the two operands take part, so only their config ids are set.
            foreach (var id in new Operand[]{   Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
                config.Set(id);
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            // There are no null checks here, so this is only valid for an expression Supports
            // accepted.
            var ae = target as AssignExpression;

            var lhsVar = ae.Lhs as SingleVariableExpression;
            var rhsVar = ae.Rhs as SingleVariableExpression;

            return new AssignExpPortMToReg
            {
                Lhs = lhsVar.Op,
                Rhs = rhsVar.Op
            };
        }

        public bool Supports(IExpression target)
        {
            var assignExp = target as AssignExpression;
            if (assignExp == null)
                return false;

            var lhsVar = assignExp.Lhs as SingleVariableExpression;
            var rhsVar = assignExp.Rhs as SingleVariableExpression;

            if (lhsVar == null || rhsVar == null)
                return false;

            if (lhsVar.Op.Type != SymbolType.VariableX4)
                return false;

            if (rhsVar.Op.Type != SymbolType.ExpansionPortM)
                return false;

            // Check it is valid
            try
            {
                var rhsExpPort = IoExpanderHelper.ConvertExpPxMToPort(rhsVar.Op.RegisterValue);

                if (!IoExpanderHelper.IsExpanderPort(rhsExpPort))
                    return false;
            }
            catch
            {
                return false;
            }

            return true;
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }
    }
}
