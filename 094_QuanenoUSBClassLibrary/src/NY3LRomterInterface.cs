using System.Collections.Concurrent;
using System.Windows.Threading;
using Quaneno.USBClassLibrary.Communication;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
	/// <summary>
	/// Represents the NY3L Romter status event handler.
	/// </summary>
	/// <value>The NY3L Romter.</value>
	public delegate void NY3LRomterStatusEventHandler(NY3LRomter romter);
}
