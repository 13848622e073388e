/*
 * Source file types, listed in this order in OpenCommand's filter; BIN must stay first.
 */
namespace Quaneno.BelnoRen.Core
{
	internal enum FileTpye
	{
		BIN,
		CDS,
		FTC,
		HEX,
		S19
	}
}
