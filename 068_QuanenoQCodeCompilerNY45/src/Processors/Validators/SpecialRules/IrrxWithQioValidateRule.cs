/*
 * Warns once, with no source location, when an IR mode is set to anything but IRRX and the program
 * uses QIO. An unset IR mode or IRRX never warns.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using System;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.SpecialRules
{
    internal class IrrxWithQioValidateRule : INy45Validator
    {
        public void Validate(IErrorCollect ec, Quaneno.QCode.Compiler.NY45.Model.QCodeProgramOld prog)
        {
            if (prog.Option.IsOptionSet(OptionId.IRMode) && !QCode.IR.IRRX.Equals(prog.Option.GetValue(OptionId.IRMode)))
            {
                if (prog.hasQio)
                {
                    ec.Add(Quaneno.QCode.Syntax.Location.NO_LOCATION, QCodeWarning.IrrxWithQioHandling);
                }
            }
        }
    }
}
