using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Markup;

/// <summary>
/// state auto update version and build number
/// </summary>
class QuanenoAssemblyInfo
{
	public const string QuanenoBuild = "240328";
	public const string QuanenoRevision = "00";
	public const string QuanenoProductVersion = "1.54 [Build: " + QuanenoBuild + "." + QuanenoRevision + "]";
	public const string QuanenoShortProductName = "AutoUpdate 1.54";
	public const string QuanenoProductName = "AutoUpdate 1.54";
}
