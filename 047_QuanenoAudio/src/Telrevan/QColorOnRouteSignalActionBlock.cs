/*
 * Extends the color power gauge block with a loop flag and reports its own level type. It reuses
 * the parent's offset, color type and color point fields through BaseUnserialize and
 * BaseSerialize, then adds the loop byte and a fixed three-byte channel before the address.
 * Compare requires the parent's checks to pass and then compares the loop flag.
 */
using Quaneno.Audio.Factory;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Defines the <see cref="QColorOnRouteSignalActionBlock" />.
    /// </summary>
    [Serializable]
    internal class QColorOnRouteSignalActionBlock : QColorPowerGaugeSignalActionBlock
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QColorOnRouteSignalActionBlock"/> class.
        /// </summary>
        /// <param name="offset">The offset<see cref="byte"/></param>
        /// <param name="colorType">The colorType<see cref="ColorType"/></param>
        /// <param name="circlePaletteColorType">The circlePaletteColorType<see cref="CirclePaletteColorType"/></param>
        /// <param name="colorPoints">The colorPoints<see cref="IEnumerable{Point}"/></param>
        /// <param name="loop">The loop<see cref="bool"/></param>
        /// <param name="startAddress">The startAddress<see cref="long"/></param>
        /// <param name="endAddress">The endAddress<see cref="long"/></param>
        /// <param name="channel">The channel<see cref="byte[]"/></param>
        internal QColorOnRouteSignalActionBlock(byte[] offset, ColorType colorType, CirclePaletteColorType circlePaletteColorType, IEnumerable<System.Windows.Point> colorPoints, bool loop, long startAddress, long endAddress, byte[] channel)
            : base(offset, colorType, circlePaletteColorType, colorPoints, startAddress, endAddress, channel)
        {
            // Everything except the loop flag, including copying the color points, is handled by
            // the base constructor.
            this.Loop = loop;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QColorOnRouteSignalActionBlock"/> class.
        /// </summary>
        /// <param name="startAddress">The startAddress<see cref="long"/></param>
        /// <param name="endAddress">The endAddress<see cref="long"/></param>
        internal QColorOnRouteSignalActionBlock(long startAddress, long endAddress)
            : base(startAddress, endAddress)
        {
        }

        /// <summary>
        /// Gets a value indicating whether Loop.
        /// </summary>
        internal bool Loop { get; private set; }

        /// <summary>
        /// Gets the PropertyTexts.
        /// </summary>
        public override List<KeyValuePair<string, string>> PropertyTexts
        {
            get
            {
                var data = base.PropertyTexts.ToList();
                // The loop entry is appended after all parent entries and shows the flag as True
                // or False.
                data.Add(new KeyValuePair<string, string>(TelrevanPropertyFactory.GetText("LOOP"), $"{this.Loop}"));
                return data;
            }
        }

        /// <summary>
        /// Gets the Type.
        /// </summary>
        public override LevelType Type => LevelType.QCOLOR_ONROUTE;

        /// <summary>
        /// The Compare.
        /// </summary>
        /// <param name="other">The other<see cref="ISignalActionBlock"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public override bool Compare(ISignalActionBlock other)
        {
            // A plain power gauge block casts to null here, so it never equals an on-route block.
            var compareTarget = other as QColorOnRouteSignalActionBlock;

            // base.Compare already covers the offsets, both color types and the color points.
            if (!base.Compare(other) || null == compareTarget)
            {
                return false;
            }
            else if (compareTarget.Loop != Loop)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The Unserialize.
        /// </summary>
        /// <param name="reader">The reader<see cref="BinaryReader"/>.</param>
        /// <param name="infoChunk">The infoChunk<see cref="RiffChunk"/>.</param>
        /// <param name="version">The version<see cref="Version"/>.</param>
        public override void Unserialize(BinaryReader reader, RiffChunk infoChunk, Version version)
        {
            // The order must mirror Serialize: type, shared color fields, loop byte, channel, then
            // address. The parent's Unserialize is not called, because the loop byte sits between
            // the color fields and the channel.
            base.ReadType(reader);
            base.BaseUnserialize(reader);

            // Any nonzero byte reads as true.
            this.Loop = 0 != reader.ReadByte();

            if (version.Minor > 0)
            {
                // Exactly three channel bytes are read, and only when version.Minor is above zero;
                // otherwise the three-byte default stays.
                base.Channel = reader.ReadBytes(3);
            }

            ReadAddress(reader, version);
        }

        /// <summary>
        /// The Serialize.
        /// </summary>
        /// <param name="writer">The writer<see cref="RiffFileWriter"/>.</param>
        /// <returns>The <see cref="long"/>.</returns>
        public override long Serialize(RiffFileWriter writer)
        {
            // Exactly three channel bytes are written, so Channel must hold at least three bytes.
            return WriteType(writer) +
                   BaseSerialize(writer) +
                   writer.WriteValue8(this.Loop) +
                   writer.Write(Channel, 0, 3) +
                   WriteAddress(writer);
        }
    }
}
