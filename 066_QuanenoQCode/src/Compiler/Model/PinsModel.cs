using System.Collections;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// A list of pins given as one option value, in the order written.
    /// </summary>
    internal class PinsModel : IEnumerable<PinModel>
    {
        private readonly List<PinModel> pins = new List<PinModel>();

        public ITextLocation Location { get; set; }

        public void AddPin(PinModel pin)
        {
            this.pins.Add(pin);
        }

        public IEnumerator<PinModel> GetEnumerator()
        {
            return this.pins.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
