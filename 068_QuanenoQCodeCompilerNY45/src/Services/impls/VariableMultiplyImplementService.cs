/*
 * Resolves multiplication through a multiply-specific resolver using four shared candidates: Reg
 * and Reg8 forms multiplied by a register or by Data. Each candidate writes a pair of destinations
 * (RegReg or Reg8Reg8), as in the divide table.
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
    class VariableMultiplyImplementService : Service.IVariableMultiplyImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
                new AssignRegMulRegToRegReg(),
                new AssignRegMulDataToRegReg(),
                new AssignReg8MulReg8ToReg8Reg8(),
                new AssignReg8MulDataToReg8Reg8(),
                };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new MultiplyVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
