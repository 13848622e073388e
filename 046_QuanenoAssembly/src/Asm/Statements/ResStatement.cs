/*
 * Reserves a block of the given size, optionally filled with a value. Both expressions are
 * evaluated and handed to the instruction processor.
 */
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.Statements
{
	class ResStatement : AbstractStatement
	{
		readonly IExpression _fillExpr;
		readonly IExpression _sizeExpr;

		public ResStatement(ISrcLoc location, IExpression sizeExpr, IExpression fillExpr = null)
			: base(location)
		{
			this._sizeExpr = sizeExpr;
			this._fillExpr = fillExpr;
		}

		#region IStatement

		public override void Process(StateStack stack, IAssemblingContext context)
		{
			// The listing line is written before the macro check, so it appears in both cases.
			context.ListingWriter.Write(this.Location);

			if (stack.IsCurrentlyInMacroDefine) {
				stack.CurrentMacroDefineState.Macro.AddStatement(this);
			} else {
				var sizeResult = _sizeExpr.EvalAsNumber(context);
				// Errors are reported but processing goes on. A failed or float result still
				// supplies its Number, and AddRes runs anyway.
				if (sizeResult.EvalOk == false)
					context.AddMessage(this._sizeExpr.Location, sizeResult.Message.Code, sizeResult.Message.Args);
				if (sizeResult.ResultAsNumber.IsFloat)
					context.AddMessage(this._sizeExpr.Location, MessageCode.E11030);

				int size = sizeResult.ResultAsNumber.Number;
					
				// With no fill expression the block is filled with 0.
				int v = 0;
				if (_fillExpr != null) {
					var fillResult = _fillExpr.EvalAsNumber(context);
					if (fillResult.EvalOk == false)
						context.AddMessage(this._fillExpr.Location, fillResult.Message.Code, fillResult.Message.Args);
					if (fillResult.ResultAsNumber.IsFloat)
						context.AddMessage(this._fillExpr.Location, MessageCode.E11030);

					v = fillResult.ResultAsNumber.Number;
				}

				context.InstructionProcessor.AddRes(this.Location, size, v);
			}
		}
		#endregion
	}
}
