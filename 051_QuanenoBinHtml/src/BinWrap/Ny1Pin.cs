/*
 * Pin wrapper for NY1 chips. It reads OPT_YVXOF as a ConnectType and builds a display name from
 * the pin's IO_NO option text. For IO1 to IO4, O2B and O3B, that name loses its first "I" when
 * When.AsicPinIoOnly reports the pin as output-only.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.BinWrap
{
    class Ny1Pin : AbstractPin
    {
        readonly IBinFileWrap _binfile;
        readonly PinType _pinType;
        readonly IOption _p;
        string _name;

        public Ny1Pin(IBinFileWrap binfile, PinType pinType, IOption pin) : base(pinType, pin)
        {
            _binfile = binfile;
            _pinType = pinType;
            _p = pin;
        }

        public override string GetFullName()
        {
            // The name is built once and cached in _name. If GetPinName returns null, it is
            // computed again on the next call.
            return _name ?? (_name = GetPinName());
        }

        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.OPT_YVXOF:
                    return GetFileOption<ConnectType>(option);
                default:
                    return base.GetOption(option);
            }
        }

        string GetPinName()
        {
            // The map turns a pin type into the ASIC port index that When.AsicPinIoOnly expects,
            // from 1 for IO1 up to 6 for O3B.
            var pinTypeMap = new Dictionary<PinType, int>
            {
                [PinType.IO1] = 1,
                [PinType.IO2] = 2,
                [PinType.IO3] = 3,
                [PinType.IO4] = 4,
                [PinType.O2B] = 5,
                [PinType.O3B] = 6,
            };


            var name = GetOption(OptionItem.IO_NO).GetText();

            // Pin types outside the map keep the IO_NO text unchanged.
            if (!pinTypeMap.ContainsKey(_pinType))
            {
                return name;
            }

            if(When
                .AsicPinIoOnly(pinTypeMap[_pinType], Quaneno.Core.AsicPortModeType.Output)
                .True(this, _binfile))
            {
                // Only the first ordinal "I" is dropped. If the text were "IO3", the result would
                // be "O3"; text without an "I" is left alone.
                var pos = name.IndexOf("I", System.StringComparison.Ordinal);
                if (pos != -1)
                {
                    name = name.Remove(pos, 1);
                }
            }

            return name;
        }
    }
}
