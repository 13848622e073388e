/*
 * Handles the start of a for loop on the assembler's state stack. Inside a macro definition the
 * statement is stored in the macro and a placeholder ForLoopState is pushed. Otherwise the start,
 * end and optional step expressions are evaluated to integers, the step is checked against the
 * direction from start to end, and a ForLoopState holding those values is pushed. Each failure
 * path adds a message and still pushes a dummy ForLoopState, so one state is pushed per loop start
 * whether or not the arguments are valid.
 */
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Statements;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    /// <summary>
    /// forループの開始を表すステートメント
    /// </summary>
    internal class StartForloopStatement : AbstractStatement
    {
        /// <summary>
        /// End value of the loop variable. Like _startExpr it must be non-null outside a macro
        /// definition, or Process reports E00087.
        /// </summary>
        private readonly IExpression _endExpr;

        /// <summary>
        /// ループ変数の初期値
        /// </summary>
        private readonly IExpression _startExpr;

        /// <summary>
        /// ループ変数の増分。負の値で減分。
        /// </summary>
        private readonly IExpression _stepExpr;

        /// <summary>
        /// ループ変数の名前
        /// </summary>
        private readonly string _varName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="location"></param>
        /// <param name="varName">ループ変数名</param>
        /// <param name="startExpr">初期値</param>
        /// <param name="endExpr">終値</param>
        /// <param name="stepExpr">増分。省略可能。</param>
        public StartForloopStatement(ISrcLoc location, string varName, IExpression startExpr, IExpression endExpr, IExpression stepExpr = null) : base (location)
        {
            _varName = varName;
            _startExpr = startExpr;
            _endExpr = endExpr;
            _stepExpr = stepExpr;
        }

        /// <summary>
        /// 入力として受け取ったステートスタック上に自身を積む。
        /// ループ変数は引数として評価し積んであるスコープへ積む。
        /// 評価が終了次第、ステートを積む。
        /// マクロ定義中であった場合はマクロ定義状態に自身が積まれるステートを積む。
        /// </summary>
        /// 
        /// <param name="stack">ステートスタック</param>
        /// <param name="context"></param>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            // In a macro definition nothing is evaluated yet. The statement is kept for later
            // replay, and the pushed state takes the macro-define state as its parent so that
            // nested blocks still pair up.
            if(stack.IsCurrentlyInMacroDefine)
            {
                OutputListingInMacroDefine(context.ListingWriter);
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                stack.PushState(new ForLoopState(stack.CurrentMacroDefineState, Location));
                return;
            }

            //引数評価
            if (_startExpr == null || _endExpr == null)
            {
                // Start and end are both required. Only the step may be left out.
                context.AddMessage(Location, MessageCode.E00087);

                //スタック破壊を防ぐためにダミーのステートを積む
                PushErrForLoop(stack, context);

                return;
            }

            //初期値を評価
            int initVal;
            // GetValue has already added the evaluation message, so this branch only pushes the
            // dummy state and stops. The same holds for the end and step checks below.
            if (!GetValue(_startExpr, context, out initVal))  {
                //スタック破壊を防ぐためにダミーのステートを積む
                PushErrForLoop(stack, context);
                return;
            }

            //終値を評価
            int endVal;
            if (!GetValue(_endExpr, context, out endVal)) {
                //スタック破壊を防ぐためにダミーのステートを積む
                PushErrForLoop(stack, context);
                return;
            }

            //ステップ値を評価
            int step;
            // With no explicit step, GetDefaultStepValue picks the direction from the bounds. For
            // example, start 10 and end 3 give -1, while start 3 and end 3 give 1.
            if (_stepExpr != null)
            {
                if (!GetValue(_stepExpr, context, out step))
                {
                    //スタック破壊を防ぐためにダミーのステートを積む
                    PushErrForLoop(stack, context);
                    return;
                }
            }
            else {
                //デフォルト値を指定
                step = GetDefaultStepValue(initVal, endVal);
            }

            // Runs for explicit and default steps alike. With a default step it always passes,
            // because the sign is chosen to match the direction and is never zero.
            if (!CheckCondition(context, initVal, step, endVal))
            {
                //スタック破壊を防ぐためにダミーのステートを積む
                PushErrForLoop(stack, context);
                return;
            }


            // Unlike the dummy, this state records the loop variable name and the evaluated start,
            // end and step, and takes the current top state as its parent.
            var forState = new ForLoopState(Location, stack.CurrentState, _varName, initVal, endVal, step);

            //リスティング出力
            OutputListing(context.ListingWriter, forState);

            // Pushed only after the listing is written for this statement.
            stack.PushState(forState); //forループの開始を積む
        }

        /// <summary>
        /// 値のチェック処理
        /// </summary>
        /// <param name="context"></param>
        /// <param name="initVal"></param>
        /// <param name="step"></param>
        /// <param name="endVal"></param>
        /// <returns></returns>
        private bool CheckCondition(IAssemblingContext context, int initVal, int step, int endVal)
        {
            //開始値<=末尾値をステップ値が満たしていない場合はループ継続条件を満たしていない。
            if ((endVal - initVal) * step < 0) {
                // A step moving away from the end makes the product negative. For example, start
                // 1, end 10, step -2 gives 9 * -2 = -18, which yields E00096. Equal bounds give 0
                // and pass with either sign.
                context.AddMessage(Location, MessageCode.E00096);
                return false;
            }
            else if (step == 0) {
                // Zero is tested second because (end - start) * 0 is 0 and never negative. So a
                // zero step always reaches this branch and yields E00181.
                context.AddMessage(Location, MessageCode.E00181);
                return false;
            }
            return true;
        }

        /// <summary>
        /// デフォルトのステップ値を返す
        /// </summary>
        /// <param name="initVal"></param>
        /// <param name="endVal"></param>
        /// <returns></returns>
        private int GetDefaultStepValue(int initVal, int endVal)
        {
            // Equal bounds fall through to 1 and count as ascending.
            if (initVal > endVal)
            {
                return -1;
            }
            else {
                //等しい場合含む
                return 1;
            }
        }

        /// <summary>
        /// 指定した引数を評価し、結果を返す
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="context"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool GetValue(IExpression expression, IAssemblingContext context, out int result)
        {
            var evalFirstResult = expression.EvalAsNumber(context);
            if (evalFirstResult.EvalOk)
            {
                // The integer Number is taken even when the value is flagged as floating point.
                // E11030 is then reported at the expression's own location, but true is still
                // returned, so the loop goes ahead with Number.
                result = evalFirstResult.ResultAsNumber.Number;
                if (evalFirstResult.ResultAsNumber.IsFloat) {
                    context.AddMessage(expression.Location, MessageCode.E11030);
                }
                return true;
            }
            else {
                // The evaluator's message code and arguments are passed on at the statement's
                // location. The result is set to 0 only to fill the out parameter, and callers
                // ignore it on false.
                context.AddMessage(Location, evalFirstResult.Message.Code, evalFirstResult.Message.Args);
                result = 0;
                return false;
            }
        }

        /// <summary>
        /// ソースをエディタに出力
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="forState"></param>
        private void OutputListing(IListingWriter writer, ForLoopState forState)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("for ");
            sb.Append(_varName);
            sb.Append("=");
            sb.Append(forState.InitVal);
            sb.Append(" to ");
            sb.Append(forState.EndVal);
            sb.Append(" step ");
            sb.Append(forState.Step);

            // Writes the listing line for this statement's location, then calls EnterMacroDefine
            // on the writer, as the other block-start statements do outside a macro.
            writer.Write(Location);
            writer.EnterMacroDefine();
        }

        /// <summary>
        /// ソースをエディタに出力(ただしマクロ定義状態への出力。)
        /// </summary>
        /// <param name="writer"></param>
        private void OutputListingInMacroDefine(IListingWriter writer)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("for ");
            sb.Append(_varName);
            sb.Append("=");
            // Null checks are needed here because the macro branch of Process runs before start
            // and end are checked for null.
            if (_startExpr != null)
            {
                sb.Append(_startExpr.ToListingString());
            }
            if (_endExpr != null)
            {
                sb.Append(" to ");
                sb.Append(_endExpr.ToListingString());
            }
            if (_stepExpr != null)
            {
                sb.Append(" step ");
                sb.Append(_stepExpr.ToListingString());
            }

            writer.Write(Location);
            writer.EnterMacroDefine();
        }

        /// <summary>
        /// スタック破壊を防ぐためのダミーのForLoopStateを積む
        /// </summary>
        /// <param name="stack"></param>
        /// <param name="context"></param>
        private void PushErrForLoop(StateStack stack, IAssemblingContext context)
        {
            // The two-argument constructor carries no variable name or bounds. The listing output
            // is the same as for a valid loop.
            var forState = new ForLoopState(stack.CurrentState, Location);
            OutputListing(context.ListingWriter, forState);

            stack.PushState(forState); //forループの開始を積む
        }
    }
}
