using System.Reflection;
using System.Resources;

namespace Quaneno.QCode.Compiler.Common.Properties
{
	internal class QuanenoAssemblyInfo
	{
		public const string Title = "Quaneno.QCode.Compiler.Core";
		public const string Product = "Quaneno.QCode.Compiler.Core";
		public const string Description = "Quaneno Library";
		public const string Company = "Quaneno Technology Co., Ltd.";
		public const string AssemblyVersion = "1.32.0.32344";

		public const string QuanenoProductName = "Quaneno.QCode.Compiler.Core 1.32";


		public const string Major = "1";
		public const string Minor = "32";
		public const string Build = "0";
		public const string Revision = "32344";

		public const string MainVersion = "1.32";
		public const string FullVersion = "1.32.0.32344";
		public const string NugetVersion = "1.32.32344";

		public const string QuanenoMainVersion = "1.32";
		public const string QuanenoFullVersion = "1.32.0.32344";
	}
}
