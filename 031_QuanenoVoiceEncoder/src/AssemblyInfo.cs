using System.Resources;
using System.Runtime.CompilerServices;

namespace Quaneno.VoiceEncoder
{
	internal class AssemblyInfo
	{
		public const string Major = "1";

		public const string Minor = "00";

		public const string Build = "0";

		public const string Revision = "1897";

		public const string MainVersion = "1.00";

		public const string FullVersion = "1.00.0.1897";

		public const string Product = "Quaneno.VoiceEncoder";

		public const string Description = "Quaneno VoiceEncoder Library";

		public const string Company = "Quaneno Technology Co., Ltd.";
	}
}
