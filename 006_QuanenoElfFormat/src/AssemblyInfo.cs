namespace Quaneno.ElfFormat
{
	class AssemblyInfo
	{
		#region Fields

		public const string Major = "1";
		public const string Minor = "33";
		public const string Build = "0";
		public const string MainVersion = Major + "." + Minor;
		public const string FullVersion = Major + "." + Minor + "." + Build + ".32936";
		public const string NugetVersion = Major + "." + Minor + "." + "32936";
		public const string Product = "Quaneno library";
		public const string Description = "Quaneno library - Elf Format";
		public const string Company = "Quaneno Technology Co., Ltd.";

		#endregion Fields
	}
}
