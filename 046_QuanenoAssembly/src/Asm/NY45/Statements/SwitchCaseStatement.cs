/*
 * Adds a case value to the SwitchState that must be on top of the stack. In a macro definition the
 * statement is only stored in the macro. Otherwise the case expression is evaluated as a number
 * and passed to AddCase.
 */
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    /// <summary>
    /// switch caseマクロの開始を表すステートメント
    /// </summary>
    internal class SwitchCaseStatement : AbstractStatement
    {
        /// <summary>
        /// 比較する値
        /// </summary>
        private readonly IExpression _expr;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="location"></param>
        public SwitchCaseStatement(ISrcLoc location, IExpression expr) : base (location)
        {
            _expr = expr;
        }

        /// <summary>
        /// 入力として受け取ったステートスタック上に自身を積む。
        /// </summary>
        /// 
        /// <param name="stack">ステートスタック</param>
        /// <param name="context"></param>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            //リスティング出力
            context.ListingWriter.Write(Location);
            // Only the immediate top is checked. Any other state on top, even with a switch
            // beneath it, gives E00072 with "case" and "switch" as arguments.
            var switchState = stack.CurrentState as SwitchState; //switchStateがStateに積まれて居なければエラー
            if (switchState == null)
            {
                context.AddMessage(Location, MessageCode.E00072, "case", "switch");
                return;
            }

            //マクロ定義中はその場に命令を追加して終わり
            IState tempState = stack.PopState();
            bool isCurrentlyInMacroDefine = stack.IsCurrentlyInMacroDefine;
            stack.PushState(tempState); //再度積み直して待避を終了
            if (isCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }

            //式評価
            EvalResult exprResult = _expr.EvalAsNumber(context);
            // A failed evaluation passes on the evaluator's message and adds no case.
            if (!exprResult.EvalOk)
            {
                context.AddMessage(Location, exprResult.Message.Code, exprResult.Message.Args);
                
                return;
            }
            // Whether duplicate values are allowed is left to SwitchState.AddCase.
            switchState.AddCase(exprResult.ResultAsNumber);
        }
    }
}
