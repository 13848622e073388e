/*
 * Defines the linked states that Context stacks. Each state records the line it began on and the
 * InnerState beneath it. Skipping carries upward from any IfFalseState, so an ElseState pushed
 * onto an IfFalseState also reports Skip as true.
 */
using Quaneno.Util;

namespace Quaneno.QCode.Compiler.Preprocessor
{
	abstract class AbstractState : IState
	{
		public AbstractState(int linenumber)
		{
			this.LineNumber = linenumber;
		}

		public IState InnerState { get; set; }
		public int LineNumber { get; }

		public virtual bool Skip
		{
			get
			{
				if (this.InnerState == null)
					return false;

				return this.InnerState.Skip;
			}
		}

		/// <summary>
		/// The bottom state has no inner state, so popping it returns itself and the chain never
		/// empties.
		/// </summary>
		public IState Pop()
		{
			if (this.InnerState == null)
				return this;

			return this.InnerState;
		}

		public IState Push(IState state)
		{
			state.InnerState = this;
			return state;
		}
	}

	class ElseState : AbstractState, IConditionalState
	{
		public ElseState(int linenumber) : base(linenumber)
		{
		}
	}

	class IfFalseState : AbstractState, IConditionalState
	{
		public IfFalseState(int linenumber) : base(linenumber)
		{
		}

		public override bool Skip { get { return true; } }
	}
}
