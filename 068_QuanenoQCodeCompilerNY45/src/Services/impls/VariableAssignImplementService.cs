/*
 * Resolves an assignment expression to candidate operand commands drawn from one static table
 * shared by all instances. The table is grouped mostly by destination: Reg and Reg8, Reg bits,
 * Reg8 bits, ports, pins, Vol, PxM and its bits, followed by the Random, RandomL and RandomH
 * sources. FindImplements hands the expression and the table to an assignment resolver, along with
 * the constant 20, an argument that none of the other operation services here pass.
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
    class VariableAssignImplementService : Service.IVariableAssignImplementService
    {
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
                new AssignDataToReg(),
                new AssignPortToReg(),
                new AssignRegToReg(),
                new AssignDataToReg8(),
                new AssignReg8ToReg8(),

                new AssignDataToRegBit(),
                new AssignRegBitToRegBit(),
                new AssignPinToRegBit(),
                new AssignReg8BitToRegBit(),

                new AssignDataToReg8Bit(),
                new AssignRegBitToReg8Bit(),
                new AssignPinToReg8Bit(),
                new AssignReg8BitToReg8Bit(),

                new AssignDataToPort(),
                new AssignRegToPort(),
                new AssignPortToPort(),

                new AssignDataToPin(),
                new AssignRegBitToPin(),
                new AssignPinToPin(),
                new AssignReg8BitToPin(),

                new AssignDataToVol(),
                new AssignRegToVol(),
                new AssignVolToReg(),
                new AssignVolToPort(),

                new AssignRegToPxM(),
                new AssignPxMToReg(),

                new AssignDataToPxM(),
                new AssignDataToPxMBit(),
                new AssignRandomToReg8(),
                new AssignRandomLToReg(),
                new AssignRandomHToReg(),
                };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            // A new resolver is built on every call; only the candidate table persists between
            // calls.
            return new VarAssignImplementResolver().FindImplements(provider, expr, impls, 20);
        }
    }
}
