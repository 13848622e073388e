/*
 * Opens a switch block. The selector expression is evaluated as a number and kept in a
 * SwitchState, which the case and default statements later find on top of the stack. In a macro
 * definition the statement is stored in the macro instead, and a SwitchState without a value is
 * pushed.
 */
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    /// <summary>
    /// switch文の開始を表すステートメント
    /// </summary>
    internal class StartSwitchStatement : AbstractStatement
    {

        private const string CommandString = "switch";

        /// <summary>
        /// 条件式
        /// </summary>
        private readonly IExpression _expr;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="location"></param>
        public StartSwitchStatement(ISrcLoc location, IExpression expr) : base (location)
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
            // The value-less SwitchState still gives any case and default statements recorded in
            // the macro a SwitchState on top to check against.
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                stack.PushState(new SwitchState(stack.CurrentMacroDefineState, Location));

                return;
            }

            //引数評価
            EvalResult exprResult = _expr.EvalAsNumber(context);
            if (!exprResult.EvalOk)
            {
                // On failure the evaluator's message is passed on and nothing is pushed. The for
                // statement, by contrast, pushes a dummy state.
                context.AddMessage(Location, exprResult.Message.Code, exprResult.Message.Args);

                return;
            }
            // EnterMacroDefine is reached only on a successful evaluation, just before the state
            // holding the number is pushed.
            context.ListingWriter.EnterMacroDefine();
            stack.PushState(new SwitchState(stack.CurrentState, exprResult.ResultAsNumber, Location));
        }
    }
}
