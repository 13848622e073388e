/*
 * Compares the shared SymbolType enum with the NY9T-specific NY9TSymbolType enum, in both
 * directions. Each case matches a member only to the member of the same name in the other enum, so
 * the two enums need not share numeric values. A member without a case on either side compares
 * unequal to everything, even to its namesake.
 */
using Quaneno.QCode.Compiler.NY9T.Properties;
namespace Quaneno.QCode.Compiler.NY9T
{
	internal static class SymbolTypeUtil
	{
		/// <summary>
		/// Maps lhs to its same-named NY9TSymbolType and tests rhs against it. For example,
		/// REGISTER8 against NY9TSymbolType.REGISTER8 gives true, and against
		/// NY9TSymbolType.REGISTER gives false.
		/// </summary>
		public static bool Equals(this SymbolType lhs, NY9TSymbolType rhs)
		{
			switch (lhs)
			{
				case SymbolType.NUMBER:
					return rhs == NY9TSymbolType.NUMBER;

				case SymbolType.PIN:
					return rhs == NY9TSymbolType.PIN;

				case SymbolType.PORT:
					return rhs == NY9TSymbolType.PORT;

				case SymbolType.REGISTER:
					return rhs == NY9TSymbolType.REGISTER;

				case SymbolType.REGISTER_BIT:
					return rhs == NY9TSymbolType.REGISTER_BIT;

				case SymbolType.REGISTER8:
					return rhs == NY9TSymbolType.REGISTER8;

				case SymbolType.REGISTER8_BIT:
					return rhs == NY9TSymbolType.REGISTER8_BIT;

				case SymbolType.STATUS:
					return rhs == NY9TSymbolType.STATUS;

				case SymbolType.SYSVAR:
					return rhs == NY9TSymbolType.SYSVAR;

				case SymbolType.SYSVAR_BIT:
					return rhs == NY9TSymbolType.SYSVAR_BIT;

				case SymbolType.UNKNOWN:
					return rhs == NY9TSymbolType.UNKNOWN;

				case SymbolType.UNKNOWN_BIT:
					return rhs == NY9TSymbolType.UNKNOWN_BIT;

				// A SymbolType member not listed above yields false whatever rhs is. A new member
				// needs a case here and in the mirror method below.
				default:
					return false;
			}
		}

		/// <summary>
		/// Mirror of the method above with the operand types swapped, so either enum may stand on
		/// the left. Both switches must list the same names for the two directions to agree.
		/// </summary>
		public static bool Equals(this NY9TSymbolType lhs, SymbolType rhs)
		{
			switch (lhs)
			{
				case NY9TSymbolType.NUMBER:
					return rhs == SymbolType.NUMBER;

				case NY9TSymbolType.PIN:
					return rhs == SymbolType.PIN;

				case NY9TSymbolType.PORT:
					return rhs == SymbolType.PORT;

				case NY9TSymbolType.REGISTER:
					return rhs == SymbolType.REGISTER;

				case NY9TSymbolType.REGISTER_BIT:
					return rhs == SymbolType.REGISTER_BIT;

				case NY9TSymbolType.REGISTER8:
					return rhs == SymbolType.REGISTER8;

				case NY9TSymbolType.REGISTER8_BIT:
					return rhs == SymbolType.REGISTER8_BIT;

				case NY9TSymbolType.STATUS:
					return rhs == SymbolType.STATUS;

				case NY9TSymbolType.SYSVAR:
					return rhs == SymbolType.SYSVAR;

				case NY9TSymbolType.SYSVAR_BIT:
					return rhs == SymbolType.SYSVAR_BIT;

				case NY9TSymbolType.UNKNOWN:
					return rhs == SymbolType.UNKNOWN;

				case NY9TSymbolType.UNKNOWN_BIT:
					return rhs == SymbolType.UNKNOWN_BIT;

				default:
					return false;
			}
		}
	}
}
