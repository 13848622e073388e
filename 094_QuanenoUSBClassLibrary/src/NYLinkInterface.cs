using System.Collections.Concurrent;
using System.Windows.Threading;
using Quaneno.USBClassLibrary.Communication;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Represents the ICE status event handler.
    /// </summary>
    /// <param name="newIce"></param>
    public delegate void NewICEStatusEventHandler(ICEDevice2 newIce);

    /// <summary>
    /// Represents the NY-Link status event handler.
    /// </summary>
    /// <value>The NY-Link.</value>
    public delegate void NYLinkStatusEventHandler(NYLinkOCDDevice nyLink);

    /// <summary>
    /// Represents the QLink status event handler.
    /// </summary>
    /// <value>The QLink.</value>
    public delegate void QLinkStatusEventHandler(QLinkOCDDevice qLink);

    /// <summary>
    /// Represents the QLink Ver.B status event handler.
    /// </summary>
    /// <value>The QLink.</value>
    public delegate void QLinkVerBStatusEventHandler(QLinkOCDDevice_VerB qLink);

    /// <summary>
    /// Represents the QLink old status event handler.
    /// </summary>
    /// <value>The QLink.</value>
    public delegate void QLinkOldStatusEventHandler(QLinkOCDDevice_Old qLinkOld);
}
