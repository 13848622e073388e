/*
 * Rejects a subroutine that uses both level 4 and level 5 with one error at its location; using
 * either level alone, or neither, passes.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators.PathRules
{
    class SubroutineValidateRule : AbstractPathValidateRule
    {
        protected override void validateSubroutine(QCodeSubroutine sub, IErrorCollect ec, IServiceProvider provider)
        {
            if (sub.UseLevel4 && sub.UseLevel5)
            {
                ec.Add(sub.Location, QCodeErrorId.SubroutineUseBothLevel4And5);
            }
        }
    }
}
