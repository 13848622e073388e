/*
 * Reads a curve action made of sample/level points and a polyline flag, and prints both. Clone
 * gives the copy its own point list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Quaneno.Audio.Telrevan;

namespace Quaneno.Quick_IO.Core
{
    internal class SCurverGeneralplusAction : AbstractGeneralplusAction
    {
        public override GeneralplusActionType Type => GeneralplusActionType.SCurver;

        internal List<Point> Points { get; private set; } = new List<Point>();

        internal bool Polyline { get; private set; }

        /// <summary>
        /// Layout after the base fields: 4 skipped bytes, the flag as UInt16, the point count as
        /// UInt16, then an Int32 sample and a UInt16 level for each point.
        /// </summary>
        public override void Serialize(BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);
            binaryReader.ReadBytes(4);
            // Any nonzero value counts as true.
            Polyline = binaryReader.ReadUInt16() != 0;
            Points.Clear();
            int countOfPoints = binaryReader.ReadUInt16();

            for (var index = 0; index < countOfPoints; ++index)
            {
                int sample = binaryReader.ReadInt32();
                ushort level = binaryReader.ReadUInt16();
                // X holds the sample position and Y holds the level.
                Points.Add(new Point(sample, level));
            }
        }

        public override string ToString()
        {
            List<string> strings = new List<string>
            {
                $"    Polyline : {Polyline}",
                $"    Points : {Points.Count}"
            };

            foreach (Point i in Points)
            {
                strings.Add(
                    $"        X : {i.X}, Y : {i.Y}"
                );
            }

            return $"{base.ToString()}\n{string.Join("\n", strings)}";
        }

        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key)
        {
        }

        public override object Clone()
        {
            SCurverGeneralplusAction newAction = (SCurverGeneralplusAction)base.Clone();
            // Point is a struct, so copying the list gives the clone points that are fully
            // separate from this action's.
            newAction.Points = new List<Point>(Points);
            return newAction;
        }
    }
}
