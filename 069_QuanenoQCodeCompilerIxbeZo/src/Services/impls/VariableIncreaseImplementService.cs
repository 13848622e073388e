/*
 * Lists the increment templates for Reg8, Reg and Vol operands and has UnaryVarOpImplementResolver
 * pick one for the expression.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// Increment templates.
    /// </summary>
    class VariableIncreaseImplementService : IVariableIncreaseImplementService
    {
        /// <summary>
        /// Static and shared; an operand that is none of Reg8, Reg or Vol has no template here.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]
        {
            new Reg8Inc(),
            new RegInc(),
            new VolInc()
        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new UnaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
