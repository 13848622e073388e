namespace Debugger.DebugInfomation
{
	/// <summary>
	/// Name, type and value are kept as the text read from the file, not converted to numbers.
	/// </summary>
	public struct SymbolInfo
	{
		public string SymbolName;

		public string SymbolType;

		public string SymbolValue;
	}

	public struct DisassemblerInfo
	{
		/// <summary>
		/// 原始字符串
		/// </summary>
		public string OriginalString;
		/// <summary>
		/// 指令地址
		/// </summary>
		public string Address;

		/// <summary>
		/// 指令的机器码
		/// </summary>
		public string OpCode;

		/// <summary>
		/// 对应指令第几行原代码中的的指令
		/// </summary>
		public string Line;

		/// <summary>
		/// 对应指令的源代码，汇编指令
		/// </summary>
		public string Source;
	}

	/// <summary>
	/// Links the file index used in disassembly lines to the source file path.
	/// </summary>
	public struct FileMappingInfo
	{
		/// <summary>
		/// 文件索引，用于对应反汇编中的行和源程序文件名
		/// </summary>
		public int FileIndex;

		/// <summary>
		/// 对应的源程序文件名
		/// </summary>
		public string FilePath;
	}
}
