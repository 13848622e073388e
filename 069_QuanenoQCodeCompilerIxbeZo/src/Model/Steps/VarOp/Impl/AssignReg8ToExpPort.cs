/*
 * Compiles an assignment of an 8-bit register to an IO expander port into one firmware macro call
 * with an 8-bit variable width. Supports accepts a plain variable on each side, with an expander
 * port on the left and a Reg8 on the right. CollectInformation records both operands'
 * configuration, and Codegen resolves the port to expander and port ids.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignReg8ToExpPort : IOperandCommand
    {
        /// <summary>
        /// Target port; Supports requires a Port operand whose PortValue is an expander port.
        /// </summary>
        public Operand Lhs;

        /// <summary>
        /// Source register of type Reg8; only its RegisterValue reaches the generated code.
        /// </summary>
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var ioExpanderService = provider.GetService<IIoExpanderService>();
            int expId, portId;
            // The return value is ignored, so expId and portId are whatever the service writes.
            ioExpanderService.TryGetCodegenParam(Lhs.PortValue, out expId, out portId);
            // It uses the same macro as the 4-bit register case; only the width argument differs.
            return new NyasmCommand("M_QCI_VarToEXPx", FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(expId),
                CodegenHelper.AsExpression(portId),
                CodegenHelper.AsExpression(Rhs.RegisterValue));
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var configService = provider.GetService<IProgramConfigService>();
            // Every config id from both operands is set, duplicates included.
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
            return new AssignReg8ToExpPort { Lhs = lhsExpr.Op, Rhs = rhsExpr.Op };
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
            if (!(lhsExpr.Op.Type == SymbolType.Port && lhsExpr.Op.PortValue.IsExpanderPort()))
            {
                return false;
            }
            // Only Reg8 is accepted here; plain Reg sources cause Supports to return false.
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
