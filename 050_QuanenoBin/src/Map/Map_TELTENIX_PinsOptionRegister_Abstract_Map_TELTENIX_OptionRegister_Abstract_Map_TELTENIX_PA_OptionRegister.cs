/*
 * Adds the port A layer to each PA pin's register after the shared base options: enable,
 * key-strobe and input-type options, placed by two offsets that each concrete PA class supplies.
 * The enable bits sit in address 0, one bit per pin.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister
    {
        internal abstract class Abstract_Map_TELTENIX_PA_OptionRegister : Abstract_Map_TELTENIX_OptionRegister
        {
            /// <summary>
            /// Bit position of this pin in the enable and key-strobe addresses; PA0 to PA7 use 0 to
            /// 7.
            /// </summary>
            protected abstract int ADDRESS_OFFSET { get; }
            protected abstract int INPUT_TYPE_OFFSET { get; }

            internal Abstract_Map_TELTENIX_PA_OptionRegister()
            {
                // Reads the abstract offsets while the base constructor is still running. This
                // works because the derived classes set them with auto-property initializers,
                // which run before any base constructor; offsets assigned in a derived constructor
                // body would read as 0 here.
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
                    }, address: 0, startBit: ADDRESS_OFFSET, length: 1);

                // KeyStrobe uses address 8 for every port, so the same ADDRESS_OFFSET on ports A to D
                // lands on one shared slot.
                this[OptionItem.KeyStrobe] = new Register<SwitchType>(
                        SwitchType.Disabled,
                        valueList: new Dictionary<int, SwitchType>
                        {
                            { 0b0, SwitchType.Disabled },
                            { 0b1, SwitchType.Enabled },
                        }, address: 8, startBit: ADDRESS_OFFSET, length: 1);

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
