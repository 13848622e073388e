/*
 * Creates a StepSystemFunctionPlayMR from the register pairs and the auto-increment flag read by
 * PlayParamVisitor. The operands are assigned to Op1 through Op4 in reverse source order.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Builders.StepCreators {
    /// <summary>
    /// PlayMRegCommandStepCreator
    /// </summary>
    class PlayMRegCommandStepCreator :ICommandStepCreator
    {
        private readonly bool _sMode;
        /* #MRA@,#SMRA@*/
        /// <summary>
        ///  #MRA@,#SMRA@
        /// </summary>
        /// <param name="sMode">#MRA@:false   #SMRA@:true</param>
        public PlayMRegCommandStepCreator(bool sMode)
        {
            this._sMode = sMode;
        }

        /// <summary>
        /// #MRA@,#SMRA@ComandStep作成
        /// </summary>
        /// <param name="keyword">Command Name</param>
        /// <param name="node">root</param>
        /// <returns>IQCodeStep</returns>
        /// <remarks>
        /// 2017/12/1 #MR@<ch> からの変更点
        /// #MR@<ch1>,<ch2>,<ch3>,<ch4> に対応させる
        /// #MRA@<ch1>,<ch2> および #MRA@<ch1> での指定を拡張
        /// </remarks>
        public Quaneno.QCode.Compiler.IQCodeStep CreateStep(ReservedWordId keyword, QCode.Syntax.Steps.CommandStep node) {
            var arg = new PlayParamVisitor();
            node.Parameter.Accept(arg);
            StepSystemFunctionPlayMR ret = new StepSystemFunctionPlayMR(_sMode);
            // Each pair collected by the visitor becomes one register operand, kept in source
            // order.
            var ops = arg.IdPair.Select(it => StepCreatorUtil.CreateRegOperand(it)).ToList();

            // The last operand written goes to Op1. For example, three registers a,b,c give Op1=c,
            // Op2=b, Op3=a with Op4 unset. With zero operands, or more than four, none of Op1
            // through Op4 is set.
            if (ops.Count == 1) { ret.Op1 = ops[0]; }
            else if (ops.Count == 2) { ret.Op1 = ops[1]; ret.Op2 = ops[0]; }
            else if (ops.Count == 3) { ret.Op1 = ops[2]; ret.Op2 = ops[1]; ret.Op3 = ops[0]; }
            if (ops.Count == 4) { ret.Op1 = ops[3]; ret.Op2 = ops[2]; ret.Op3 = ops[1]; ret.Op4 = ops[0]; }
            ret.AutoIncrement = arg.Increment;
            ret.PlayStart = -1;//演奏開始位置（とりあえず”-1”を代入する）
            ret.PlayEnd = -1;//演奏終了位置（とりあえず”-1”を代入する）
            return ret;
        }
    }
}
