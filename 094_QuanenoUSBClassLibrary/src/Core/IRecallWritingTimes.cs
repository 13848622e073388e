
/*
 * Exposes one event, typed RecallWritingTimesEventHandle, for subscribers to attach handlers.
 */
namespace Quaneno.USBClassLibrary.Core
{
    public interface IRecallWritingTimes
    {
        event RecallWritingTimesEventHandle RecallWritingTimesEvent;
    }
}
