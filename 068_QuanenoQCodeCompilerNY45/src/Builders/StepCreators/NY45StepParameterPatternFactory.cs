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
            Register(ReservedWordId.STOP, new NoArgCommandStepCreator(typeof(StepSystemFunctionStopAllPath)));
            Register(ReservedWordId.STOPFG, new NoArgCommandStepCreator(typeof(StepSystemFunctionStopFg)));
            Register(ReservedWordId.STOPBG, new NoArgCommandStepCreator(typeof(StepSystemFunctionStopBg)));
            Register(ReservedWordId.STOPBG1, new NoArgCommandStepCreator(typeof(StepSystemFunctionStopBg1)));
            Register(ReservedWordId.STOPBG2, new NoArgCommandStepCreator(typeof(StepSystemFunctionStopBg2)));
            Register(ReservedWordId.DELAY, new CreatorPattern(new DelayCreator(), "(time)"));
            Register(ReservedWordId.PLAYV, new PlayVCommandArgPattern(false));
            Register(ReservedWordId.PLAYVS, new PlayVCommandArgPattern(true));
        }
    }
}
