/*
 * Creates conditional steps for reserved-word calls written with no argument list, and also
 * accepts such a call wrapped in a logical NOT. createBareStep checks that the call has a command
 * but no parameter. It then maps the leading reserved word to a fresh step through
 * CreateStepByKeyword and runs BuildSubStep on it. For a negated call, TryCreate then swaps the
 * true and false paths and steps, adding an empty StepSetMacro if the true side would be empty.
 */
using System.Linq;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.NY9T.Builders.ConditionalStepCreators
{
    /// <summary>
    /// 予約語あるいは予約語つくステップで条件つくステップ
    /// </summary>
    internal class ReservedCreator : ConditionalStepCreatorBase
    {

        public ReservedCreator(PathStepBuilder stepBuilder)
            : base(stepBuilder) { }

        /// <summary>
        /// Returns true only when a step was built. Any other expression shape, including a unary
        /// operator other than B_NOT, leaves step null and returns false.
        /// </summary>
        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            step = null;
            
            IExpression expr = node.Expression ;

            //メソッドコールだった場合
            
            if (expr is MethodInvokeExpression) { 
                step = createBareStep(expr as MethodInvokeExpression, node);
                return step != null ;
            } else {
                //一項演算で否定演算子がついてた場合
                if(expr is UnaryOperatorExpression) {
                    UnaryOperatorExpression opExpr = expr as UnaryOperatorExpression;

                    //否定演算以外ならNG
                    if(opExpr.Id != OperatorId.B_NOT ) return false ;

                    //中身がメソッドコールじゃないならNG
                    if(! (opExpr.Expression is MethodInvokeExpression )) return false ;

                    StepConditionalBase innerStep = createBareStep(opExpr.Expression as MethodInvokeExpression, node);
                    if (innerStep == null) return false;

                    //truepath<->falsepathを反転
                    NameModel tp = innerStep.TruePath;
                    NameModel fp = innerStep.FalsePath;

                    // The inversion runs after BuildSubStep has filled the bare step. For example,
                    // a step with only FalseSteps F ends up with TrueSteps F and no false side.
                    innerStep.TruePath = fp;
                    innerStep.FalsePath = tp;


                    //true<->falseを反転
                    var ts = innerStep.TrueSteps;
                    var fs = innerStep.FalseSteps;

                    innerStep.TrueSteps = fs;
                    innerStep.FalseSteps = ts;

                    //NOPを置かないといけない可能性が...
                    if (innerStep.TruePath == null && innerStep.TrueSteps == null) {
                        // Example: a step with TruePath A and nothing else becomes FalsePath A
                        // with an empty true side, which then gets this placeholder step.
                        innerStep.AddTruePathStep(new StepSetMacro() { }) ;
                    }

                    step = innerStep;

                    //作った奴を返却
                    return true;
                }
            }

            return false;
        }


        private StepConditionalBase createBareStep(MethodInvokeExpression expr, IConditionalStep node)
        {
            //引数あったらNG 変数かな?
            if (expr.Command == null) return null;
            // A call with any parameter is rejected here. Calls with arguments are built by
            // MethodCreator, which requires a parameter.
            if (expr.Command.Parameter != null) return null;

            // Only the first child is examined, and a first child that is not a reserved word
            // returns null.
            ReservedWordToken key = expr.Command.Children.FirstOrDefault() as ReservedWordToken;
            if (key == null) return null;

            StepConditionalBase bare = CreateStepByKeyword(key);
            if (bare == null) return null;

            BuildSubStep(node, bare) ;

            return bare;
        }

        /// <summary>
        /// Steps are created with no operands. KW_DELAY and KW_DELAY_F707 both give
        /// StepConditionalDelay, and the calibrate and checksum keywords appear only here, not in
        /// MethodCreator's table. Unlisted keywords return null, so createBareStep returns null and
        /// TryCreate returns false.
        /// </summary>
        private static StepConditionalBase CreateStepByKeyword(ReservedWordToken keyword)
        {
            switch (keyword.Id)
            {
            case ReservedWordId.KW_AUTOJUDGECALIBRATE:
                return new StepConditionalAutoJudgeCalibrate();
            case ReservedWordId.KW_DELAY:
                return new StepConditionalDelay();
            case ReservedWordId.KW_ENFORCECALIBRATE:
                return new StepConditionalEnforceCalibrate();
            case ReservedWordId.KW_HOLD_PWM:
                return new StepConditionalHoldPwm();
            case ReservedWordId.KW_PAUSE:
                return new StepConditionalPause();
            case ReservedWordId.KW_PAUSE_PWM:
                return new StepConditionalPausePwm();
            case ReservedWordId.KW_PAUSEA:
                return new StepConditionalPauseA();
            case ReservedWordId.KW_PAUSED:
                return new StepConditionalPauseD();
            case ReservedWordId.KW_ACTIONCH:
                return new StepConditionalActionCh();
            case ReservedWordId.KW_CALIBRATE:
                return new StepConditionalCalibrate();
            case ReservedWordId.KW_CHECKSUM:
                return new StepConditionalChecksum();
            case ReservedWordId.KW_DELAY_F707:
                return new StepConditionalDelay();
            case ReservedWordId.KW_PWMIO:
                return new StepConditionalPwmIo();
            default:
                return null ;
            }
        }


    }
}
