/*
 * A composite step that exposes a jump label name and its child steps.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    interface ICompositeStepAllowsConditionalJump
    {
        string JumpLabelName { get; }
        List<IQCodeStep> Steps { get; }
    }
}
