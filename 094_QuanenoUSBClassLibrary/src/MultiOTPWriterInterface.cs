using System.Windows;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Communication;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
	/// <summary>
	/// Represents the multi OTP writer hall mark status event handler.
	/// </summary>
	/// <value>The multi OTP writer.</value>
	public delegate void MultiOTPWriterHallMarkStatusEventHandler(MultiOTPWriter_HallMark writer);

    /// <summary>
    /// Represents the multi OTP writer status event handler.
    /// </summary>
    /// <value>The multi OTP writer.</value>
    public delegate void MultiOTPWriterStatusEventHandler(MultiOTPWriter writer);

}
