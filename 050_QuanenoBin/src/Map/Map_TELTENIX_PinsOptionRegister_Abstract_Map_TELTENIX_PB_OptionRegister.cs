/*
 * Adds the port B layer to each PB pin's register after the shared base options: enable,
 * key-strobe, PWM, BUZEN, Segment, input-type and buzzer options, with the per-pin ones placed by
 * two offsets from the concrete PB class. Enable and its three inverted views live in address 1,
 * key strobe in address 8 and input type in address 5.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        /// <summary>
        /// Port B layout. Input-type slots continue after port A's at 2 and 3. PORT_EN, PWM, BUZEN
        /// and Segment all use address 1 at the same start bit. PORT_EN treats 1 as Enabled, while the
        /// other three treat 0 as Enabled, so one stored bit reads opposite ways.
        /// </summary>
        internal abstract class Abstract_Map_TELTENIX_PB_OptionRegister : Abstract_Map_TELTENIX_OptionRegister
        {
            protected abstract int ADDRESS_OFFSET { get; }
            protected abstract int INPUT_TYPE_OFFSET { get; }

            /// <summary>
            /// Each option goes in under its own key, and none of these keys is used by the base
            /// options, so no base entry is overwritten. The offsets are already set when
            /// Initialization reads them, because derived auto-property initializers run before
            /// base constructors.
            /// </summary>
            internal Abstract_Map_TELTENIX_PB_OptionRegister()
            {
                Initialization();
            }

            private void Initialization()
            {
                this[OptionItem.PORT_EN] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    valueList: new Dictionary<int, SwitchType>
                    {
                        { 0b0, SwitchType.Disabled },
                        { 0b1, SwitchType.Enabled },
                    }, address: 1, startBit: ADDRESS_OFFSET, length: 1);

                this[OptionItem.KeyStrobe] = new Register<SwitchType>(
                SwitchType.Disabled,
                valueList: new Dictionary<int, SwitchType>
                {
                    { 0b0, SwitchType.Disabled },
                    { 0b1, SwitchType.Enabled },
                }, address: 8, startBit: ADDRESS_OFFSET, length: 1);

                // For PB5, bit 5 of address 1 stored as 1 reads as PORT_EN Enabled and PWM
                // Disabled, and stored as 0 it reads as PORT_EN Disabled and PWM Enabled. These
                // four options read the same bit, so they cannot hold values independent of one
                // another.
                this[OptionItem.PWM] = new Register<SwitchType>(
                SwitchType.Disabled,
                valueList: new Dictionary<int, SwitchType>
                {
                    { 0b0, SwitchType.Enabled },
                    { 0b1, SwitchType.Disabled },
                }, address: 1, startBit: ADDRESS_OFFSET, length: 1);

                this[OptionItem.BUZEN] = new Register<SwitchType>(
                SwitchType.Disabled,
                valueList: new Dictionary<int, SwitchType>
                {
                    { 0b0, SwitchType.Enabled },
                    { 0b1, SwitchType.Disabled },
                }, address: 1, startBit: ADDRESS_OFFSET, length: 1);

                // The default for PORT_EN, PWM, BUZEN and Segment is Disabled in every case.
                // Disabled is stored as 0 for PORT_EN but as 1 for the other three, so the four
                // defaults do not name one stored bit value.
                this[OptionItem.Segment] = new Register<SwitchType>(
                SwitchType.Disabled,
                valueList: new Dictionary<int, SwitchType>
                {
                    { 0b0, SwitchType.Enabled },
                    { 0b1, SwitchType.Disabled },
                }, address: 1, startBit: ADDRESS_OFFSET, length: 1);

                this[OptionItem.PinInputType] = new Register<PinInputType>(
                        PinInputType.StrongPullLow,
                        valueList: new Dictionary<int, PinInputType>
                        {
                            { 0b0, PinInputType.WeakPullLow },
                            { 0b1, PinInputType.StrongPullLow },
                        }, address: 5, startBit: INPUT_TYPE_OFFSET, length: 1);

                // Fixed at start bit 7 rather than ADDRESS_OFFSET, so every port B pin maps this
                // option to the same location.
                this[OptionItem.BuzzerBarOutputPin] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    valueList: new Dictionary<int, SwitchType>
                    {
                        { 0b0, SwitchType.Disabled },
                        { 0b1, SwitchType.Enabled },
                    }, address: 10, startBit: 7, length: 1);
            }
        }
    }
}
