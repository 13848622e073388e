namespace Quaneno.QCode.Compiler.Model
{
    using System.Collections.Generic;
    using System;

    /// <summary>
    /// Io expander pin mapping.
    /// </summary>
    internal class IoExpanderPinMapping
    {
        /// <summary>
        /// All pin's list.
        /// </summary>
        public readonly List<PinName> AllPins = new List<PinName>(); 

        /// <summary>
        /// Direct input pins.
        /// </summary>
        public readonly List<PinName> DirectInputPins = new List<PinName>();

        /// <summary>
        /// Direct output pins.
        /// </summary>
        public readonly List<PinName> DirectOutputPins = new List<PinName>();

        /// <summary>
        /// Pins.
        /// </summary>
        public readonly List<Pin> Pins = new List<Pin>();

        /// <summary>
        /// Matrix output pins.
        /// </summary>
        public readonly List<PinName> MatrixOutputPins = new List<PinName>();

        /// <summary>
        /// Matrix input pins.
        /// </summary>
        public readonly List<PinName> MatrixInputPins = new List<PinName>();

        /// <summary>
        /// Iterate the matrix pin mapping.
        /// </summary>
        public IEnumerable<Tuple<PinName, PinName>> MatrixPins
        {
            // Yields every output and input pair, outputs in the outer loop: with 2 outputs and 3
            // inputs this gives 6 pairs, all three inputs for the first output before the second.
            get
            {
                foreach (var op in this.MatrixOutputPins)
                {
                    foreach (var ip in this.MatrixInputPins)
                    {
                        // Evaluated lazily, so changes to the two lists show up on the next
                        // enumeration; an empty list on either side gives no pairs.
                        yield return Tuple.Create(op, ip);
                    }
                }
            }
        }
    }

}
