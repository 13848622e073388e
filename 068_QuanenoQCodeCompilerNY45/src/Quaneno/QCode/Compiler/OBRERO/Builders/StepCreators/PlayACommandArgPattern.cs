/*
 * Creates a StepPlayA from arguments already collected by the base pattern. The mode flag fixed at
 * construction is passed on to the step.
 */
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    class PlayACommandArgPattern : PlayACommandArgPatternBase
    {
        private readonly bool _sMode;

        public PlayACommandArgPattern(bool sMode)
        {
            _sMode = sMode;
        }

        protected override IQCodeStep Create(ParamVisitor args)
        {
            // The channel value and its location are both copied from the collected channel.
            // PlayStar and PlayEnd are fixed at -1 here and are not read from any argument.
            return new StepPlayA(_sMode) 
            {
                ActionName = args.ActionName,
                PinOp = args.PinOp,
                Loop = args.Loop,
                Channel = new Operand(args.Channel.Value) { Location = args.Channel.Location },
                PlayStar = -1,
                PlayEnd = -1,
            };
        }
    }
}
