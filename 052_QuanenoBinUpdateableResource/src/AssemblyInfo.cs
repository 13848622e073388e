namespace Quaneno.Bin.UpdateableResource
{
	internal class AssemblyInfo
	{
		public const string Major = "1";
		public const string Minor = "33";
		public const string Build = "0";
		public const string Revision = "32668";
		public const string MainVersion = "1.33";
		public const string FullVersion = "1.33.0.32668";
		public const string NugetVersion = "1.33.32668";

		public const string Product = "Quaneno.Bin.UpdateableResource";
		public const string Description = "Quaneno Library";
		public const string Company = "Quaneno Technology Co., Ltd.";
	}
}
