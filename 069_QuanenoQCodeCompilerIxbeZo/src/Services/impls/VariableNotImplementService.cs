/*
 * Finds the bitwise NOT templates that can implement an expression. The fixed set of eight
 * templates goes to a unary resolver, which picks among them by the operand. The list is static,
 * so every instance and every call uses the same template objects.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// Bitwise NOT templates for pins, ports and registers.
    /// </summary>
    class VariableNotImplementService : IVariableNotImplementService
    {
        /// <summary>
        /// Built once for the class. The resolver can choose only from these eight, so an operand
        /// kind not covered here gets no NOT template from this service.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]
        {
            new NotExpPin(),
            new NotExpPort(),
            new NotPin(),
            new NotPort(),
            new NotReg(),
            new NotReg8(),
            new NotReg8Bit(),
            new NotRegBit()
        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            // A new resolver is created for each call, and the result is whatever it selects from
            // impls for this expression.
            return new UnaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
