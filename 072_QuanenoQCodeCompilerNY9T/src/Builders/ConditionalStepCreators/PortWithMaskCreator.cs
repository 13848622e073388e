/*
 * Creates a conditional step that tests a register against a per-pin mask, and also accepts that
 * test wrapped in a logical NOT. createBareStep turns each mask expression into a StepPortMask
 * through ConvertToMaskValue. It builds the register operand through StepCreatorUtil and
 * NY9TOperandConverter, spreads the masks over the pin fields, then runs BuildSubStep. For a
 * negated test, TryCreate swaps the true and false sides afterwards and adds an empty StepSetMacro
 * if the true side is left empty.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.NY9T.Builders.ConditionalStepCreators
{
    internal class PortWithMaskCreator : ConditionalStepCreatorBase
    {
        public PortWithMaskCreator(PathStepBuilder stepBuilder)
            : base(stepBuilder) {
        }

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            step = null;
            IExpression expr = node.Expression;

            //レジスタビット値だった場合

            if (expr is RegBitValueExpression)
            {
                step = createBareStep(expr as RegBitValueExpression, node);
                return step != null;
            }
            else
            {
                //一項演算で否定演算子がついてた場合
                if (expr is UnaryOperatorExpression)
                {
                    // Only B_NOT directly over a register-bit value is accepted. Any other unary
                    // operator or operand returns false with step null.
                    UnaryOperatorExpression opExpr = expr as UnaryOperatorExpression;

                    //否定演算以外ならNG
                    if (opExpr.Id != OperatorId.B_NOT) return false;

                    //中身がレジスタビット値じゃないならNG
                    if (!(opExpr.Expression is RegBitValueExpression)) return false;

                    StepConditionalBase innerStep = createBareStep(opExpr.Expression as RegBitValueExpression, node);
                    if (innerStep == null) return false;

                    //truepath<->falsepathを反転
                    NameModel tp = innerStep.TruePath;
                    NameModel fp = innerStep.FalsePath;

                    // Swapping after createBareStep inverts the paths and steps set by
                    // BuildSubStep, so the test's false outcome now leads to the former true
                    // branch.
                    innerStep.TruePath = fp;
                    innerStep.FalsePath = tp;


                    //true<->falseを反転
                    var ts = innerStep.TrueSteps;
                    var fs = innerStep.FalseSteps;

                    innerStep.TrueSteps = fs;
                    innerStep.FalseSteps = ts;

                    //NOPを置かないといけない可能性が...
                    if (innerStep.TruePath == null && innerStep.TrueSteps == null)
                    {
                        innerStep.AddTruePathStep(new StepSetMacro() { });
                    }

                    step = innerStep;

                    //作った奴を返却
                    return true;
                }
            }

            return false;
        }

        private StepConditionalBase createBareStep(RegBitValueExpression expr, IConditionalStep node)
        {
            //とりあえずマスク部分をリスト化
            List<StepPortMask> mask = new List<StepPortMask>();
            // Every mask element is converted, including bad ones, which become Invalid entries
            // rather than stopping the build.
            foreach (IExpression e in expr.ValueExpr.Expressions)
            {
                mask.Add(ConvertToMaskValue(e));
            }
            

            //構造体作成
            StepConditionalPortWithMask bare = new StepConditionalPortWithMask()
            {
                //レジスタの作成
                Op = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(expr.RegExpr)),
            };

            //マスクの転記
            if(mask.Count > 0) bare.Pin3Mask = mask[0];
            // Together with the Pin3 line above, masks fill pins from Pin3 downwards. For (1, X,
            // 0), Pin3 gets Value1, Pin2 gets X, Pin1 gets Value0, and Pin0 is left unset. Entries
            // past the fourth are ignored.
            if(mask.Count > 1) bare.Pin2Mask = mask[1];
            if(mask.Count > 2) bare.Pin1Mask = mask[2];
            if(mask.Count > 3) bare.Pin0Mask = mask[3];

            // The step's location is that of the mask list, not the register expression.
            bare.Location = expr.ValueExpr.Location;

            BuildSubStep(node, bare);

            return bare;
        }

        /// <summary>
        /// Maps one mask entry: 0 and 1 give Value0 and Value1, the reserved X gives X,
        /// anything else gives Invalid with its location.
        /// </summary>
        private static StepPortMask ConvertToMaskValue(IExpression expr)
        {

            PrimitiveExpression e = expr as PrimitiveExpression;
            // Only primitive expressions can be mask values, and the 0 or 1 must be number tokens.
            // For example, a 2 falls through to Invalid.
            if (e == null) return new StepPortMask(PortMaskValueType.Invalid, expr.Location);

            INumberToken number = e.InnerToken as INumberToken;
            if(number != null){
                if (number.Value == 0) return new StepPortMask(PortMaskValueType.Value0, number.Location);
                if (number.Value == 1) return new StepPortMask(PortMaskValueType.Value1, number.Location);
            }

            //無指定 マジか?
            ReservedWordToken res = e.InnerToken as ReservedWordToken;
            if (res != null && res.Id == ReservedWordId.KW_X) return new StepPortMask(PortMaskValueType.X, res.Location);

            //どす外し
            return new StepPortMask(PortMaskValueType.Invalid, expr.Location);
        }

    }
}
