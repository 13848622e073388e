/*
 * Pairs a channel's collection of event-code states with its patch map; ToString reports the state
 * count and appends the conversion patch only when one is set.
 */
using Quaneno.Md2FileConverter.Core;

namespace Quaneno.Md2FileConverter.Conversions
{
    internal class ConversionChannelInfo
    {

        public EventCodeStateCollection EventStates { get; } = new EventCodeStateCollection();

        public PatchMap PatchMap { get; set; } = new PatchMap(null, null);

        public override string ToString()
        {
            return $"EventStates Count: {EventStates.Count}{(PatchMap.ConversionPatch != null ? $", {PatchMap.ConversionPatch}" : string.Empty)}";
        }
    }
}
