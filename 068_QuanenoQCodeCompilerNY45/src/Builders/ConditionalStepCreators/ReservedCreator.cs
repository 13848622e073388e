/*
 * Builds conditional steps for conditions made of a reserved word alone, either called bare or
 * negated with Not. A bare call is accepted only when its command has no parameter and its first
 * child is a reserved word that CreateStepByKeyword maps to a step type. BuildSubStep then
 * attaches the branches. For a negated call the same step is built, and its true and false paths
 * and step lists are exchanged afterwards.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.NY45.Builders.ConditionalStepCreators
{
    /// <summary>
    /// 予約語のみのステップの作成を補助するクラス
    /// </summary>
    /// <see cref="QCode.Compiler.NY45.Model.Steps.StepConditionalBase"/>
    internal sealed class ReservedCreator : ConditionalStepCreatorBase
    {
        public ReservedCreator(PathStepBuilder stepBuilder)
            : base(stepBuilder)
        {
        }

        /// <summary>
        /// Returns true exactly when a step is produced; any other expression type yields false
        /// with step set to null.
        /// </summary>
        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            IExpression expr = node.Expression;

            if (expr is MethodInvokeExpression)
            {
                step = createBareStep(expr as MethodInvokeExpression, node);
                return step != null;
            }

            if (expr is UnaryOperatorExpression)
            {
                step = null;

                UnaryOperatorExpression unaryOp = expr as UnaryOperatorExpression;
                // Only a logical Not applied directly to a method call is handled. Other unary
                // operators, or a Not over any other expression, return false.
                if (unaryOp.Id != OperatorId.Not)
                    return false;
                if ((unaryOp.Expression is MethodInvokeExpression) == false)
                    return false;

                StepConditionalBase creatingStep
                    = createBareStep(unaryOp.Expression as MethodInvokeExpression, node);
                if (creatingStep == null)
                    return false;

                // The swap runs after BuildSubStep has filled the step, so it exchanges whatever
                // paths and step lists were attached. The step type is unchanged; only its
                // outcomes trade places.
                NameModel tmp = creatingStep.TruePath;
                NameModel _tmp = creatingStep.FalsePath;

                creatingStep.TruePath = _tmp;
                creatingStep.FalsePath = tmp;

                var _tmp1 = creatingStep.TrueSteps;
                var _tmp2 = creatingStep.FalseSteps;

                creatingStep.TrueSteps = _tmp2;
                creatingStep.FalseSteps = _tmp1;

                // If the former false branch was empty, the new true branch would have neither a
                // path nor steps, so a StepSetMacro is added as its single entry.
                if (creatingStep.TruePath == null && creatingStep.TrueSteps == null)
                {
                    creatingStep.AddTruePathStep(new StepSetMacro());
                }

                step = creatingStep;
                return true;
            }

            step = null;
            return false;
        }

        private StepConditionalBase createBareStep(MethodInvokeExpression expr, IConditionalStep node)
        {
            StepConditionalBase ret = null;
            // A missing command, or one that carries a parameter, is rejected, so calls with
            // arguments produce no step here.
            if (expr.Command == null)
                return ret;

            if (expr.Command.Parameter != null)
                return ret;

            // Only the first child of the command is examined; if it is not a reserved word, null
            // is returned.
            ReservedWordToken keyword
                = expr.Command.Children.FirstOrDefault() as ReservedWordToken;

            if (keyword == null)
                return ret;

            StepConditionalBase step = CreateStepByKeyword(keyword);
            if (step == null)
                return ret;

            BuildSubStep(node, step);
            ret = step;
            return ret;
        }

        /// <summary>
        /// Numbered variants such as Pv0 to Pv3 set Channel to a constant operand located at the
        /// keyword, while the plain forms leave Channel unset. Aliases such as Wait and Take share
        /// one step type, and ids not listed here return null.
        /// </summary>
        private static StepConditionalBase CreateStepByKeyword(ReservedWordToken k)
        {
            switch (k.Id)
            {
                case ReservedWordId.Pv:
                    return new StepConditionalVoice();
                case ReservedWordId.Pv0:
                    return new StepConditionalVoice() { Channel = new Operand(0) { Location = k.Location } };
                case ReservedWordId.Pv1:
                    return new StepConditionalVoice() { Channel = new Operand(1) { Location = k.Location } };
                case ReservedWordId.Pv2:
                    return new StepConditionalVoice() { Channel = new Operand(2) { Location = k.Location } };
                case ReservedWordId.Pv3:
                    return new StepConditionalVoice() { Channel = new Operand(3) { Location = k.Location } };
                case ReservedWordId.PvW:
                case ReservedWordId.Ch_v:
                    return new StepConditionalPauseV();
                case ReservedWordId.Pv0W:
                    return new StepConditionalPauseV() { Channel = new Operand(0) { Location = k.Location } };
                case ReservedWordId.Pv1W:
                    return new StepConditionalPauseV() { Channel = new Operand(1) { Location = k.Location } };
                case ReservedWordId.Pv2W:
                    return new StepConditionalPauseV() { Channel = new Operand(2) { Location = k.Location } };
                case ReservedWordId.Pv3W:
                    return new StepConditionalPauseV() { Channel = new Operand(3) { Location = k.Location } };
                case ReservedWordId.Wait:
                case ReservedWordId.Take:
                    return new StepConditionalDelay();
                case ReservedWordId.Pt:
                    return new StepConditionalTone();
                case ReservedWordId.PtW:
                    return new StepConditionalPauseT();
                case ReservedWordId.Pm:
                case ReservedWordId.Pm2:
                    return new StepConditionalMelody();
                case ReservedWordId.PmW:
                case ReservedWordId.Ch_m:
                    return new StepConditionalPauseM();
                case ReservedWordId.Sum:
                    return new StepConditionalChecksum();
                case ReservedWordId.Ky:
                    return new StepConditionalActionCh();
                case ReservedWordId.PwmCtrl:
                    return new StepConditionalPwmIO();
                case ReservedWordId.PmSP:
                    return new StepConditionalPausePwm();
            }
            return null;
        }
    }
}
