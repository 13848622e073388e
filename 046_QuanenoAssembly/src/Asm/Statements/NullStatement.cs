/*
 * A shared statement that does nothing: Process has no effect, and ForceProcess stays false
 * because nothing sets it. The private constructor makes Instance the only object, so its Children
 * list is shared by all users.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.Statements
{
	class NullStatement : IStatement
	{
		NullStatement()
		{
			this.Children = new List<Parser.IElement>();
		}

		#region IStatement 

		public bool ForceProcess
		{
			get;
			private set;
		}

		public void Process(StateStack stack, IAssemblingContext context)
		{
		}
		#endregion

		#region INode

		public ISrcLoc Location 
		{
			get;
			set;
		}
		#endregion
        
		#region IElement 

		public IList<Parser.IElement> Children 
		{
			get;
			private set;
		}

		public void AppendChildren(Parser.IElement element)
		{
			this.Children.Add(element);
		}
		#endregion

		public static NullStatement Instance = new NullStatement();
	}
}
