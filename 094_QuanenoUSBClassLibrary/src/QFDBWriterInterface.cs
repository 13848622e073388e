using System.Collections.Concurrent;
using Quaneno.USBClassLibrary.Communication;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
	/// <summary>
	/// Represents the QFDB_Writer status event handler.
	/// </summary>
	/// <value>The QFDB_Writer.</value>
	public delegate void QFDBWriterStatusEventHandler(QFDBWriter qfdbwriter);
}
