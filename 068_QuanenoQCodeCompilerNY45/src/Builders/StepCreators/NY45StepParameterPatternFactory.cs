using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    /// <summary>
    /// The NY4/NY5 command table: the stop commands without arguments, Delay, PlayV and PlayVS give
    /// their steps. Keywords not registered here are left to the next step handler.
    /// </summary>
    internal class NY45StepParameterPatternFactory : StepParameterPatternFactory
    {
        public NY45StepParameterPatternFactory()
        {
            Register(ReservedWordId.STOP, new NoArgPattern<StepSystemFunctionStopAllPath>());
            Register(ReservedWordId.STOPFG, new NoArgPattern<StepSystemFunctionStopFg>());
            Register(ReservedWordId.STOPBG, new NoArgPattern<StepSystemFunctionStopBg>());
            Register(ReservedWordId.STOPBG1, new NoArgPattern<StepSystemFunctionStopBg1>());
            Register(ReservedWordId.STOPBG2, new NoArgPattern<StepSystemFunctionStopBg2>());
            Register(ReservedWordId.DELAY, new CreatorPattern(new DelayCreator(), "(time)"));
            Register(ReservedWordId.PLAYV, new PlayVCommandArgPattern(false));
            Register(ReservedWordId.PLAYVS, new PlayVCommandArgPattern(true));
        }

        /// <summary>
        /// A command written without arguments; with arguments it makes no step.
        /// </summary>
        private class NoArgPattern<T> : IArgPattern, ICommandStepCreator where T : IQCodeStep, new()
        {
            public IEnumerable<string> AcceptFormats()
            {
                return new[] { "" };
            }

            public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
            {
                return this;
            }

            public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
            {
                if (node.Expressions != null && node.Expressions.Any())
                    return null;
                return new T();
            }
        }
    }
}
