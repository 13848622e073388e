/*
 * Describes a named item with a length and an array of LED channels. Slot 0 of the array is always
 * LedChannel.Unset, and the given channel names follow it in order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Explorer.Models
{
    public class VioModel
    {
        public VioModel(string name, int len, IEnumerable<string> channelNames)
        {
            Name = name;
            Length = len;
            if (channelNames == null || !channelNames.Any())
            {
                Channels = new[] { LedChannel.Unset };
            }
            else
            {
                // Example: names ["R","G"] give [Unset, R with index 0, G with index 1]. Null or
                // empty names give just [Unset].
                Channels = new LedChannel[channelNames.Count() + 1];

                Channels[0] = LedChannel.Unset;
                var c = 1;
                foreach (var n in channelNames)
                {
                    Channels[c] = new LedChannel(n, c - 1);
                    c++;
                }
            }
        }

        public string Name { get; private set; }
        public int Length { get; private set; }
        public LedChannel[] Channels { get; private set; }

        public override int GetHashCode()
        {
            // The hash uses Name only. Equals is not overridden here, so equality stays by
            // reference.
            return this.Name.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// A shared placeholder named "Mute", with length 0 and only the Unset channel.
        /// </summary>
        public static readonly VioModel Unset = new VioModel("Mute", 0, null);
    }
}
