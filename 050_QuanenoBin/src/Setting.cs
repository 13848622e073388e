/*
 * Holds a single internal compile-time integer constant, EncryptVer.
 */
namespace Quaneno.Bin
{
	class Setting
	{
		internal const int EncryptVer = 1;
	}
}
