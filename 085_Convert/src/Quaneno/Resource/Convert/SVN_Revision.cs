/*
 * Holds revision and build-date constants; Revision feeds AssemblyInfo's version strings.
 */
namespace Quaneno.Resource.Convert
{
class SVN_Revision
{
	public const string Revision = "7938";
	public const string BuildDate = "250612";
}
}
