/*
 * Supplies the candidate condition implementations for a conditional jump. The static constructor
 * builds one fixed table of IOperandCommand condition objects, shared by every instance.
 * FindImplements passes that table and the comparison expression to a new
 * BinaryConditionalImplementResolver and returns whatever the resolver selects. Which entries
 * match a given expression is decided entirely by the resolver.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System;
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl;
    using Quaneno.QCode.Compiler.Service;
    using Quaneno.QCode.Compiler.Util;

    class ConditionalJumpImplementService : Quaneno.QCode.Compiler.Service.IConditionalJumpImplementService
    {
        /// <summary>
        /// Shared by all instances; it is assigned only in the static constructor and is only read
        /// after that.
        /// </summary>
        private static IEnumerable<IOperandCommand> impls;

        static ConditionalJumpImplementService()
        {
            // Holds 40 condition objects grouped by operand kind (14 Reg, 14 Reg8, 4 pin and port,
            // 6 random, 2 vol). Whether their order changes which matches come back depends on the
            // resolver.
            impls = new IOperandCommand[]
            {
                new RegEqualDataCondition (),
                new RegGreaterDataCondition (),
                new RegGreaterEqualDataCondition (),
                new RegLessDataCondition (),
                new RegLessEqualDataCondition (),
                new RegNotEqualDataCondition (),
                new RegEqualRegCondition (),
                new RegGreaterRegCondition (),
                new RegGreaterEqualRegCondition (),
                new RegLessRegCondition (),
                new RegLessEqualRegCondition (),
                new RegNotEqualRegCondition (),
                new RegBitEqualDataCondition (),
                new RegBitNotEqualDataCondition (),

                new Reg8EqualDataCondition (),
                new Reg8GreaterDataCondition (),
                new Reg8GreaterEqualDataCondition (),
                new Reg8LessDataCondition (),
                new Reg8LessEqualDataCondition (),
                new Reg8NotEqualDataCondition (),
                new Reg8EqualReg8Condition (),
                new Reg8GreaterReg8Condition (),
                new Reg8GreaterEqualReg8Condition (),
                new Reg8LessReg8Condition (),
                new Reg8LessEqualReg8Condition (),
                new Reg8NotEqualReg8Condition (),
                new Reg8BitEqualDataCondition (),
                new Reg8BitNotEqualDataCondition (),

                new PinEqualDataCondition (),
                new PinNotEqualDataCondition (),
                new PortEqualDataCondition (),
                new PortNotEqualDataCondition (),

                new RandomEqualDataCondition (),
                new RandomNotEqualDataCondition (),
                new RandomLEqualDataCondition (),
                new RandomLNotEqualDataCondition (),
                new RandomHEqualDataCondition (),
                new RandomHNotEqualDataCondition (),

                new VolEqualDataCondition (),
                new VolNotEqualDataCondition ()
            };
        }

        /// <summary>
        /// Returns the resolver's result for the shared table, so an expression that no entry
        /// accepts yields whatever the resolver gives for no match.
        /// </summary>
        public IEnumerable<IOperandCommand> FindImplements(
            IServiceProvider provider, IExpression compareExpr)
        {
            // A new resolver is made for each call, so no resolver state carries from one lookup
            // to the next.
            BinaryConditionalImplementResolver binaryTest = new BinaryConditionalImplementResolver();
            return binaryTest.FindImplements(provider, compareExpr, impls);
        }
    }
}
