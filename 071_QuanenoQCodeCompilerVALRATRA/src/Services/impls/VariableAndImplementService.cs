/*
 * Finds the commands that can carry out an And variable operation. Each call passes the
 * expression, the provider and the shared static list of eight candidates to a new
 * BinaryVarOpImplementResolver. The resolver, not this list, decides which candidates fit a given
 * expression.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Service;
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System;
    using System.Collections.Generic;

    class VariableAndImplementService : IVariableAndImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[] { 
        
            new AssignRegAndRegToReg(),
            new AssignRegAndDataToReg(),

            new AssignReg8AndReg8ToReg8(),
            new AssignReg8AndDataToReg8(),

            new AssignPortAndRegToPort(),
            new AssignPortAndRegToReg(),

            new AssignPortAndDataToPort(),
            new AssignPortAndDataToReg()

        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
