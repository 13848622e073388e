/*
 * Mode returns "Storage", and Location returns "Storage_Location".
 */
using System;

namespace Quaneno.QCode.Core.Token
{
	public class Tokens_Storage
	{
		public static String Mode { get { return "Storage"; } }
		public static String Location { get { return "Storage_Location"; } }
	}

}
