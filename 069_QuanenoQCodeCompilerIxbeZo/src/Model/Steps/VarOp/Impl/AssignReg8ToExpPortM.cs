/*
 * Compiles an assignment of an 8-bit register to an expander port that is named through a
 * RegisterPointer8 operand. Supports converts the target's register value to a port with
 * ConvertExpPxMToPort and requires an expander port. Codegen repeats that conversion, then
 * resolves expander and port ids. The emitted call carries no width argument.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignReg8ToExpPortM : IOperandCommand
    {
        /// <summary>
        /// Target given as a RegisterPointer8; its RegisterValue is converted to a port rather than
        /// used as a register.
        /// </summary>
        public Operand Lhs;

        /// <summary>
        /// Source Reg8 register, emitted as a register number.
        /// </summary>
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var ioExpanderService = provider.GetService<IIoExpanderService>();
            // The conversion is not wrapped here; it relies on Supports having already converted
            // the same value without an exception.
            var port = Lhs.RegisterValue.ConvertExpPxMToPort();
            int expId, portId;
            ioExpanderService.TryGetCodegenParam(port, out expId, out portId);
            return new NyasmCommand("M_QCI_VarToEXPxm",
                CodegenHelper.AsExpression(expId),
                CodegenHelper.AsExpression(portId),
                CodegenHelper.AsExpression(Rhs.RegisterValue));
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var configService = provider.GetService<IProgramConfigService>();
            // Config ids from both operands are flattened and each is set on the config service.
            foreach (var configId in new Operand[] { Lhs, Rhs }.SelectMany(o =>
            {
                return o.GetConfigId();
            }))
            {
                configService.Set(configId);
            }
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            // Expects an expression that Supports accepted; the casts are not null-checked.
            var orgExpr = target as AssignExpression;
            var lhsExpr = orgExpr.Lhs as SingleVariableExpression;
            var rhsExpr = orgExpr.Rhs as SingleVariableExpression;
            return new AssignReg8ToExpPortM { Lhs = lhsExpr.Op, Rhs = rhsExpr.Op };
        }

        public bool Supports(IExpression target)
        {
            var orgExpr = target as AssignExpression;
            if (orgExpr == null)
            {
                return false;
            }
            var lhsExpr = orgExpr.Lhs as SingleVariableExpression;
            var rhsExpr = orgExpr.Rhs as SingleVariableExpression;
            if (lhsExpr == null || rhsExpr == null)
            {
                return false;
            }
            if (!(lhsExpr.Op.Type == SymbolType.RegisterPointer8))
            {
                return false;
            }
            // Any exception from the conversion counts as "not supported" rather than reaching the
            // caller, so values that cannot be converted simply fail the match.
            try
            {
                if (!lhsExpr.Op.RegisterValue.ConvertExpPxMToPort().IsExpanderPort())
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            // The source must be an 8-bit register.
            if (!(rhsExpr.Op.Type == SymbolType.Reg8))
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
