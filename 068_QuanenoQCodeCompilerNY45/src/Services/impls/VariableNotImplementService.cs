/*
 * Resolves which operand command implements a unary NOT expression. It passes the expression and
 * six candidate commands to UnaryVarOpImplementResolver, which makes the choice.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class VariableNotImplementService : IVariableNotImplementService
    {
        /// <summary>
        /// The candidate list is static, so it is built once and shared by all instances.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[] {
            new NotPin(),
            new NotPort(),
            new NotReg(),
            new NotReg8(),
            new NotReg8Bit(),
            new NotRegBit(),
        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {

            return new UnaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
