/*
 * Keeps the current preprocessor state, which is a chain linked through InnerState. Push and Pop
 * move along that chain, Skip asks the top state, and Reset starts over from a fresh NormalState.
 */
namespace Quaneno.QCode.Compiler.Preprocessor
{
	class Context : IContext
	{
		public Context()
		{
			this.CurrentState = new NormalState();
		}

		public IState CurrentState { get; set; }
		public bool Skip { get { return this.CurrentState.Skip; } }

		public void PopState()
		{
			this.CurrentState = this.CurrentState.Pop();
		}

		public void PushState(IState state)
		{
			this.CurrentState = this.CurrentState.Push(state);
		}

		public void Reset()
		{
			this.CurrentState = new NormalState();
		}
	}
}
