namespace Quaneno.QCode.Compiler
{
	/// <summary>
	/// Values are fixed from 0 to 5, so code that stores or indexes by them stays consistent.
	/// </summary>
	internal enum ConditionalOpType
	{
		EQUAL = 0,
		NOT_EQUAL = 1,
		MORE = 2,
		MORE_EQUAL = 3,
		LESS = 4,
		LESS_EQUAL = 5,
	}
}
