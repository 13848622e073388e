/*
 * Lists the candidate code patterns for addition and hands them, together with the expression, to
 * a BinaryVarOpImplementResolver, which decides which of them fit. The list is static, so all
 * instances share the same command objects, while a new resolver is created on each call.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;


namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
    class VariableAddImplementService : IVariableAddImplementService
    {
        /// <summary>
        /// Covers port, register and 8-bit register targets, each paired with a data or register
        /// operand.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
             new AssignPortAddDataToPort()
            ,new AssignPortAddDataToReg()
            ,new AssignPortAddRegToPort()
            ,new AssignPortAddRegToReg()
            ,new AssignReg8AddDataToReg8()
            ,new AssignReg8AddReg8ToReg8()
            ,new AssignRegAddDataToReg()
            ,new AssignRegAddRegToReg()
        };

        #region IVariableAddImplementService Members

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }

        #endregion
    }
}
