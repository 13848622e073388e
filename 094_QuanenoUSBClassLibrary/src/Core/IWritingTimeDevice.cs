/*
 * Device contract that exposes a writing-time action and an event. Handlers receive a
 * firmware-update flag and return a bool.
 */
using Quaneno.Bin.Core;
using Quaneno.Tools;

namespace Quaneno.USBClassLibrary.Core
{
    public delegate bool RecallWritingTimesEventHandle(bool executeUpdateFirmware);

    public interface IWritingTimeDevice
    {
        event RecallWritingTimesEventHandle RecallWritingTimesEvent;

        IWritingTimeAction WritingTimeAction { get; }
    }
}
