using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Syntax.Transform;

namespace Quaneno.QCode.Syntax.Transform
{
    /// <summary>
    /// Simple pin remapping service
    /// </summary>
    internal class SimplePinRemappingService : IPinRemappingService
    {
        /// <summary>Mapping per transform</summary>
        private readonly Dictionary<PinName, PinName> transformMap = new Dictionary<PinName, PinName>();

        /// <summary>
        /// Nothing in this class adds to this list; callers fill it in, and the interface view
        /// below returns the same list instead of a copy.
        /// </summary>
        public List<PinName> NotUsedPinAfterConvert = new List<PinName>();

        /// <summary>
        /// Store mapping
        /// </summary>
        public IEnumerable<Tuple<PinName, PinName>> Mappings
        {
            get
            {
                // Built lazily from the dictionary, so it reflects later Add calls and has no
                // guaranteed order.
                return transformMap.Select(o => new Tuple<PinName, PinName>(o.Key, o.Value));
            }
        }

        /// <summary>
        /// Add new mapping to map instance
        /// </summary>
        /// <param name="source">Source Pin</param>
        /// <param name="destination">Destination Pin</param>
        public void Add(PinName source, PinName destination)
        {
            // The indexer is used so a repeated source pin replaces its earlier destination rather
            // than throwing.
            transformMap[source] = destination;
        }

        /// <summary>
        /// Add new mapping to map instance
        /// </summary>
        /// <param name="sourcePort">Source Port</param>
        /// <param name="sourceFeet">Source Feet</param>
        /// <param name="destinationPort">Destination Port</param>
        /// <param name="destinationFeet">Destination Feet</param>
        public void Add(Quaneno.Core.MicronPort sourcePort, int sourceFeet, Quaneno.Core.MicronPort destinationPort, int destinationFeet)
        {
            Add(PinName.Get(sourcePort, sourceFeet), PinName.Get(destinationPort, destinationFeet));
        }

        IEnumerable<PinName> IPinRemappingService.NotUsedPinAfterConvert
        {
            get
            {
                return this.NotUsedPinAfterConvert;
            }
        }

        PinName IPinRemappingService.GetRemappingPin(PinName originalPin)
        {
            PinName destPin;
            // Pins with no mapping pass through unchanged, so callers can run every pin through
            // this without checking first.
            if (transformMap.TryGetValue(originalPin, out destPin))
            {
                return destPin;
            }
            return originalPin;
        }

        bool IPinRemappingService.IsPinNeedRemapping(PinName pin)
        {
            return transformMap.ContainsKey(pin);
        }
    }
}
