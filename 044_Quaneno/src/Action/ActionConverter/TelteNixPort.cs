/*
 * Models a named port whose constructor fills its pin list with eight new pins, each with a null
 * channel.
 */
using System.Collections.Generic;
using Quaneno.Action.Core;
using Quaneno.Core;

namespace Quaneno.Action.ActionConverter
{
    public class TelteNixPort
    {
        public string Name { get; set; } = string.Empty;

        public TelteNixPort()
        {
            Pins = new List<TelteNixPin>();

            for (int i = 0; i < 8; i++)
            {
                var pin = new TelteNixPin();
                Pins.Add(pin);
            }
        }

        /// <summary>
        /// The public setter lets callers replace the list, so eight pins is not guaranteed.
        /// </summary>
        public List<TelteNixPin> Pins { get; set; }
    }
}
