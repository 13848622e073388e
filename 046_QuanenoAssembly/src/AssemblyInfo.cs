namespace Quaneno.Assembly{
	internal static class AssemblyInfo{
		public const string Major          = "2";
		public const string Minor          = "44";
		public const string Build          = "0";
		public const string FullVersion    = "2.44.0.32970";
		public const string MainVersion    = "2.44";
		public const string NugetVersion   = "2.44.32970";
	}
}
