/*
 * Lists every candidate code pattern for plain assignment and passes them with the expression to a
 * VarAssignImplementResolver, not the binary-operation resolver the arithmetic services use. The
 * list covers registers, 8-bit registers, single bits, pins, ports, volume and channel volumes,
 * PxM, random values and SPI volume. It is static, so all instances share one set of command
 * objects.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
    class VariableAssignImplementService : IVariableAssignImplementService
    {
        /// <summary>
        /// Patterns are grouped by destination kind, and the list is handed to the resolver in this
        /// order.
        /// </summary>
        static IEnumerable<IOperandCommand> impls = new Quaneno.QCode.Compiler.Model.IOperandCommand[]{
			 new AssignDataToReg()
            ,new AssignPortToReg()
            ,new AssignRegToReg()
			,new AssignDataToReg8()
			,new AssignReg8ToReg8()
            ,new AssignDataToRegBit()
            ,new AssignRegBitToRegBit()
            ,new AssignPinToRegBit()
			,new AssignReg8BitToRegBit()
            ,new AssignDataToReg8Bit()
            ,new AssignRegBitToReg8Bit()
            ,new AssignPinToReg8Bit()
            ,new AssignReg8BitToReg8Bit()
            ,new AssignDataToPort()
            ,new AssignRegToPort()
            ,new AssignPortToPort()
            ,new AssignDataToPin()
            ,new AssignRegBitToPin()
            ,new AssignPinToPin()
            ,new AssignReg8BitToPin()
            ,new AssignDataToVol()
            ,new AssignRegToVol()
            ,new AssignVolToReg()
            ,new AssignVolToPort()
            ,new AssignRegToPxM()
            ,new AssignPxMToReg()
            ,new AssignDataToPxM()
            ,new AssignDataToPxMBit()
            ,new AssignRandomLToReg()
            ,new AssignRandomHToReg()
            ,new AssignRandomToReg8()
            ,new AssignDataToMChVol()
            ,new AssignRegToMChVol()
            ,new AssignMChVolToReg()
            ,new AssignDataToVChVol()
            ,new AssignReg8ToVChVol()
            ,new AssignVChVolToReg8()
            ,new AssignDataToSpiVol()
            ,new AssignSpiVolToReg()
            ,new AssignRegToSpiVol()
        };

        #region IVariableAssignImplementService Members

        /// <summary>
        /// The resolver is new on each call. The final argument 20 is passed through as given.
        /// </summary>
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new VarAssignImplementResolver().FindImplements(provider, expr, impls, 20);
        }

        #endregion
    }
}
