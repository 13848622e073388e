/*
 * A fixed delay in milliseconds. validate keeps it between 4 and 15000. Normal codegen emits a
 * single M_QCI_DelayByDat, while sentence codegen splits the time into M_STC_Delay chunks.
 */
using System;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	class StepSystemFunctionDelay : StepSystemFunctionDelayBase
	{
		public StepSystemFunctionDelay()
		{
		}
		int time = 0;
		public int Time
		{
			get { return time; }
			set { time = value; }
		}
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.validate(ec, provider);
            if (time < 4 || time > 15000)
                ec.Add(Location, QCodeErrorId.DelayOutOfRange);
		}
		public override bool SupportsSentence
		{
			get { return true; }
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_DelayByDat", FBG, CodegenHelper.AsExpression(time));
		}

		/// <summary>
		/// Rounds milliseconds to the nearest multiple of 4: 10 gives 2.5 + 0.5 = 3, and 9 gives
		/// 2.75, which truncates to 2.
		/// </summary>
		internal static void calcArgs(int timeInMs, ref int value)
		{
			value = (int)((timeInMs) / 4.0 + 0.5);
		}

		/// <summary>
		/// Chunks are capped at 4000: a time of 9000 gives 4000, 4000 and 1000. A time of 0 or less
		/// gives an empty collection.
		/// </summary>
		public override INyasmCode codegenForSentence(IServiceProvider provider)
		{
			var col = new NyasmCodeCollection();
			var t = time;
			while (t > 0)
			{
				if (t > 4000)
				{
					col.AddCode(new NyasmCommand("M_STC_Delay", CodegenHelper.AsExpression((int)4000)));
					t -= 4000;
				}
				else
				{
					col.AddCode(new NyasmCommand("M_STC_Delay", CodegenHelper.AsExpression(t)));
					t = 0;
				}
			}
			return col;
		}
	}
}
