/*
 * Compiles an assignment of one bit of a 4-bit register to a pin on an IO expander into one
 * firmware macro call with a 4-bit variable width. Supports requires an expander pin target and a
 * RegBit source. CollectInformation records both operands' configuration, and Codegen resolves the
 * pin's port to expander and port ids before emitting the pin and bit numbers.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignRegBitToExpPin : IOperandCommand
    {
        /// <summary>
        /// Target pin on an expander; its Port is resolved to ids and its Feet is emitted as the
        /// pin number.
        /// </summary>
        public Operand Lhs;

        /// <summary>
        /// Source bit as a RegBit operand; both its register and its bit number are emitted.
        /// </summary>
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var ioExpanderService = provider.GetService<IIoExpanderService>();
            int expId, portId;
            ioExpanderService.TryGetCodegenParam(Lhs.PinValue.Port, out expId, out portId);
            // The arguments are width, expander id, port id, pin, register and bit. It is the same
            // macro as the 8-bit bit case, with Var4Bit instead.
            return new NyasmCommand("M_QCI_VarbToEXPxb", FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(expId),
                CodegenHelper.AsExpression(portId),
                CodegenHelper.AsExpression(Lhs.PinValue.Feet),
                CodegenHelper.AsExpression(Rhs.RegisterValue),
                CodegenHelper.AsExpression(Rhs.RegisterBitValue));
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var configService = provider.GetService<IProgramConfigService>();
            // Config ids from both operands are flattened and each is set, duplicates included.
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
            return new AssignRegBitToExpPin { Lhs = lhsExpr.Op, Rhs = rhsExpr.Op };
        }

        public bool Supports(IExpression target)
        {
            var orgExpr = target as AssignExpression;
            if (orgExpr == null)
            {
                return false;
            }
            var lhsExpr = orgExpr.Lhs as SingleVariableExpression;
            if (lhsExpr == null)
            {
                return false;
            }
            var rhsExpr = orgExpr.Rhs as SingleVariableExpression;
            if (rhsExpr == null)
            {
                return false;
            }
            if (!(lhsExpr.Op.Type == SymbolType.Pin && lhsExpr.Op.PinValue.IsExpanderPin()))
            {
                return false;
            }
            // Only RegBit is accepted; a Reg8Bit source makes Supports return false.
            if (!(rhsExpr.Op.Type == SymbolType.RegBit))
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
