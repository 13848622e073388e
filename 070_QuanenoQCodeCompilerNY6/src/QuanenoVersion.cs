/*
 * Keeps the compiler's version numbers as string constants; FullVersion joins Major, Minor, Build
 * and Revision with dots, and MainVersion joins Major and Minor.
 */
namespace Quaneno.QCode.Compiler.NY6
{
	internal class QuanenoVersion
	{
		public const string Major = "1";
		public const string Minor = "32";
		public const string Build = "0";
		public const string Revision = "32323";
		public const string MainVersion = "1.32";
		public const string FullVersion = "1.32.0.32323";
		// format like1.18.29142
		public const string NugetVersion = "1.32.32323";
		public const string QuanenoMainVersion = "1.32";
		public const string QuanenoFullVersion = "1.32.0.32323";
	}
}
