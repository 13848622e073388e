namespace Quaneno.SpiEncoder.Domain {
	/// <summary>
	/// Keep these values in step with QuanenoAssemblyInfo; the two classes repeat the same version
	/// text.
	/// </summary>
	internal class QuanenoVersion {
		public const string FullVersion = "2.14.00.1994";
		public const string MainVersion = "2.14";
		public const string Major = "2";
		public const string Minor = "14";
		public const string Build = "00";
		public const string Revision = "1994";

		public const string QuanenoFullVersion = "2.14.00.1994";
		public const string QuanenoMainVersion = "2.14";
	}
}
