/*
 * Copies all seven fields of a PinIOSetting onto a Pin, including the pull-high default when none
 * was set explicitly.
 */
namespace Quaneno.QCode.Compiler.NY45.IOPinMappings
{
    internal static class PinSettingHelper
    {
        public static void SetFrom(this Pin pin, PinIOSetting setting)
        {
            pin.Mode = setting.Mode;
            pin.InputMode = setting.InputMode;
            pin.PullHighResist = setting.PullHighResist;
            pin.OutputMode = setting.OutputMode;
            pin.OutputInitState = setting.OutputInitState;
            pin.OutputBusyLow = setting.OutputBusyLow;
            pin.HighTrigger = setting.HighTrigger;
        }
    }
}
