using System.Management;
using System.Collections.Concurrent;
using Quaneno.USBClassLibrary.Communication;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
	/// <summary>
	/// Represents the SmartWriter_A status event handler.
	/// </summary>
	/// <value>The SmartWriter_A.</value>
	public delegate void SmartWriterAStatusEventHandler(SmartWriterA smartWriterA);

    /// <summary>
    /// Represents the SmartWriter_A old status event handler.
    /// </summary>
    /// <value>The SmartWriter_A.</value>
    public delegate void SmartWriterAOldStatusEventHandler(SmartWriterA_Old smartWriterAOld);

    /// <summary>
    /// Represents the SmartWriter mass storage status event handler.
    /// </summary>
    /// <value>The SmartWriter mass storage.</value>
    public delegate void SmartWriterMassStorageStatusEventHandler(SmartWriter_MassStorage smartWriterMassStorage);

    /// <summary>
    /// Represents the SmartWriter recovery status event handler.
    /// </summary>
    /// <value>The SmartWriter Recovery.</value>
    public delegate void SmartWriterRecoveryStatusEventHandler(SmartWriter_Recovery smartWriterRecovery);
}
