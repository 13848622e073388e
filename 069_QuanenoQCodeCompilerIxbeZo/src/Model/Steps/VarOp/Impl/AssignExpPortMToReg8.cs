/*
 * Works like the 4-bit ExpansionPortM assignment, but for an 8-bit destination. Supports requires
 * VariableX8 on the left, and Codegen passes FirmwareApi.Var8Bit to the M_QCI_EXPxmToVar macro.
 * The source's register value is converted to an expander port, which IIoExpanderService maps to
 * two bit indices. Supports runs that conversion under try/catch, so Codegen calls it unguarded.
 * CreateInstance copies both operands without null checks and must only follow a true Supports.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Services;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignExpPortMToReg8 : IOperandCommand
    {
        public Operand Lhs,Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var lut = provider.GetService<IIoExpanderService>();

            // This repeats the conversion Supports already performed successfully, so no exception
            // handling is needed here.
            var port = IoExpanderHelper.ConvertExpPxMToPort(Rhs.RegisterValue);
            int bitIndexFirstIndependent, bitIndexSecondIndependent;

            lut.TryGetCodegenParam( port, out bitIndexFirstIndependent,  out bitIndexSecondIndependent);

            return new NyasmCommand("M_QCI_EXPxmToVar", new INyasmExpression[]
            {
                FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(Lhs.RegisterValue),
                CodegenHelper.AsExpression(bitIndexFirstIndependent),
                CodegenHelper.AsExpression(bitIndexSecondIndependent)
            });
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            // Config ids from Lhs and Rhs are flattened and set one by one.
            foreach (var id in new Operand[]{   Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
                config.Set(id);
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var ae = target as AssignExpression;

            var lhsVar = ae.Lhs as SingleVariableExpression;
            var rhsVar = ae.Rhs as SingleVariableExpression;

            return new AssignExpPortMToReg8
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

            // select (v[8] = x[4]m
            var lhsVar = assignExp.Lhs as SingleVariableExpression;
            var rhsVar = assignExp.Rhs as SingleVariableExpression;

            if (lhsVar == null || rhsVar == null)
                return false;

            // The destination must be 8-bit; a 4-bit destination is matched by the Var4Bit
            // variant.
            if (lhsVar.Op.Type != SymbolType.VariableX8)
                return false;

            if (rhsVar.Op.Type != SymbolType.ExpansionPortM)
                return false;

            // Check it is valid
            try
            {
                // Conversion must both succeed and yield an expander port; a throw or a non-port
                // value returns false.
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
