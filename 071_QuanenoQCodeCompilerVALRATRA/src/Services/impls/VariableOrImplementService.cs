/*
 * Finds the commands that can carry out an Or variable operation. A static list of eight
 * candidates, shared by every instance, goes with the expression and provider to a new
 * BinaryVarOpImplementResolver on each call, and the resolver returns the commands that match.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Service;
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System;
    using System.Collections.Generic;

    class VariableOrImplementService : IVariableOrImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
            new AssignPortOrDataToPort(),
            new AssignPortOrDataToReg(),

            new AssignPortOrRegToPort(),
            new AssignPortOrRegToReg(),

            new AssignReg8OrDataToReg8(),
            new AssignReg8OrReg8ToReg8(),

            new AssignRegOrDataToReg(),
            new AssignRegOrRegToReg()

        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
