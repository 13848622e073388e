/*
 * Maps a DebugInfoType to a freshly built GDBInfoParser subclass whose visitor list is already
 * set, so the caller only calls Parse and then reads Info. Types not listed in the switch yield
 * null.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes
{
	/// <summary>
	/// GDBInfo parser类型
	/// </summary>
	static class GDBInforParserFactory
	{
		/// <summary>
		/// 根据needed的gdb info type来创建parser，返解析后的结果封装在ParseResult类中。可以直接使用`parser.Info`来获得信息。
		/// </summary>
		public static GDBInfoParser CreatePraser(DebugInfoType type, bool isNX1F)
		{
			//根据类型创建对应的parse。返回的parse已经设置了正确的`vistors`集合，只需直接调用parse函数就可以
			switch (type)
			{
				// Each case constructs a new parser, and the GDBInfoParser constructor gives it a
				// fresh ParseResult, so separate requests never share results.
				case DebugInfoType.Location://location信息
					return new LocationParser();
				case DebugInfoType.BreakPoint://设置断点和watchpoint时返回的结果
					return new BreakpointParser();
				case DebugInfoType.BreakpointList://断点列表
					return new BreakpointListParser();
				case DebugInfoType.Memory://主板内存返回的结果
					return new MemoryParser();
				case DebugInfoType.SocRegister://soc寄存器返回的结果
					// isNX1F matters only for SOC registers, where SocRegisterParser uses it to
					// choose between two register visitors.
					return new SocRegisterParser(isNX1F);
				case DebugInfoType.Disassembly://反汇编返回的结果
					return new DisassemblyParser();
				case DebugInfoType.Watch://观察watch返回的结果
					return new WatchParser();
				case DebugInfoType.WatchChildNode://观察childernode
					return new WatchChildParser();
				case DebugInfoType.WatchUpdate://观察更新
					return new WatchUpdateParser();
				case DebugInfoType.PathExpression://获取path expression返回的结果
					return new PathExpressionParser();
				case DebugInfoType.Variable://获取symbol
					return new VariableParser();
				case DebugInfoType.WatchPoint://watch point
					return new WatchPointParser();
				case DebugInfoType.Value://获取value返回的结果
					return new ValueParser();
				// Any type not listed returns null, so callers must check the result before
				// calling Parse on it.
				default:
					return null;

			}
		}
	}
}
