/*
 * Resolves bitwise XOR expressions by giving the binary resolver a static eight-entry table shared
 * by all instances. The candidates combine Port, Reg or Reg8 with Data or a register. Port forms
 * write either back to the port or to a register, matching the OR table's layout.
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
    class VariableXorImplementService : Service.IVariableXorImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
                new AssignPortXorDataToPort(),
                new AssignPortXorDataToReg(),
                new AssignPortXorRegToPort(),
                new AssignPortXorRegToReg(),
                new AssignReg8XorDataToReg8(),
                new AssignReg8XorReg8ToReg8(),
                new AssignRegXorDataToReg(),
                new AssignRegXorRegToReg(),
                };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new BinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
        }
    }
}
