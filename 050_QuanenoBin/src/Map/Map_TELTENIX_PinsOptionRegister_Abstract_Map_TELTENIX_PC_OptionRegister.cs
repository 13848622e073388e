/*
 * Adds the port C layer to each PC pin's register after the shared base options: enable and
 * Segment in address 2, key strobe in address 8 and input type in address 5, each placed by
 * offsets from the concrete PC class.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        /// <summary>
        /// Port C layout: address 2 for PORT_EN and Segment, with input-type slots 4 and 5. Segment
        /// reuses PORT_EN's field with opposite polarity, so one stored bit reads as both.
        /// </summary>
        internal abstract class Abstract_Map_TELTENIX_PC_OptionRegister : Abstract_Map_TELTENIX_OptionRegister
        {
            protected abstract int ADDRESS_OFFSET { get; }
            protected abstract int INPUT_TYPE_OFFSET { get; }

            internal Abstract_Map_TELTENIX_PC_OptionRegister()
            {
                Initialization();
            }

            private void Initialization()
            {
                // PC3, for example, has ADDRESS_OFFSET 3, so its enable bit is bit 3 of address 2.
                // Its key-strobe bit is bit 3 of address 8, the same key-strobe bit that PA3, PB3
                // and PD3 use.
                this[OptionItem.PORT_EN] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    valueList: new Dictionary<int, SwitchType>
                    {
                        { 0b0, SwitchType.Disabled },
                        { 0b1, SwitchType.Enabled },
                    }, address: 2, startBit: ADDRESS_OFFSET, length: 1);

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
                }, address: 2, startBit: ADDRESS_OFFSET, length: 1);

                // One input-type bit covers four pins: PC0 to PC3 read bit 4 and PC4 to PC7 read
                // bit 5, where 0 means WeakPullLow and 1 means StrongPullLow.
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
