using System;
using Quaneno.Core;
namespace Quaneno.QCode.Compiler.NY9T.Model
{
	/// <summary>
	/// One named constant, whose Type tells which of NumberValue, PortValue or RegisterValue holds
	/// its value.
	/// </summary>
	internal class NY9TQCodeSymbol
	{
		/// <summary>
		/// Name of this symbol.
		/// </summary>
		public String Name;

		/// <summary>
		/// Numeric value of this symbol.
		/// </summary>
		public int NumberValue;

		/// <summary>
		/// Rom port value of this symbol.
		/// </summary>
		public MicronPort PortValue;

		/// <summary>
		/// Ram offset value of this symbol.
		/// </summary>
		public String RegisterValue;

		/// <summary>
		/// Type of this symbolic vlaue. (number, rom port or ram offset.)
		/// </summary>
		public NY9TSymbolType Type;

		/// <summary>
		/// Location where this symbol was declared.
		/// </summary>
		public ITextLocation Location = NullLocation.Instance;
	}
}
