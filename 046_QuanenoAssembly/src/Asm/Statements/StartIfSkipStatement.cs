/*
 * Opens a conditional that is never evaluated. It always pushes a false state and lists the line
 * only under full listing. It starts false-skip mode unless it was built with inMacro set to true.
 */
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.Statements
{
	abstract class StartIfSkipStatement : AbstractStatement
	{
		readonly bool _inMacro;
		protected abstract string GetCommandString();

		public StartIfSkipStatement(ISrcLoc location) : base(location)
		{
			_inMacro = false;
		}

		public StartIfSkipStatement(ISrcLoc location, bool inMacro) : base(location)
		{
			this._inMacro = inMacro;
		}

		#region IStatement
		public override bool ForceProcess
		{
			get { return true; }
		}

		public override void Process(StateStack stack, IAssemblingContext context)
		{
			if (context.Config.FullList)
				context.ListingWriter.Write(this.Location);

			stack.PushState(new IfFalseState(stack.CurrentState, this.Location));
			if (!_inMacro)
				context.StartIfFalse();
		}
		#endregion
	
	}
}
