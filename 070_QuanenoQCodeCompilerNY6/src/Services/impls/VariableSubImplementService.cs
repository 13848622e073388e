/*
 * Lists the candidate code patterns for subtraction and passes them with the expression to a
 * BinaryVarOpImplementResolver. Because operand order matters for subtraction, the list also holds
 * data-minus-register forms. The list is static and shared, and a new resolver is made on each
 * call.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;


namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
    class VariableSubImplementService : IVariableSubImplementService
    {
        /// <summary>
        /// The first two entries put the constant on the left, as in a value minus a register. The
        /// add list has no such forms.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
             new AssignDataSubReg8ToReg8()
            ,new AssignDataSubRegToReg()
            ,new AssignPortSubDataToPort()
            ,new AssignPortSubDataToReg()
            ,new AssignPortSubRegToPort()
            ,new AssignPortSubRegToReg()
            ,new AssignReg8SubDataToReg8()
            ,new AssignReg8SubReg8ToReg8()
            ,new AssignRegSubDataToReg()
            ,new AssignRegSubRegToReg()
        };

        #region IVariableSubImplementService Members

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }

        #endregion
    }
}
