/*
 * Fallback profile for chip groups with no dedicated mapping; its GenerateOption always throws, so
 * no block is produced.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Chip.Profiles
{
    class EmptyProfile : ChipProfile
    {
        internal override ConfigBlockConvertResult GenerateOption(QCodeProgramOld prog)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
