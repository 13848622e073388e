/*
 * Finds the commands that can carry out a Xor variable operation. A static list of eight
 * candidates, shared by every instance, goes with the expression and provider to a new
 * BinaryVarOpImplementResolver on each call, and the resolver returns the commands that match.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl;
    using Quaneno.QCode.Compiler.Service;
    using System;
    using System.Collections.Generic;

    class VariableXorImplementService : IVariableXorImplementService
    {

        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
            new AssignPortXorDataToPort(),
            new AssignPortXorDataToReg(),

            new AssignPortXorRegToPort(),
            new AssignPortXorRegToReg(),

            new AssignReg8XorDataToReg8(),
            new AssignReg8XorReg8ToReg8(),

            new AssignRegXorDataToReg(),
            new AssignRegXorRegToReg()
        };
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
