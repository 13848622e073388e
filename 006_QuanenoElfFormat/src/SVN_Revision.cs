/*
 * Holds the revision string that also ends FullVersion and NugetVersion in AssemblyInfo.
 */
namespace Quaneno.ElfFormat
{
	class SVN_Revision
	{
		public const string Revision = "32936";
	}
}
