using Quaneno.Core;
using Quaneno.USBClassLibrary.Communication;
using Quaneno.USBClassLibrary.Core;
using System.Collections.Concurrent;
using System.Windows.Threading;

namespace Quaneno.USBClassLibrary
{
	/// <summary>
	/// Represents the NY8_ICE status event handler.
	/// </summary>
	/// <value>The NY8_ICE.</value>
	public delegate void NY8ICEStatusEventHandler(NY8ICEDevice_VerA ny8Ice);

	/// <summary>
	/// Represents the NY8_ICE status event handler.
	/// </summary>
	/// <value>The NY8_ICE.</value>
	public delegate void NY8ICEVerBStatusEventHandler(NY8ICEDevice_VerB ny8Ice);

	/// <summary>
	/// Represents the TELTENIX_ICE status event handler.
	/// </summary>
	/// <value>The TELTENIX_ICE.</value>
	public delegate void NY8LICEStatusEventHandler(NY8LICEDevice telteNixIce);

	/// <summary>
	/// Represents the NY9UB_ICE status event handler.
	/// </summary>
	/// <value>The NY9UB_ICE.</value>
	public delegate void NY9UBICEStatusEventHandler(Ny9UbIceDevice ny9UbIce);

	/// <summary>
	/// Represents the TELTENIX_ICE status event handler.
	/// </summary>
	/// <value>The TELTENIX_ICE.</value>
	public delegate void NY8LICEVerBStatusEventHandler(NY8LICEDevice_VerB telteNixIceVerB);
}
