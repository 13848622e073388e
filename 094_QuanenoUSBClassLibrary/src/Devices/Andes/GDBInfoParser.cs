using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
	/// <summary>
	/// gdb parser
	/// </summary>
	class GDBInfoParser
	{
		//visitors
		protected List<GdbMiOutputWalker> Visitors;

		//parser
		protected readonly GdbMiOutputParser Parser = new GdbMiOutputParser();

		public GDBInfoParser()
		{
			this.Info = new ParseResult();
		}

		/// <summary>
		/// Parse the `input` string and sync the data into `Info`. That means the `Info` object can reflect the information from input.
		/// </summary>
		/// <param name="input">string input</param>
		public virtual void Parse(string input)
		{
			var ss = Parser.Parse(input);
			if (ss != null)
			{
				// Visitors is assigned only by subclasses, so every subclass must fill it before
				// Parse is called.
				foreach (GdbMiOutputWalker item in Visitors)
				{
					ss.Accept(item);
				}
			}
			else if (input.Contains("breakpoint-hit") || input.Contains("watchpoint-trigger") || input.Contains("stopped"))//nonmi消息
			{
				Info.BreakpointHit();
			}
		}

		/// <summary>
		/// The info after parse.
		/// </summary>
		public ParseResult Info { get; }
	}
}
