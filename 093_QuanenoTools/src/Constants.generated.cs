/*
 * Holds this assembly's version parts, product name, description and company as string constants;
 * FullVersion joins all four parts with dots, while NugetVersion leaves out Build.
 */
namespace Quaneno.Tools
{
    internal class AssemblyInfo
    {
        public const string Major = "1";
        public const string Minor = "33";
        public const string Build = "0";
        public const string Revision = "32955";
        public const string MainVersion = "1.33";
        public const string FullVersion = "1.33.0.32955";
        public const string NugetVersion = "1.33.32955";
        public const string Product = "Quaneno.Tools";
        public const string Description = "Quaneno Library";
        public const string Company = "Quaneno Technology Co., Ltd.";
    }
}
