using Quaneno.USBClassLibrary.Communication;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
	/// <summary>
	/// Represents the NY-Romter status event handler.
	/// </summary>
	/// <value>The NY-Romter.</value>
	public delegate void NYRomterStatusEventHandler(NYRomter romter);
}
