/*
 * Exposes to COM a dual interface that takes named bool, byte-array, int and string properties,
 * then a bool-returning Write and a last-error getter.
 */
using System.Runtime.InteropServices;

namespace Asm.Api
{
	[ComVisible(true)]
	[Guid("7C284E4B-AD2E-4154-9CDF-07BE5F9F2EA8")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IBinPack
	{
		string GetLastError();
		void SetBoolProperty(string name, bool value);
		void SetDataProperty(string name, byte[] data);
		void SetIntProperty(string name, int value);
		void SetStringProperty(string name, string value);
		bool Write();
	}
}
