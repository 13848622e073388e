/*
 * Opens a repeat loop by pushing a RepeatLoopState. Nothing is evaluated, so the only choice is
 * whether a macro is being defined, which decides the parent of the new state.
 */
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Statements;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    /// <summary>
    /// repeatループの開始を表すステートメント
    /// </summary>
    internal class StartRepeatStatement : AbstractStatement
    {

        private const string CommandString = "repeat";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="location"></param>
        public StartRepeatStatement(ISrcLoc location) : base(location)
        {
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
            // In a macro definition the statement is stored in the macro, and the state's parent
            // is the macro-define state. The return skips EnterMacroDefine on the listing writer.
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                stack.PushState(new RepeatLoopState(stack.CurrentMacroDefineState, Location));

                return;
            }

            context.ListingWriter.EnterMacroDefine();
            // Outside a macro the parent is the current top state, whatever kind it is.
            stack.PushState(new RepeatLoopState(stack.CurrentState, Location));
        }
    }
}
