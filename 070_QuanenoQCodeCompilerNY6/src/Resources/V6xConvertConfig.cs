/*
 * A settings type with no fields: every V6xConvertConfig equals any other one, and all of them
 * share one hash taken from the type name.
 */
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY6.Resources
{
	class V6xConvertConfig : ResourceConvertConfig
	{
		#region implemented abstract members of ResourceConvertConfig

		public override bool Equals (object obj)
		{
			return obj is V6xConvertConfig;
		}

		public override int GetHashCode ()
		{
			return "V6xConvertConfig".GetHashCode();
		}

		#endregion
	}
}
