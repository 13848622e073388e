/*
 * Resolves division expressions through a divide-specific resolver. The six shared candidates are
 * Reg and Reg8 forms: register divided by register, register divided by Data, and Data divided by
 * register. Each one writes a pair of destinations (RegReg or Reg8Reg8) rather than a single
 * target.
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
    class VariableDivideImplementService : Service.IVariableDivideImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
                new AssignRegDivRegToRegReg(),
                new AssignRegDivDataToRegReg(),
                new AssignDataDivRegToRegReg(),
                new AssignReg8DivReg8ToReg8Reg8(),
                new AssignReg8DivDataToReg8Reg8(),
                new AssignDataDivReg8ToReg8Reg8(),
                };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new DivideVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
