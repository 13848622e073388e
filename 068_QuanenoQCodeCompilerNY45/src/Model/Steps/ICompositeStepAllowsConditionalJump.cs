/*
 * Composite step that exposes its child steps and a jump label name.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    interface ICompositeStepAllowsConditionalJump
    {
        String JumpLabelName { get; }

        List<IQCodeStep> Steps { get; }
    }
}
