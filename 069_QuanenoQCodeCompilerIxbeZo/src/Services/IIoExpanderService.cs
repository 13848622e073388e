/*
 * Describes the IO expander setup: overall and per-id enable, the SCL and SDA pins, four hardware
 * frame rates and four power-on triggers, and a debounce time in ms. It also gives pin settings
 * and per-expander pin mappings.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IIoExpanderService
    {
        bool Enabled { get; }
        bool IsEnabled(int sw_exp_id);
        /// <summary>
        /// Software expander ids are mapped to hardware ids here, and IsEnabled takes the software
        /// id.
        /// </summary>
        int GetHwExpId(int sw_exp_id);
        PinName SCL { get; }
        PinName SDA { get; }
        PWMFrameRate HwFrameRate0 { get; }
        PWMFrameRate HwFrameRate1 { get; }
        PWMFrameRate HwFrameRate2 { get; }
        PWMFrameRate HwFrameRate3 { get; }
        int DebounceInMs { get; }
        bool PowerOnTrigger0 { get; }
        bool PowerOnTrigger1 { get; }
        bool PowerOnTrigger2 { get; }
        bool PowerOnTrigger3 { get; }

        IoExpPinSettingCollection GetPinSetting(PinName pin);
        IoExpanderPinMapping GetPinMapping(int exp_id);

        /// <summary>
        /// Follows the Try pattern: when it returns true, it gives both the hardware expander id
        /// and the port id for the port.
        /// </summary>
        bool TryGetCodegenParam(MicronPort port, out int hw_exp_id, out int port_id);
    }
}
