/*
 * Resolves right-shift expressions by passing them to the binary resolver with a static four-entry
 * table shared by all instances. Only Reg and Reg8 are shifted, each by Data or by a register,
 * mirroring the left-shift table entry for entry.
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
    class VariableRightShiftImplementService : Service.IVariableRightShiftImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
                new AssignReg8RightShiftDataToReg8(),
                new AssignReg8RightShiftRegToReg8(),
                new AssignRegRightShiftDataToReg(),
                new AssignRegRightShiftRegToReg(),
                };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
