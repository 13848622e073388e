using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        /// <summary>
        /// Options shared by every pin, set before any port-specific entries. Derived classes add
        /// to the same indexer, so reusing one of these OptionItem keys there replaces the shared
        /// entry rather than adding a second one.
        /// </summary>
        internal abstract class Abstract_Map_TELTENIX_OptionRegister : BaseOptionRegister
        {
            internal Abstract_Map_TELTENIX_OptionRegister()
            {
                // Inverted polarity: a stored 0 means Enabled and 1 means Disabled. Keep the map
                // as written when reading or writing this bit.
                this[OptionItem.External_OscillatorClock] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0b0, SwitchType.Enabled },
                        { 0b1, SwitchType.Disabled },
                    }, address: 15, 0, 1);

                // Interrupt and InterruptInputType use identical address, start bit and length, so they
                // read the same two-bit field in two ways. Any nonzero value counts as Enabled,
                // and the exact value then selects the input type.
                this[OptionItem.Interrupt] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    valueList: new Dictionary<int, SwitchType>
                    {
                        { 0b00, SwitchType.Disabled },
                        { 0b01, SwitchType.Enabled },
                        { 0b10, SwitchType.Enabled },
                        { 0b11, SwitchType.Enabled },
                    }, address: 7, startBit: 0, length: 2);

                // Four-way decode of the same field as Interrupt: 00 Disabled, 01 Floating, 10
                // WeakPullLow, 11 StrongPullLow. Changing its location without moving Interrupt
                // splits the pair.
                this[OptionItem.InterruptInputType] = new Register<PinInputType>(
                    PinInputType.StrongPullLow, 
                    valueList: new Dictionary<int, PinInputType>
                    {
                        { 0b00, PinInputType.Disabled },
                        { 0b01, PinInputType.Floating },
                        { 0b10, PinInputType.WeakPullLow },
                        { 0b11, PinInputType.StrongPullLow },
                    }, address: 7, startBit: 0, length: 2);

                // Paired with ResetInputType in the same way Interrupt pairs with
                // InterruptInputType, at start bit 2 instead of 0. Values 01, 10 and 11 all count as
                // Enabled.
                this[OptionItem.Reset] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    valueList: new Dictionary<int, SwitchType>
                    {
                        { 0b00, SwitchType.Disabled },
                        { 0b01, SwitchType.Enabled },
                        { 0b10, SwitchType.Enabled },
                        { 0b11, SwitchType.Enabled },
                    }, address: 7, startBit: 2, length: 2);

                // Must keep the same address, start bit and length as Reset so the two views stay on
                // one field.
                this[OptionItem.ResetInputType] = new Register<PinInputType>(
                    PinInputType.StrongPullLow,
                    valueList: new Dictionary<int, PinInputType>
                    {
                        { 0b00, PinInputType.Disabled },
                        { 0b01, PinInputType.Floating },
                        { 0b10, PinInputType.WeakPullLow },
                        { 0b11, PinInputType.StrongPullLow },
                    }, address: 7, startBit: 2, length: 2);

                // Only 00 and 01 are mapped, although this option shares address 11 and start bit 2
                // with no other option shown here.
                this[OptionItem.Rfc] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    valueList: new Dictionary<int, SwitchType>
                    {
                        { 0b00, SwitchType.Disabled },
                        { 0b01, SwitchType.Enabled },
                    }, address: 11, startBit: 2, length: 1);

                this[OptionItem.Adc] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    valueList: new Dictionary<int, SwitchType>
                    {
                        { 0b0, SwitchType.Disabled },
                        { 0b1, SwitchType.Enabled },
                    }, address: 16, startBit: 7, length: 1);

                this[OptionItem.IrTxCurrent] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    valueList: new Dictionary<int, SwitchType>
                    {
                        { 0b0, SwitchType.Disabled },
                        { 0b1, SwitchType.Enabled },
                    }, address: 6, startBit: 6, length: 1);

                this[OptionItem.Spi] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    valueList: new Dictionary<int, SwitchType>
                    {
                        { 0b0, SwitchType.Disabled },
                        { 0b1, SwitchType.Enabled },
                    }, address: 11, startBit: 3, length: 1);

                // EL, Spi, Rfc, Nfc and NfcMonitor all use address 11, each at a distinct start bit
                // from 1 to 6.
                this[OptionItem.EL] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    valueList: new Dictionary<int, SwitchType>
                    {
                        { 0b0, SwitchType.Disabled },
                        { 0b1, SwitchType.Enabled },
                    }, address: 11, startBit: 1, length: 1);

                // Inverted polarity, unlike its neighbour NfcMonitor: a stored 0 means Enabled.
                this[OptionItem.Nfc] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    valueList: new Dictionary<int, SwitchType>
                    {
                        { 0b1, SwitchType.Disabled },
                        { 0b0, SwitchType.Enabled },
                    }, address: 11, startBit: 5, length: 1);

                this[OptionItem.NfcMonitor] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    valueList: new Dictionary<int, SwitchType>
                    {
                        { 0b0, SwitchType.Disabled },
                        { 0b1, SwitchType.Enabled },
                    }, address: 11, startBit: 6, length: 1);
            }
        }
    }
}
