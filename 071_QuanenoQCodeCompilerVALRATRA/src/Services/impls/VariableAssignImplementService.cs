/*
 * Finds the commands that can carry out a plain assignment. A static list covers registers, 8-bit
 * registers, their bits, ports, pins and several volume and special sources. Each call passes that
 * list, the expression and the provider to a new VarAssignImplementResolver.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl;
    using Quaneno.QCode.Compiler.Service;
    using System;
    using System.Collections.Generic;

    class VariableAssignImplementService : IVariableAssignImplementService
    {
        /// <summary>
        /// Every entry is only a candidate, and the list order is the order the resolver receives
        /// them in. A destination or source pairing with no entry here cannot be matched, so a new
        /// pairing needs its command added.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new IOperandCommand[] {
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

            new AssignRandomLToReg(),
            new AssignRandomHToReg(),
            new AssignRandomToReg8(),

            new AssignDataToVChVol(),
            new AssignReg8ToVChVol(),
            new AssignVChVolToReg8(),
            
            new AssignDataToMChVol(),
            new AssignRegToMChVol(),
            new AssignMChVolToReg(),
            
            new AssignDataToSpiVol(),
            new AssignRegToSpiVol(),
            new AssignSpiVolToReg()

        };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            // Unlike the binary operation services, assignment uses VarAssignImplementResolver and
            // passes an extra argument of 20, which is fixed for every call.
            return new VarAssignImplementResolver().FindImplements(provider, expr, impls, 20);
        }
    }
}
