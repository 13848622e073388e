/*
 * Models Delay(Time) with a constant time and has two code forms. codegen emits one
 * M_QCI_DelayByDat with the path's FBG and the raw time. codegenForSentence splits the time into
 * M_STC_Delay commands of at most 4000 each. validate adds a 4 to 15000 range check to the base
 * rules.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.VALRATRA.Services;
    using System;

    /// <summary>
    /// 即値指定遅延
    /// 
    /// ・パスに記述された文がDのとき、4ms単位で遅延処理を行ないます。
    /// ・パスに記述された文がSのとき、10us単位で遅延処理を行ないます。
    /// 
    /// Delay(Time)
    /// </summary>
    internal class StepSystemFunctionDelay : StepSystemFunctionDelayBase
    {
        int time;

        public int Time
        {
            get { return time; }
            set { time = value; }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            if (time < 4 || time > 15000)
            {
                ec.Add(Location, QCodeErrorId.BelowInvalidTime);
            }
        }

        public override bool SupportsSentence
        {
            get { return true; }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_DelayByDat",
                FBG, new NyasmNumberExpression(time, 16, 4));
        }

        /// <summary>
        /// Rounds a millisecond time to the nearest count of 4 ms units by adding 0.5 before
        /// truncating: 10 gives 2.5 + 0.5 = 3, and 9 gives 2.25 + 0.5 = 2.75, which truncates to 2.
        /// </summary>
        internal static void calcArgs(int timeInMs, ref int value)
        {
            value = (int)(((double)timeInMs) / (4.0) + 0.5);
        }

        public override INyasmCode codegenForSentence(IServiceProvider provider)
        {
            var commandList = new NyasmCodeCollection();

            // Up to 4s
            int rest_ms = time; // unit is ms
            // Example: 9000 gives 4000, 4000 and 1000. Exactly 4000 gives a single command,
            // because a split needs more than 4000. Zero or a negative time gives no command.
            while (rest_ms > 0)
            {
                // encode
                if (rest_ms > 4000)
                {
                    commandList.AddCode(
                        new NyasmCommand("M_STC_Delay", new NyasmNumberExpression(4000, 16, 4)));
                    rest_ms -= 4000;
                }
                else
                {
                    commandList.AddCode(
                        new NyasmCommand("M_STC_Delay", new NyasmNumberExpression(rest_ms, 16, 4)));
                    rest_ms = 0;
                }
            }

            return commandList;
        }
    }
}
