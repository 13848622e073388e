/*
 * Marks the default branch of the SwitchState on top of the stack. It shares the case statement's
 * check on the top state and its brief pop to look at the enclosing macro context. Only one
 * default per switch is accepted outside a macro definition.
 */
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Statements;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    /// <summary>
    /// switch文のdefaultを表すステートメント
    /// </summary>
    internal class SwitchDefaultStatement : AbstractStatement
    {

        private const string CommandString = "default";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="location"></param>
        public SwitchDefaultStatement(ISrcLoc location) : base (location)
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
            // Any top state other than SwitchState gives E00072 with "default" and "switch" as
            // arguments.
            var switchState = stack.CurrentState as SwitchState; //switchStateがStateに積まれて居なければエラー
            if (switchState == null)
            {
                context.AddMessage(Location, MessageCode.E00072, CommandString, "switch");
                return;
            }

            //マクロ定義中はその場に命令を追加して終わり
            IState tempState = stack.PopState();
            // Read while the SwitchState is popped, so it reflects the context around the switch.
            // The state is restored on the next line.
            bool isCurrentlyInMacroDefine = stack.IsCurrentlyInMacroDefine;
            stack.PushState(tempState); //再度積み直して待避を終了
            if (isCurrentlyInMacroDefine)
            {
                // Inside a macro no duplicate check is made; the statement is only stored for
                // later replay.
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }

            //defaultが既にある場合はエラー
            if (switchState.LookDefault)
            {
                // LookDefault already set means a second default, so E00132 is reported and the
                // state is left as it is.
                context.AddMessage(Location, MessageCode.E00132);
                return;
            }
            switchState.AddDefault();
        }
    }
}
