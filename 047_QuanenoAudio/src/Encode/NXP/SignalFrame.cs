/*
 * Pairs a channel byte with a data byte; both are plain settable properties.
 */
#region

using Quaneno.Audio.Encode.Util;

#endregion

namespace Quaneno.Audio.Encode.NXP
{
    internal class SignalFrame
    {
        public byte Channel { get; set; }

        public byte Data { get; set; }
    }
}
