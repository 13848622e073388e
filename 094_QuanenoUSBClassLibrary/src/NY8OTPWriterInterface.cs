/*
 * Two status event delegates, each handing its handler one NY8 writer instance.
 */
using System.Windows;
using Quaneno.USBClassLibrary.Communication;
using Quaneno.USBClassLibrary.Core;

namespace Quaneno.USBClassLibrary
{
	public delegate void NY8OTPWriterStatusEventHandler(NY8OTPWriter ny8Otpwriter);
	public delegate void NY8OTPWriterBStatusEventHandler(NY8OTPWriterB ny8OtpwriterB);
}
