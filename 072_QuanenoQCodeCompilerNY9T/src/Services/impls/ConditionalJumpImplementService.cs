/*
 * Supplies the candidate condition commands for compiling a conditional jump. A fixed table of
 * comparison implementations is built once. It covers 16-bit and 8-bit registers compared with
 * data or with another register, register bits, ports, pins and the random values. For each
 * comparison expression, that table and the service provider go to
 * NY9TBinaryOperandConditionalImplementResolver, and its result is returned unchanged.
 */
namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl;
    using Quaneno.QCode.Compiler.NY9T.Services;
    using Quaneno.QCode.Compiler.Service;

    internal class ConditionalJumpImplementService : IConditionalJumpImplementService
    {
        #region Fields

        /// <summary>
        /// The field is static, so every instance of the service shares this one array of 38
        /// command objects. It is created once, when the type is first used, and not per call.
        /// </summary>
        private static IEnumerable<IOperandCommand> impls = 
            new IOperandCommand[]
            {
                new RegEqualDataCondition(),
                new RegLessDataCondition(),
                new RegLessEqualDataCondition(),
                new RegGreaterDataCondition(),
                new RegGreaterEqualDataCondition(),
                new RegNotEqualDataCondition(),
                new RegEqualRegCondition(),
                new RegLessRegCondition(),
                new RegLessEqualRegCondition(),
                new RegGreaterRegCondition(),
                new RegGreaterEqualRegCondition(),
                new RegNotEqualRegCondition(),

                new Reg8EqualDataCondition(),
                new Reg8LessDataCondition(),
                new Reg8LessEqualDataCondition(),
                new Reg8GreaterDataCondition(),
                new Reg8GreaterEqualDataCondition(),
                new Reg8NotEqualDataCondition(),
                new Reg8EqualReg8Condition(),
                new Reg8LessReg8Condition(),
                new Reg8LessEqualReg8Condition(),
                new Reg8GreaterReg8Condition(),
                new Reg8GreaterEqualReg8Condition(),
                new Reg8NotEqualReg8Condition(),

                new RegBitEqualDataCondition(),
                new RegBitNotEqualDataCondition(),

                new Reg8BitEqualDataCondition(),
                new Reg8BitNotEqualDataCondition(),

                new PortEqualDataCondition(),
                new PortNotEqualDataCondition(),

                new PinEqualDataCondition(),
                new PinNotEqualDataCondition(),

                new RandomLEqualDataCondition(),
                new RandomLNotEqualDataCondition(),
                new RandomHEqualDataCondition(),
                new RandomHNotEqualDataCondition(),
                new RandomEqualDataCondition(),
                new RandomNotEqualDataCondition()
            };

        #endregion Fields

        #region Methods

        /// <summary>
        /// A new resolver is created on every call and is handed the provider, the expression and
        /// the shared table. Which commands come back is decided by the resolver, not here.
        /// </summary>
        public IEnumerable<IOperandCommand> FindImplements(System.IServiceProvider provider, IExpression compareExpr)
        {
            return new NY9TBinaryOperandConditionalImplementResolver().FindImplements(provider, compareExpr, impls);
        }

        #endregion Methods
    }
}
