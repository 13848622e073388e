/*
 * Resolves decrement expressions by handing them to the unary resolver together with a static
 * three-entry table, shared by all instances, holding the Reg, Reg8 and Vol decrement candidates.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.NY45;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class VariableDecreaseImplementService : Service.IVariableDecreaseImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
                new RegDec(),
                new Reg8Dec(),
                new VolDec(),
                };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new UnaryVarOpImplementResolver().FindImplements(provider, expr,impls);
        }
    }
}
