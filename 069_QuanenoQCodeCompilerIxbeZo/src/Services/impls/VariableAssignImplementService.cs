/*
 * Supplies the candidate implementations for variable assignment expressions. One static array,
 * built when the type is first used, holds the implementations and is shared by all instances and
 * calls. FindImplements passes the array, the provider, the expression and the value 20 to a new
 * VarAssignImplementResolver and returns that resolver's result unchanged. Each call creates its
 * own resolver, so no resolver state carries from one call to the next; any state inside the
 * shared implementation objects does carry over.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    class VariableAssignImplementService : IVariableAssignImplementService
    {
        static IEnumerable<IOperandCommand> impls;
        static VariableAssignImplementService()
        {
            // The resolver receives entries in this array order. MatchAnyNotSupportSysvarFactory
            // stands last, after every specific entry, so moving it or appending after it changes
            // the order the resolver sees.
            impls = new IOperandCommand[]
            {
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
                new AssignMixCtrlToReg(),
                new AssignMixCtrlToPort(),
                new AssignRandomLToReg(),
                new AssignRandomHToReg(),
                new AssignRandomToReg8(),
                new AssignDataToMChVol(),
                new AssignRegToMChVol(),
                new AssignMChVolToReg(),
                new AssignDataToVChVol(),
                new AssignReg8ToVChVol(),
                new AssignVChVolToReg8(),
                new AssignDataToVChFreq(),
                new AssignExpPortToReg(),
                new AssignExpPortToReg8(),
                new AssignExpPortMToReg(),
                new AssignExpPortMToReg8(),
                new AssignExpPortToPort(),
                new AssignDataToExpPort(),
                new AssignRegToExpPort(),
                new AssignReg8ToExpPort(),
                new AssignExpPortToExpPort(),
                new AssignDataToExpPin(),
                new AssignRegBitToExpPin(),
                new AssignReg8BitToExpPin(),
                new AssignPinToExpPin(),
                new AssignExpPinToRegBit(),
                new AssignExpPinToReg8Bit(),
                new AssignExpPinToPin(),
                new AssignExpPinToExpPin(),
                new AssignExpPortMToReg(),
                new AssignDataToExpPortM(),
                new AssignReg8ToExpPortM(),
                new AssignDataToExpPortMBit(),
                new MatchAnyNotSupportSysvarFactory()
            };
        }

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            // Uses VarAssignImplementResolver rather than the BinaryVarOpImplementResolver of the
            // add and Sub services, and passes it an extra argument of 20.
            return new VarAssignImplementResolver().FindImplements(provider, expr, impls,20);
        }
    }
}
