/*
 * Fills the NY3CA chip-wide option table. It repeats the Voltage and PlaySpeedFast entries of
 * NY3BA and adds a ToggleOnOff switch plus a ToggleOnOffKey whose values name a pin.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY3CA_OptionRegister : BaseOptionRegister
    {
        internal Map_NY3CA_OptionRegister()
        {
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V30, new Dictionary<int, VoltageType> {
                { 0x30, VoltageType.V30},
                { 0x45, VoltageType.V45}
                }, 0x2200, 0, 8);

            // The default Disabled corresponds to code 0x00.
            this[OptionItem.ToggleOnOff] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                { 0x00, SwitchType.Disabled},
                { 0x01, SwitchType.Enabled}
                }, 0x2109, 2, 1);

            // Three codes name pins: 0x00 is OKY1, 0x01 is IO1 and 0x02 is IO2. Code 0x03 has no
            // entry, and the default OKY1 is code 0x00.
            this[OptionItem.ToggleOnOffKey] = new Register<PinType>(PinType.OKY1, new Dictionary<int, PinType> {
                { 0x00, PinType.OKY1},
                { 0x01, PinType.IO1},
                { 0x02, PinType.IO2},
            }, 0x2104, 2, 2);

            // Identical to NY3BA's entry at 0x210E with second argument 6: code 0 is Normal and
            // the default, and code 1 is Fast.
            this[OptionItem.PlaySpeedFast] = new Register<PlaySpeedFastType>(PlaySpeedFastType.Normal, new Dictionary<int, PlaySpeedFastType> {
                { 0, PlaySpeedFastType.Normal},
                { 1, PlaySpeedFastType.Fast}
                }, 0x210E, 6, 1);
        }
    }
}
