/*
 * A composite step that exposes its child steps together with a jump label name.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Model.Paths;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
    interface ICompositeStepAllowsConditionalJump {
        string JumpLabelName { get; }
        IList<IQCodeStep> Steps { get; }
    }
}
