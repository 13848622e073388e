using Quaneno.USBClassLibrary.Communication;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Structrue.NY8;
using Quaneno.USBClassLibrary.Structrue;
using Quaneno.USBClassLibrary.Managers;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
	/// <summary>
	/// Represents the NY-Romter status event handler.
	/// </summary>
	/// <value>The NY-Romter.</value>
	public delegate void NYRomterStatusEventHandler(NYRomter romter);
}
