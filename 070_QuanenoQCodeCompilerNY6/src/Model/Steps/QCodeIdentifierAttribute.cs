using System;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    /// <summary>
    /// Kinds a step class is filed under: every step, the conditional or system-function steps,
    /// and the step class itself.
    /// </summary>
    internal enum QCodeId
    {
        Step,
        ConditionalStep,
        SystemFunctionStep,
        StepConditionalVoice,
        StepConditionalPauseV,
        StepSystemFunctionPauseVn,
    }

    /// <summary>
    /// Names one script form that a step class stands for, with the kinds it is filed under. A
    /// class that stands for several forms carries one attribute per form.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    internal class QCodeIdentifierAttribute : Attribute
    {
        public QCodeIdentifierAttribute(string name, params QCodeId[] ids)
        {
            Name = name;
            Ids = ids;
        }

        public string Name { get; private set; }

        public QCodeId[] Ids { get; private set; }
    }
}
