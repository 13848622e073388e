using System.Management;
using LibUsbDotNet;
using LibUsbDotNet.Info;
using LibUsbDotNet.Main;
using Quaneno.USBClassLibrary.QuanenoCommand;
using QuanenoUsbLibrary;
using CommonUSBLibrary;

namespace Quaneno.USBClassLibrary.Core
{
    /// <summary>
    /// This raises RecallWritingTimesEvent for subscribers that track writing-times recall.
    /// </summary>
    public interface IRecallWritingTimes
    {
        event RecallWritingTimesEventHandle RecallWritingTimesEvent;
    }
}
