/*
 * Describes one pin's use together with free-form arguments and an enabled flag.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Core
{
    public class PinProperty
    {
        public IOPinUsedType Capability { get; set; } = IOPinUsedType.GpioMask;

        private IOPinUsedType _value;

        public IOPinUsedType Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    // The new value is masked by Capability, so flags the pin cannot take are
                    // dropped. With the default GpioMask only its bits survive.
                    _value = Capability & value;
                }
            }
        }

        public Dictionary<string, object> Arguments { get; } = new Dictionary<string, object>();

        public bool Enabled { get; set; } = true;
    }
}
