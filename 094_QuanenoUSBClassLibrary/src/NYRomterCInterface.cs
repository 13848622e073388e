using System.Collections.Concurrent;
using Quaneno.USBClassLibrary.Communication;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Structrue.NY8;
using Quaneno.USBClassLibrary.Structrue;
using Quaneno.USBClassLibrary.Managers;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
	/// <summary>
	/// Raised with the NYRomterC instance whose status changed; subscribers read its state from the
	/// argument.
	/// </summary>
	public delegate void NYRomterCStatusEventHandler(NYRomterC romter);
}
