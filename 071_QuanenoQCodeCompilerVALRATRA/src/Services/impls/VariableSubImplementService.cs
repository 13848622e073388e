/*
 * Finds the commands for a Sub variable operation. The static list holds ten candidates, including
 * two whose names put data on the left of the operation. Each call passes the list, expression and
 * provider to a new BinaryVarOpImplementResolver, which returns the matching commands.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl;
    using Quaneno.QCode.Compiler.Service;
    using System;
    using System.Collections.Generic;

    class VariableSubImplementService : IVariableSubImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
            new AssignDataSubReg8ToReg8(),
            new AssignDataSubRegToReg(),
            
            new AssignPortSubDataToPort(),
            new AssignPortSubDataToReg(),
            new AssignPortSubRegToPort(),
            new AssignPortSubRegToReg(),
            
            new AssignReg8SubDataToReg8(),
            new AssignReg8SubReg8ToReg8(),

            new AssignRegSubDataToReg(),
            new AssignRegSubRegToReg()
        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
