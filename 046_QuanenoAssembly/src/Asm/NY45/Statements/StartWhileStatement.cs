/*
 * Opens a while loop by pushing a WhileLoopState. The condition expression is not evaluated here.
 * It is handed to the state as it is, outside a macro definition, or left out when the statement
 * is recorded into a macro.
 */
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Statements;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    /// <summary>
    /// whileループの開始を表すステートメント
    /// </summary>
    internal class StartWhileStatement : AbstractStatement
    {

        private const string CommandString = "while";

        /// <summary>
        /// 条件式
        /// </summary>
        private readonly IExpression _expr;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="location"></param>
        public StartWhileStatement(ISrcLoc location, IExpression expr) : base (location)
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
            // In a macro definition the statement is added to the macro, and the state is built
            // without the condition, under the macro-define state.
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                stack.PushState(new WhileLoopState(stack.CurrentMacroDefineState, Location));

                return;
            }

            context.ListingWriter.EnterMacroDefine();
            // The unevaluated condition goes with the state, which has the current top state as
            // its parent.
            stack.PushState(new WhileLoopState(stack.CurrentState, _expr, Location));
        }
    }
}
