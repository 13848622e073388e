/*
 * Defines GDBInfoParser subclasses that differ only in the visitors they install, each visitor
 * writing into the parser's shared Info result. The base Parse walks the parsed MI output with
 * these visitors in list order.
 */
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
	class LocationParser : GDBInfoParser
	{
		public LocationParser() : base()
		{
			Visitors = new List<GdbMiOutputWalker>() { new frameVisitor(this.Info) };
		}
	}

	class BreakpointParser : GDBInfoParser
	{
		public BreakpointParser() : base()
		{
			//初始化需要的parser
			Visitors = new List<GdbMiOutputWalker>() { new bkptVisitor(this.Info) };
		}
	}

	class BreakpointListParser : GDBInfoParser
	{
		public BreakpointListParser() : base()
		{
			// Empties BreakpointList before any parse, so it holds only the entries read from this
			// parser's input.
			this.Info.BreakpointList.Clear();
			//初始化需要的parser
			Visitors = new List<GdbMiOutputWalker>() { new bkptVisitor(this.Info) };
		}
	}

	class MemoryParser : GDBInfoParser
	{
		public MemoryParser() : base()
		{
			//初始化需要的parser
			Visitors = new List<GdbMiOutputWalker>() { new memoryVisitor(Info) };
		}
	}

	class SocRegisterParser : GDBInfoParser
	{
		public SocRegisterParser(bool isNX1F) : base()
		{
			// The list is created before a visitor is chosen because the base class leaves
			// Visitors null.
			this.Visitors = new List<GdbMiOutputWalker>();
			//初始化需要的parser
			if (isNX1F)
				Visitors.Add(new register_values_NX1_Visitor(this.Info));
			else
				Visitors.Add(new register_valuesVisitor(this.Info));
		}
	}

}
