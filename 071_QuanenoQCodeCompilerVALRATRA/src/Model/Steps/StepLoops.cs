using System;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// "while (condition) { ... }": the condition is any conditional step the if-creators build
    /// ("Voice", "PauseV(1)", "r0 < 3", "RX == 2", "pa == [1,0,x,1]"). A fresh condition step is
    /// made for each expansion and jumps to the label the loop gives it.
    /// </summary>
    internal class StepWhile : StepWhileBase
    {
        public Func<StepConditionalBase> Condition { get; set; }

        protected override StepConditionalBase createConditionStep(string label)
        {
            return LoopCondition.Create(this, Condition, label);
        }
    }

    /// <summary>
    /// "do { ... } while (condition)", with the condition as StepWhile.
    /// </summary>
    internal class StepDoWhile : StepDoWhileBase
    {
        public Func<StepConditionalBase> Condition { get; set; }

        protected override StepConditionalBase createConditionStep(string label)
        {
            return LoopCondition.Create(this, Condition, label);
        }
    }

    static class LoopCondition
    {
        /// <summary>
        /// The condition step jumping to the label, placed at the loop for error reports.
        /// </summary>
        public static StepConditionalBase Create(Step loop, Func<StepConditionalBase> condition, string label)
        {
            var step = condition();
            step.Location = step.Location ?? loop.Location;
            step.TruePath = new NameModel(label, loop.Location);
            step.FalsePath = null;
            return step;
        }
    }
}
