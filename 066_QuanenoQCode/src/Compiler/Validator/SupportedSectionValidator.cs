/*
 * Reports INVALID_SECTION at the location of each section the program contains whose id does not
 * support the program's Body.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.Validator
{
    class SupportedSectionValidator : IModelValidator
    {
        public void Validate(IErrorCollect ec, IQCodeProgram prog)
        {
            var rom = prog.Body;
            // Distinct keeps an enum value that has more than one name from being checked, and
            // reported, more than once.
            foreach (SectionId id in Enum.GetValues(typeof(SectionId)).Cast<SectionId>().Distinct())
            {
                if (prog.SectionExists(id))
                {
                    if (!id.Supports(rom))
                    {
                        ec.Add(prog.GetSectionLocation(id),
                            QCodeErrorId.INVALID_SECTION, id.QcText());
                    }
                }
            }
        }
    }
}
