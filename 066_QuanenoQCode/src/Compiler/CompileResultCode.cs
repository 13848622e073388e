namespace Quaneno.QCode.Compiler
{
	/// <summary>
	/// OK is zero; every other code is a failure kind, numbered in declaration order from 1.
	/// </summary>
	public enum CompileResultCode
	{
		OK = 0,
		PARSE_ERROR,
		COMPILE_ERROR,
		OVER_ROM_SIZE,
		BUILD_ERROR,
		USER_CANCEL,
		INTERNAL_ERROR,
		CONVERT_ERROR,
	}
}
