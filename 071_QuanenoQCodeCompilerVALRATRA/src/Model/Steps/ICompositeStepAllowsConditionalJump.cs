/*
 * Describes a step that exposes a jump label name and an IList of child steps.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal interface ICompositeStepAllowsConditionalJump
    {
        string JumpLabelName { get; }
        IList<IQCodeStep> Steps { get; }
    }
}
