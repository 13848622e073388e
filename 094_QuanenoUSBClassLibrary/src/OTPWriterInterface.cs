/*
 * One status event delegate whose handler receives an OTPWriter instance.
 */
using Quaneno.USBClassLibrary.Communication;
using Quaneno.USBClassLibrary.Core;

namespace Quaneno.USBClassLibrary
{
	public delegate void OTPWriterStatusEventHandler(OTPWriter otpwriter);
}
