/*
 * Exposes to COM a dual interface with one bool-returning Unlock call.
 */
using System.Runtime.InteropServices;

namespace Asm.Api
{
	[ComVisible(true)]
	[Guid("F003C292-68B1-4CD5-BE32-0AC753584AD0")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface INetUnlock
	{
	    bool Unlock();
	}
}
