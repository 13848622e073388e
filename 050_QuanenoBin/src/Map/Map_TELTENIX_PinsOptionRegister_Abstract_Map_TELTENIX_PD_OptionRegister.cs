/*
 * Adds the port D layer to each PD pin's register on top of the shared base options: enable and
 * Segment in address 3, key strobe in address 8 and input type in address 5, each placed by
 * offsets from the concrete PD class.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        /// <summary>
        /// Port D layout: address 3 for PORT_EN and Segment, with input-type slots 6 and 7. Segment
        /// shares PORT_EN's field with opposite polarity, as on ports B and C.
        /// </summary>
        internal abstract class Abstract_Map_TELTENIX_PD_OptionRegister : Abstract_Map_TELTENIX_OptionRegister
        {
            protected abstract int ADDRESS_OFFSET { get; }
            protected abstract int INPUT_TYPE_OFFSET { get; }

            internal Abstract_Map_TELTENIX_PD_OptionRegister()
            {
                // Runs inside the constructor, so the offsets it reads must come from
                // auto-property initializers in the derived class, which run before this
                // constructor. A value set later in a derived constructor body would not yet be
                // visible here.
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
                    }, address: 3, startBit: ADDRESS_OFFSET, length: 1);

                this[OptionItem.KeyStrobe] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    valueList: new Dictionary<int, SwitchType>
                    {
                        { 0b0, SwitchType.Disabled },
                        { 0b1, SwitchType.Enabled },
                    }, address: 8, startBit: ADDRESS_OFFSET, length: 1);

                this[OptionItem.Segment] = new Register<SwitchType>(
                SwitchType.Disabled,
                valueList: new Dictionary<int, SwitchType>
                {
                    { 0b0, SwitchType.Enabled },
                    { 0b1, SwitchType.Disabled },
                }, address: 3, startBit: ADDRESS_OFFSET, length: 1);

                // PD0 to PD3 share bit 6 and PD4 to PD7 share bit 7, so one pin's input type is
                // the same field as that of its three neighbours. The default given is
                // StrongPullLow.
                this[OptionItem.PinInputType] = new Register<PinInputType>(
                        PinInputType.StrongPullLow,
                        valueList: new Dictionary<int, PinInputType>
                        {
                            { 0b0, PinInputType.WeakPullLow },
                            { 0b1, PinInputType.StrongPullLow },
                        }, address: 5, startBit: INPUT_TYPE_OFFSET, length: 1);
            }
        }
    }
}
