/*
 * Supplies the candidate instruction templates for a comparison used as a jump condition and
 * leaves the choice among them to BinaryConditionalImplementResolver.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// Picks the implementations of a comparison used as a jump condition.
    /// </summary>
    class ConditionalJumpImplementService : IConditionalJumpImplementService
    {
        /// <summary>
        /// One static list of template instances, built once and shared by every instance and call.
        /// By their names, equal and not-equal tests exist for MixCtrl, Pin, Port, Random and its H
        /// and L parts, Reg8Bit, RegBit and Vol. Greater and less tests exist only for Reg and
        /// Reg8, each against data or a register of the same width. A comparison whose operand
        /// kinds fit none of these has no template here.
        /// </summary>
        private static IEnumerable<IOperandCommand> impls = new IOperandCommand[]
        {
            new MixCtrlEqualDataCondition(),
            new MixCtrlNotEqualDataCondition(),
            new PinEqualDataCondition(),
            new PinNotEqualDataCondition(),
            new PortEqualDataCondition(),
            new PortNotEqualDataCondition(),
            new RandomEqualDataCondition(),
            new RandomHEqualDataCondition(),
            new RandomHNotEqualDataCondition(),
            new RandomLEqualDataCondition(),
            new RandomLNotEqualDataCondition(),
            new RandomNotEqualDataCondition(),
            new Reg8BitEqualDataCondition(),
            new Reg8BitNotEqualDataCondition(),
            new Reg8EqualDataCondition(),
            new Reg8EqualReg8Condition(),
            new Reg8GreaterDataCondition(),
            new Reg8GreaterEqualDataCondition(),
            new Reg8GreaterEqualReg8Condition(),
            new Reg8GreaterReg8Condition(),
            new Reg8LessDataCondition(),
            new Reg8LessEqualDataCondition(),
            new Reg8LessEqualReg8Condition(),
            new Reg8LessReg8Condition(),
            new Reg8NotEqualDataCondition(),
            new Reg8NotEqualReg8Condition(),
            new RegBitEqualDataCondition(),
            new RegBitNotEqualDataCondition(),
            new RegEqualDataCondition(),
            new RegEqualRegCondition(),
            new RegGreaterDataCondition(),
            new RegGreaterEqualDataCondition(),
            new RegGreaterEqualRegCondition(),
            new RegGreaterRegCondition(),
            new RegLessDataCondition(),
            new RegLessEqualDataCondition(),
            new RegLessEqualRegCondition(),
            new RegLessRegCondition(),
            new RegNotEqualDataCondition(),
            new RegNotEqualRegCondition(),
            new VolEqualDataCondition(),
            new VolNotEqualDataCondition()
        };

        /// <summary>
        /// Every call creates a new resolver and gives it the compare expression and the full list;
        /// the provider is passed through unchanged.
        /// </summary>
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression compareExpr)
        {
            return new BinaryConditionalImplementResolver().FindImplements(provider, compareExpr, impls);
        }
    }
}
