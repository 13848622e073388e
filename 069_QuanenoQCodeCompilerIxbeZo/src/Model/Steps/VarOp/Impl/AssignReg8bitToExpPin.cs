/*
 * Compiles an assignment of one bit of an 8-bit register to a pin on an IO expander into one
 * firmware macro call with an 8-bit variable width. Supports requires an expander pin target and a
 * Reg8Bit source. CollectInformation records both operands' configuration, and Codegen resolves
 * the pin's port to expander and port ids before emitting the pin and bit numbers.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignReg8BitToExpPin : IOperandCommand
    {
        /// <summary>
        /// Target pin on an expander; Codegen uses its Port for the id lookup and its Feet as the
        /// pin number.
        /// </summary>
        public Operand Lhs;

        /// <summary>
        /// Source bit as a Reg8Bit operand; both its register and its bit number are emitted.
        /// </summary>
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var ioExpanderService = provider.GetService<IIoExpanderService>();
            int expId, portId;
            ioExpanderService.TryGetCodegenParam(Lhs.PinValue.Port, out expId, out portId);
            // The arguments are width, expander id, port id, pin, register and bit. This macro is
            // shared with the 4-bit case and differs only in width.
            return new NyasmCommand("M_QCI_VarbToEXPxb", FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(expId),
                CodegenHelper.AsExpression(portId),
                CodegenHelper.AsExpression(Lhs.PinValue.Feet),
                CodegenHelper.AsExpression(Rhs.RegisterValue),
                CodegenHelper.AsExpression(Rhs.RegisterBitValue));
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
            return new AssignReg8BitToExpPin { Lhs = lhsExpr.Op, Rhs = rhsExpr.Op };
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
            // Only Reg8Bit is accepted; a RegBit source makes Supports return false.
            if (!(rhsExpr.Op.Type == SymbolType.Reg8Bit))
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
