/*
 * Supplies the candidate implementations for variable Sub expressions and mirrors the add service.
 * The static array is built once and shared by all instances. FindImplements hands it, with the
 * provider and expression, to a fresh BinaryVarOpImplementResolver and returns that resolver's
 * result unchanged.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    class VariableSubImplementService : IVariableSubImplementService
    {
        static IEnumerable<IOperandCommand> impls;

        static VariableSubImplementService()
        {
            // Unlike the add table, this one includes entries whose names begin with Data, such as
            // AssignDataSubRegToReg, and also AssignExpPortSubDataToExpPort. Entries reach the
            // resolver in this order.
            impls = new IOperandCommand[]
            {
                new AssignDataSubReg8ToReg8(),
                new AssignDataSubRegToReg(),
                new AssignPortSubDataToPort(),
                new AssignPortSubDataToReg(),
                new AssignPortSubRegToPort(),
                new AssignPortSubRegToReg(),
                new AssignReg8SubDataToReg8(),
                new AssignReg8SubReg8ToReg8(),
                new AssignRegSubDataToReg(),
                new AssignRegSubRegToReg(),
                new AssignExpPortSubRegToExpPort(),
                new AssignExpPortSubReg8ToExpPort(),
                new AssignExpPortSubRegToReg(),
                new AssignExpPortSubRegToReg8(),
                new AssignExpPortSubReg8ToReg8(),
                new AssignExpPortSubDataToExpPort(),
                new AssignExpPortSubDataToReg(),
                new AssignExpPortSubDataToReg8(),
            };
        }

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
