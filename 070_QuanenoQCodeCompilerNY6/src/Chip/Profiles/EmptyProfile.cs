/*
 * Chip profile with no option generation: calling GenerateOption always throws a plain Exception
 * instead of returning a config block.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Chip.Profiles
{
    class EmptyProfile : ChipProfile
    {
        internal override Quaneno.Core.ConfigBlockConvertResult GenerateOption(QCodeProgram prog)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
