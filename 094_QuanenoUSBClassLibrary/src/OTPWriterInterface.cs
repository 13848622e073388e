using Quaneno.USBClassLibrary.Communication;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Structrue.NY8;
using Quaneno.USBClassLibrary.Structrue;

namespace Quaneno.USBClassLibrary
{
	/// <summary>
	/// Raised with the writer whose status changed.
	/// </summary>
	public delegate void OTPWriterStatusEventHandler(OTPWriter otpwriter);
}
