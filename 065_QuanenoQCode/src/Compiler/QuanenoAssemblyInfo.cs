using System.Resources;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Quaneno.QCode.Compiler
{
	internal class QuanenoAssemblyInfo
	{
	    public const string Title = "Quaneno.QCode.Compiler";
        public const string Product = "Quaneno.QCode.Compiler";
        public const string Description = "Quaneno Library";
        public const string Company = "Quaneno Technology Co., Ltd.";
        public const string AssemblyVersion = "4.32.0.32108";
        public const string QuanenoProductName = "Quaneno.QCode.Compiler 4.32";
        public const string Major = "4";
        public const string Minor = "32";
        public const string Build = "0";
        public const string Revision = "32108";
        public const string MainVersion = "4.32";
        public const string FullVersion = "4.32.0.32108";
        public const string NugetVersion = "4.32.32108";
        public const string QuanenoMainVersion = "4.32";
        public const string QuanenoFullVersion = "4.32.0.32108";    
		
	}
}
