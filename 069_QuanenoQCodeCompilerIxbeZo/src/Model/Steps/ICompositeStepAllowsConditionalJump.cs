/*
 * A composite step that exposes a jump label name and its mutable list of inner steps.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal interface ICompositeStepAllowsConditionalJump
    {
        String              JumpLabelName { get; }
        List<IQCodeStep>    Steps         { get; }
    }
}
