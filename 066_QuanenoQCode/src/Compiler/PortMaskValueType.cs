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
		NOT_SET,
		// Names the chip compilers (068-072) and the editor (076) use.
		ALWAYS_HIGH,
		ALWAYS_LOW,
		ANY,
		APMDM_TRUE,
		APMSM_TRUE,
		AX,
		BitOne,
		BitZero,
		COMPARE,
		DEFAULT,
		DIGITAL,
		ERROR,
		H,
		Half,
		High,
		IGNORE,
		INVALID,
		L0,
		L1,
		Low,
		NONE,
		NUMBER,
		OFF,
		OffIgnore,
		ON,
		ONE,
		OnIgnore,
		PATTERN_DELETE,
		PATTERN_HIGHLOW,
		Pointer,
		PORT_LOW,
		Read,
		SET,
		Toggle,
		Underbar,
		UP,
		Value0,
		Value1,
		WildCard,
		ZERO,
		DONT_CARE = X,
		DontCare = X,
		Error = ERROR,
		Ignore = IGNORE,
		Invalid = INVALID,
		None = NONE,
		Off = OFF,
		On = ON,
		One = ONE,
		Zero = ZERO,
	}

	#endregion
}
