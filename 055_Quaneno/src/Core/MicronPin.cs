/*
 * Base for a pin located by port and feet that carries the list of functions it can take on; the
 * ROM classes ask Supports to choose default pin types. Clone gives each copy its own function
 * list, so AddFunction on one leaves the other unchanged.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Core
{
    public abstract class MicronPin : ICloneable
    {
        private List<MicronPinFunction> functions = new List<MicronPinFunction>();

        internal MicronPin(MicronPort port, int feet)
        {
            Port = port;
            Feet = feet;
        }

		public MicronPort Port { get; internal set; }

        public int Feet { get; internal set; }

        public virtual bool Supports(MicronPinFunction function)
        {
            return functions.Contains(function);
        }

        internal void AddFunction(MicronPinFunction function)
        {
            functions.Add(function);
        }

        public override string ToString()
        {
            // Formats the pin as the port name, a dot and the feet number.
            return string.Format("{0}.{1}", Port, Feet);
        }

        public object Clone()
        {
            var pin = (MicronPin)MemberwiseClone();
            pin.functions = new List<MicronPinFunction>(functions);
            return pin;
        }
    }
}
