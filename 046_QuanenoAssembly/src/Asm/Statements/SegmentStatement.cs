/*
 * Starts or switches a segment. With an address expression it adds a new section at that address;
 * otherwise it changes to the named segment. Subclasses decide which names are reserved and may
 * change how the name is read.
 */
using Quaneno.Assembly.Asm.States;
using Quaneno.Bin;

namespace Quaneno.Assembly.Asm.Statements
{
	abstract class SegmentStatement : AbstractStatement
	{
		readonly IExpression _addr_expr;
		readonly IExpression _name_expr;
		readonly bool         _word_mode;

		protected abstract bool IsReserved(string segmentName);

		public SegmentStatement(ISrcLoc location, IExpression name_expr, IExpression addr_expr, bool word_mode)
			: base(location)
		{
			this._addr_expr = addr_expr;
			this._name_expr = name_expr;
			this._word_mode = word_mode;
		}

		#region IStatement

		public override void Process(StateStack stack, IAssemblingContext context)
		{
			int address = 0;
			string segName;

			// The name is always evaluated first. Errors from the name or the address are reported
			// without stopping the statement.
			segName = this.GetName(context);
			if (_addr_expr != null)
				address = GetAddress(context);

			// A reserved name raises E00142 unless UnlockRsvMem is set, and the section is still
			// added or changed afterwards.
			if (!context.Config.UnlockRsvMem && IsReserved(segName)) {
				context.AddMessage(this.Location, MessageCode.E00142);
			}

			if (_addr_expr != null) {
				context.ListingWriter.Write(this.Location);

				context.BinfileGenerator.AddSection(segName, address, 0, 0);
			} else {
				context.ListingWriter.Write(this.Location);

				context.BinfileGenerator.ChangeSegment(segName);
			}
		}
		#endregion
		int GetAddress(IAssemblingContext context)
		{
			var result = _addr_expr.EvalAsNumber(context);
			if (result.EvalOk == false)
				context.AddMessage(this.Location, result.Message.Code, result.Message.Args);

			int address = result.ResultAsNumber.Number;
			// In word mode the address counts words, so 0x100 becomes byte address 0x200.
			if (_word_mode)
				address *= 2;

			return address;
		}

		protected virtual string GetName(IAssemblingContext context)
		{
			if (context.Config.NoLinker) {
				context.AddMessage(this.Location, MessageCode.E11105);
			}

			var result = _name_expr.EvalAsString(context);
			if (result.EvalOk == false)
				context.AddMessage(this.Location, result.Message.Code, result.Message.Args);

			return result.ResultAsString;
		}
	}
}
