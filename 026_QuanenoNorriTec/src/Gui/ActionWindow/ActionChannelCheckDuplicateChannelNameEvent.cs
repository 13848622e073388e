using System;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// Represents the method that will handle check name action.
    /// </summary>
    /// <param name="Sender">object</param>
    /// <param name="CheckName">check name</param>
    public delegate Boolean ActionChannelCheckDuplicateChannelNameEventHandler(object Sender, String CheckName);
}
