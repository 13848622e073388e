/*
 * Wraps one pin of a bin file. PinMode is read as a ConnectedType, and the display name is built
 * once and then cached. For six pin types the name is checked against an AsicPinIoOnly rule with
 * input mode, using the pin and its owning file. When that rule holds, the name loses its first
 * letter O.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

using Quaneno.Chips.Asics;
using Quaneno.Bin.Html.Core.RuleCondition;
namespace Quaneno.Bin.Html.Core.BinWarp
{
    class Ny1Pin : AbstractPin
    {
        /// <summary>
        /// Owning file wrapper, kept only to hand to the rule check in GetPinName.
        /// </summary>
        IBinFileWarp _binfile;
        PinType _pinType;
        Quaneno.Bin.Core.IOption _p;
        public Ny1Pin(IBinFileWarp binfile, PinType pinType, IOption pin)
            : base(pinType, pin)
        {
            _binfile = binfile;
            _pinType = pinType;
            _p = pin;
        }
        public override IResult GetOption(Quaneno.Bin.Core.OptionItem option)
        {
            switch (option)
            {
                case OptionItem.PinMode:
                    return GetFileOption<ConnectedType>(option);
                default:
                    return base.GetOption(option);
            }
        }
        /// <summary>
        /// Cache for GetFullName, null until the first call. If GetPinName returns null, nothing is
        /// cached and the name is rebuilt on every call.
        /// </summary>
        string _name;
        public override string GetFullName()
        {
            if (_name == null)
            {
                _name = GetPinName();
            }
            return _name;
        }
        private string GetPinName()
        {
            // Gives the index passed to AsicPinIoOnly. P7_IO1 and P8_IO1 map to 5 and 6, so the
            // index is the position in this table and not the pin number.
            var dict = new Dictionary<PinType, int>() 
            { 
                {PinType.P1_IO1, 1},
                {PinType.P2_IO1, 2},
                {PinType.P3_IO1,3},
                {PinType.P4_IO1,4},
                {PinType.P7_IO1, 5},
                {PinType.P8_IO1,6}
            };

            string name = GetOption(OptionItem.PinName).GetText();
            // Pin types missing from the table keep the raw PinName text and skip the rule check.
            if (!dict.ContainsKey(_pinType)) return name;

            AsicPinIoOnly isApplyRule = new AsicPinIoOnly(dict[_pinType], AsicPortModeType.In);
            if (isApplyRule.True(this, _binfile))
            {
                // For an input-only pin, the first "O" is dropped from the name, so "IO" becomes
                // "I"; names with no "O" stay as they are.
                int index = name.IndexOf("O");
                if (index != -1)
                    name = name.Remove(index, 1);
            }

            return name;
        }
    }
}
