/*
 * Holds a chip's IO counts together with its pin list and the list of all output channel pin
 * names.
 */
namespace Quaneno.NorriTec.Core.Data
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class IO
    {
        public int ChannelNumber { get; private set; }

        public int IoNumber { get; set; }

        public int OutputNumber { get; set; }

        /// <summary>
        /// Alias for ChannelNumber. Because that setter is private, outside code sets the channel
        /// count through this property.
        /// </summary>
        public int TotalNumber
        {
            get
            {
                return ChannelNumber;
            }
            set
            {
                ChannelNumber = value;
            }
        }

        public List<Pin> Pins { get; set; } = new List<Pin>();

        public List<PinNames> AllOutputsChannel{ get; set; } = new List<PinNames>();
    }
}
