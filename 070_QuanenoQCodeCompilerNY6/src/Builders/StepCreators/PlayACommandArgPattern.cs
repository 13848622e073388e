/*
 * Fills the base pattern's Create hook by mapping the parsed arguments to a StepPlayA. The mode is
 * fixed when the pattern is constructed. The channel is rebuilt as a new Operand from its value
 * while keeping its location.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Builders.StepCreators {
    class PlayACommandArgPattern : PlayACommandArgPatternBase {
        private readonly bool _sMode;

        public PlayACommandArgPattern(bool sMode) {
            this._sMode = sMode;
        }

        protected override IQCodeStep Create(ParamVisitor args) {
            return new StepPlayA(_sMode, args.VIOMODE){
                ActionName = args.ActionName.Text,
                PinOp = args.PinOp,
                Loop = args.Loop,
                Channel = new Operand(args.Channel.Value) { Location = args.Channel.Location },
                PlayStart = -1,
                PlayEnd = -1,
                };
        }
    }
}
