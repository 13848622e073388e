using System;
using Quaneno.QCode.Compiler.Util;


namespace Quaneno.QCode.Compiler
{
	#region PortMaskValueType

	/// <summary>
	/// Type of PORTA mask.
	/// </summary>
	enum PortMaskValueType
	{
		/// <summary>
		/// Value
		/// </summary>
		D,
		/// <summary>
		/// Mask
		/// </summary>
		X,
		/// <summary>
		/// True
		/// </summary>
		TRUE,
		/// <summary>
		/// False
		/// </summary>
		FALSE,
		/// <summary>
		/// Unknown
		/// </summary>
		UNKNOWN,
		/// <summary>
		/// Not set
		/// </summary>
		NOT_SET
	}

	#endregion
}
