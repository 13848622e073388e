/*
 * Builds conditional steps for conditions that consist only of a reserved keyword, either bare or
 * negated with NOT. TryCreate checks the shape of the expression, and createBareStep checks that
 * the invocation has no parameter and begins with a reserved word. It then maps that word to a
 * step type through CreateStepByKeyword and lets the base class build the branches from the node.
 * For a negated keyword, the true and false branches are exchanged after they are built. The
 * channel lookup tables are static and read-only, and all creator instances share them.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using ReservedWordId = Quaneno.QCode.Syntax.ReservedWordId;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.ConditionalStepCreators
{
    /// <summary>
    /// Conditional step creator for keyword-only conditions, such as if Voice or if NOT Voice.
    /// </summary>
    internal class ReservedCreator : ConditionalStepCreatorBase
    {
        public ReservedCreator(PathStepBuilder stepBuilder)
            : base(stepBuilder)
        {
        }

        #region ConditionalStepCreatorBase メンバ

        /// <summary>
        /// Returns true only when step is set to a non-null conditional step. On any false return,
        /// step is null.
        /// </summary>
        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            var expr = node.Expression;

            // キーワードだけの式?
            if (expr is MethodInvokeExpression)
            {
                // A bare keyword is a success exactly when createBareStep recognises it.
                step = createBareStep(expr as MethodInvokeExpression, node);
                return step != null;
            }

            // キーワードだけの否定条件式?
            if (expr is UnaryOperatorExpression)
            {
                step = null;

                var unaryExpr = expr as UnaryOperatorExpression;

                // Unary operators other than NOT are not handled here.
                if (unaryExpr.Id != OperatorId.NOT)
                    return false;

                if (!(unaryExpr.Expression is MethodInvokeExpression))
                    return false;

                // The branches are built from the node as written. Only afterwards are they
                // exchanged, so for if NOT Voice the node's true branch runs when the Voice
                // condition is false.
                var bareStep = createBareStep(unaryExpr.Expression as MethodInvokeExpression, node);

                // 複合式ではNG
                if (bareStep == null)
                    return false;

                // trueパス/falseパスを交換

                var truePath = bareStep.TruePath;
                var falsePath = bareStep.FalsePath;
                // Both the path and the step collection are exchanged, because a branch can be
                // given in either form. Exchanging only one would mix up the branches.
                bareStep.TruePath = falsePath;
                bareStep.FalsePath = truePath;

                var trueSteps = bareStep.TrueSteps;
                var falseSteps = bareStep.FalseSteps;
                bareStep.TrueSteps = falseSteps;
                bareStep.FalseSteps = trueSteps;

                // truepathが指定されていないとき、空のステップ集合を登録する
                if (bareStep.TruePath == null && bareStep.TrueSteps == null)
                    bareStep.AddTruePathStep(new StepCollection());

                // The empty collection added above makes sure the new true branch exists even when
                // the original false branch was not given.
                step = bareStep;

                return true;
            }

            // Expressions other than a method invocation or a unary expression are left to other
            // creators.
            step = null;
            return false;
        }

        #endregion

        private StepConditionalBase createBareStep(MethodInvokeExpression expr, IConditionalStep node)
        {
            // A keyword condition needs a command with no parameter whose first child is a
            // reserved word. Anything else returns null.
            if (expr.Command == null)
                return null;

            if (expr.Command.Parameter != null)
                return null;

            var firstElem = expr.Command.Children.FirstOrDefault() as ReservedWordToken;
            if (firstElem == null)
                return null;

            // The keyword is mapped first. Sub-steps are built only for a recognised keyword, so
            // an unknown word builds nothing from the node.
            var step = CreateStepByKeyword(firstElem);
            if (step == null)
                return null;

            BuildSubStep(node, step);

            return step;
        }

        /// <summary>
        /// キーワードで終わっている条件式に対応するコンパイルステップを生成する
        /// </summary>
        /// <param name="keyword">キーワード</param>
        /// <returns>コンパイルステップ</returns>
        internal static StepConditionalBase CreateStepByKeyword(ReservedWordToken keyword)
        {
            // The words the lexer gives ("Voice", "@Voice0", "PauseV2", "Delay", "Melody",
            // "Action", ...) are mapped first; the short CMV/CPV/CCH... ids below have no keyword
            // text of their own and are kept for the models that set them directly.
            var lexed = CreateStepByLexedKeyword(keyword);
            if (lexed != null)
                return lexed;

            // The short ids below are checked only after the lexed words have been tried and
            // returned null.
            switch (keyword.Id)
            {
                // CMV with no number leaves Channel unset, while CMV0 to CMV7 fix the channel from
                // the number in the name.
                case ReservedWordId.CMV:
                    return new StepConditionalVoice();
                case ReservedWordId.CMV0:
                    return new StepConditionalVoice { Channel = new NumberModel(0, keyword.Location) };
                case ReservedWordId.CMV1:
                    return new StepConditionalVoice { Channel = new NumberModel(1, keyword.Location) };
                case ReservedWordId.CMV2:
                    return new StepConditionalVoice { Channel = new NumberModel(2, keyword.Location) };
                case ReservedWordId.CMV3:
                    return new StepConditionalVoice { Channel = new NumberModel(3, keyword.Location) };
                case ReservedWordId.CMV4:
                    return new StepConditionalVoice { Channel = new NumberModel(4, keyword.Location) };
                case ReservedWordId.CMV5:
                    return new StepConditionalVoice { Channel = new NumberModel(5, keyword.Location) };
                case ReservedWordId.CMV6:
                    return new StepConditionalVoice { Channel = new NumberModel(6, keyword.Location) };
                case ReservedWordId.CMV7:
                    return new StepConditionalVoice { Channel = new NumberModel(7, keyword.Location) };

                // CPV and CWV are two names for the same pause-voice condition.
                case ReservedWordId.CPV:
                case ReservedWordId.CWV:
                    return new StepConditionalPauseV();
                case ReservedWordId.CPV0:
                    return new StepConditionalPauseV { Channel = new NumberModel(0, keyword.Location) };
                case ReservedWordId.CPV1:
                    return new StepConditionalPauseV { Channel = new NumberModel(1, keyword.Location) };
                case ReservedWordId.CPV2:
                    return new StepConditionalPauseV { Channel = new NumberModel(2, keyword.Location) };
                case ReservedWordId.CPV3:
                    return new StepConditionalPauseV { Channel = new NumberModel(3, keyword.Location) };
                case ReservedWordId.CPV4:
                    return new StepConditionalPauseV { Channel = new NumberModel(4, keyword.Location) };
                case ReservedWordId.CPV5:
                    return new StepConditionalPauseV { Channel = new NumberModel(5, keyword.Location) };
                case ReservedWordId.CPV6:
                    return new StepConditionalPauseV { Channel = new NumberModel(6, keyword.Location) };
                case ReservedWordId.CPV7:
                    return new StepConditionalPauseV { Channel = new NumberModel(7, keyword.Location) };

                // Pairs of aliases map to one step type, as with DELAY and DLY here.
                case ReservedWordId.DELAY:
                case ReservedWordId.DLY:
                    return new StepConditionalDelay();
                case ReservedWordId.MELODY:
                case ReservedWordId.CMD:
                    return new StepConditionalMelody();

                case ReservedWordId.CPM:
                case ReservedWordId.CWM:
                    return new StepConditionalPauseM();

                case ReservedWordId.CB:
                    return new StepConditionalChecksum();

                case ReservedWordId.CCH:
                    return new StepConditionalActionCh();
                case ReservedWordId.CCHUSED:
                    return new StepConditionalChUsed();
                case ReservedWordId.CPA:
                    return new StepConditionalPauseA();
                case ReservedWordId.CIO:
                    return new StepConditionalPwmIO();
                case ReservedWordId.CPWM:
                    return new StepConditionalPausePwm();
                // An unknown id gives null, which makes createBareStep and TryCreate fail.
                default:
                    return null;
            }
        }
            /// <summary>
            /// The position in the array is the channel number, so the entries must stay in order
            /// from 0 to 7.
            /// </summary>
            private static readonly ReservedWordId[] VoiceChannels =
        {
            ReservedWordId.SYSVAR_VOICE0, ReservedWordId.SYSVAR_VOICE1, ReservedWordId.SYSVAR_VOICE2, ReservedWordId.SYSVAR_VOICE3,
            ReservedWordId.SYSVAR_VOICE4, ReservedWordId.SYSVAR_VOICE5, ReservedWordId.SYSVAR_VOICE6, ReservedWordId.SYSVAR_VOICE7
        };

        /// <summary>
        /// The channel number is the index here too: PAUSEV2 sits at index 2.
        /// </summary>
        private static readonly ReservedWordId[] PauseVChannels =
        {
            ReservedWordId.PAUSEV0, ReservedWordId.PAUSEV1, ReservedWordId.PAUSEV2, ReservedWordId.PAUSEV3,
            ReservedWordId.PAUSEV4, ReservedWordId.PAUSEV5, ReservedWordId.PAUSEV6, ReservedWordId.PAUSEV7
        };

        /// <summary>
        /// This list parallels PauseVChannels, so SYSVAR_PAUSEVn also gives channel n.
        /// </summary>
        private static readonly ReservedWordId[] SysvarPauseVChannels =
        {
            ReservedWordId.SYSVAR_PAUSEV0, ReservedWordId.SYSVAR_PAUSEV1, ReservedWordId.SYSVAR_PAUSEV2, ReservedWordId.SYSVAR_PAUSEV3,
            ReservedWordId.SYSVAR_PAUSEV4, ReservedWordId.SYSVAR_PAUSEV5, ReservedWordId.SYSVAR_PAUSEV6, ReservedWordId.SYSVAR_PAUSEV7
        };

        /// <summary>
        /// The bare keywords as the lexer reads them. Numbered words fix the channel from their
        /// suffix; the plain forms leave it unset (all channels). Null for any other word.
        /// </summary>
        private static StepConditionalBase CreateStepByLexedKeyword(ReservedWordToken keyword)
        {
            // Array.IndexOf returns -1 when the id is absent, and that value is read as "not in
            // this table".
            var id = keyword.Id;
            var channel = System.Array.IndexOf(VoiceChannels, id);
            if (channel >= 0)
                return new StepConditionalVoice { Channel = new NumberModel(channel, keyword.Location) };
            // The plain list is tried first, then the SYSVAR list. For example, SYSVAR_PAUSEV3
            // misses the first list, finds index 3 in the second, and gives a pause-voice step on
            // channel 3.
            channel = System.Array.IndexOf(PauseVChannels, id);
            if (channel < 0)
                channel = System.Array.IndexOf(SysvarPauseVChannels, id);
            if (channel >= 0)
                return new StepConditionalPauseV { Channel = new NumberModel(channel, keyword.Location) };

            // The unnumbered words reach this point and produce steps with no channel.
            switch (id)
            {
                case ReservedWordId.SYSVAR_VOICE:
                    return new StepConditionalVoice();
                case ReservedWordId.PAUSEV:
                case ReservedWordId.SYSVAR_PAUSEV:
                    return new StepConditionalPauseV();
                case ReservedWordId.SYSVAR_DELAY:
                    return new StepConditionalDelay();
                case ReservedWordId.SYSVAR_MELODY:
                    return new StepConditionalMelody();
                case ReservedWordId.PAUSEM:
                case ReservedWordId.SYSVAR_PAUSEM:
                    return new StepConditionalPauseM();
                case ReservedWordId.SYSVAR_CHECKSUM:
                    return new StepConditionalChecksum();
                case ReservedWordId.SYSVAR_ACTION:
                    return new StepConditionalActionCh();
                case ReservedWordId.SYSVAR_CHUSED:
                    return new StepConditionalChUsed();
                case ReservedWordId.PAUSEA:
                    return new StepConditionalPauseA();
                case ReservedWordId.SYSVAR_PWMIO:
                    return new StepConditionalPwmIO();
                case ReservedWordId.PAUSE_PWM:
                    return new StepConditionalPausePwm();
                // Null makes CreateStepByKeyword fall back to its own switch over the short ids.
                default:
                    return null;
            }
        }
    }
}
