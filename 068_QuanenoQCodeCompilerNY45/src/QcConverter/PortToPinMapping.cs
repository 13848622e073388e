/*
 * Groups the target body's pins by port and answers which pins belong to a named port. A body that
 * is not an IMicronMaskRom leaves the table empty, so every lookup returns no pins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Resources;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;

using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax.Transform;

using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services.details;
using Quaneno.QCode.Compiler.NY45.QcConverter.ToIxbeZo;
using Quaneno.QCode.Compiler.QcConverter;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    internal class PortToPinMapping : Quaneno.QCode.Syntax.Transform.IPortToPinMapping
    {
        private Dictionary<string,IEnumerable<PinName>> pins = new Dictionary<string, IEnumerable<PinName>>();
        public PortToPinMapping(IMaskRom body)
        {
            if (!(body is IMicronMaskRom)) {return;}

            foreach(var item in ((body as IMicronMaskRom).Pins).GroupBy(o=>o.Port) ) {
                // Keys are the port's enum name in lower case, for example port B becomes "b".
                var portstr = item.Key.ToString().ToLower();
                var names = new List<PinName>();
                names.AddRange(item.Select(o=>PinName.Get(o.Port,o.Feet)));
                pins[portstr] = names;
            }
        }

        public IEnumerable<PinName> GetFrom(string port){
            var portstr = port.ToLower();
            // Lower-casing both sides makes the lookup case-insensitive, and an unknown port gives
            // an empty array rather than null.
            return pins.ContainsKey(portstr)?pins[portstr] : new PinName[]{};
        }
    }
}
