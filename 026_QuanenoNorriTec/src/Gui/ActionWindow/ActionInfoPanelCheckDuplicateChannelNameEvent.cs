/*
 * Duplicate name check handler; with several subscribers, only the last return value reaches the
 * caller.
 */
using System;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    public delegate Boolean ActionInfoPanelCheckDuplicateChannelNameEventHandler(object Sender, String CheckName);
}
