/*
 * Supplies the candidate commands for a plain assignment. It resolves them through the assignment
 * resolver rather than the binary-operation resolver used by the add, and, or, xor, sub and shift
 * services.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    class VariableAssignImplementService : IVariableAssignImplementService
    {
        /// <summary>
        /// Static list of 27 command classes shared by all instances. It covers data, register,
        /// register-8, bit, port, pin and PxM operands, plus the Random forms, and is passed to the
        /// resolver in this order.
        /// </summary>
        private static IEnumerable<IOperandCommand> impls = new IOperandCommand[] {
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
                    new AssignRegToPxM(),
                    new AssignPxMToReg(),
                    new AssignDataToPxM(),
                    new AssignDataToPxMBit(),
                    new AssignRandomLToReg(),
                    new AssignRandomHToReg(),
                    new AssignRandomToReg8(),
        };

        /// <summary>
        /// Unlike the binary services, this call passes an extra argument of 20; its effect is
        /// decided inside NY9TVarAssignImplementResolver.
        /// </summary>
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new NY9TVarAssignImplementResolver().FindImplements(provider, expr, impls, 20);
        }
    }
}
