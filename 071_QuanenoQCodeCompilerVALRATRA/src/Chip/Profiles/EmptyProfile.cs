/*
 * Profile that ChipProfile.GetProfile returns for any chip group other than NY7A, NY7B or NY7C.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Chip.Profiles
{
    using System;
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.Core;

    class EmptyProfile : ChipProfile
    {
        internal override ConfigBlockConvertResult GenerateOption(QCodeProgram prog)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
