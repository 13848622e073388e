/*
 * One status event delegate whose handler receives a NYRomterC instance.
 */
using System.Collections.Concurrent;
using Quaneno.USBClassLibrary.Communication;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
	public delegate void NYRomterCStatusEventHandler(NYRomterC romter);
}
