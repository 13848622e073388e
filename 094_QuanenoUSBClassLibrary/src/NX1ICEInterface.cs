using System.Collections.Concurrent;
using System.Windows.Threading;
using Quaneno.USBClassLibrary.Communication;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
	/// <summary>
	/// Represents the NX1_FDB status event handler.
	/// </summary>
	/// <value>The NX1_FDB.</value>
	public delegate void NX1ICEStatusEventHandler(NxProgrammer ice);

	/// <summary>
	/// Represents the working mode of the NX programmer.
	/// </summary>
	public enum NXProMode
	{
		/// <summary>
		/// Negative so it stays apart from the two real modes; 0 and 1 may be sent or stored as raw
		/// values.
		/// </summary>
		Unknow = -1,
		IceMode = 0,
		WriterMode = 1,
	}
}
