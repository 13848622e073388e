using System.Collections.Concurrent;
using Quaneno.USBClassLibrary.Communication;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Structrue;
using Quaneno.USBClassLibrary.Structrue.NX1;
using Quaneno.USBClassLibrary.Structrue.NY8;
using Quaneno.USBClassLibrary.Structrue.NL1;
using Quaneno.USBClassLibrary.Managers;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
	/// <summary>
	/// Represents the QFDB_Writer status event handler.
	/// </summary>
	/// <value>The QFDB_Writer.</value>
	public delegate void QFDBWriterStatusEventHandler(QFDBWriter qfdbwriter);
}
