/*
 * Holds a read-only copy of an LED strip section's settings, taken at construction, so an earlier
 * state can be compared or ordered later. CompareTo orders snapshots field by field, and Compare
 * checks a live section for an exact match, comparing times by ticks.
 */
using System;
using System.IO;
using Quaneno.Action;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Tools;


namespace Quaneno.SpiEncoder
{
    internal class UndoLEDStripSection : IComparable<UndoLEDStripSection>
    {
        internal UndoLEDStripSection(LEDStrip_Section section)
        {
            FilePath = section.Path.Value;
            IsVirtualPath = section.IsVirtualPath;
            Format = section.Format.Value;
            FileColorOrder = section.FileColorOrder.Value;
            Alignment = section.Alignment.Value;
            Padding = section.Padding.Value;
            LastWriteTime = section.LastWriteTime;
        }

        internal string FilePath { get; }
        internal bool IsVirtualPath { get; }
        internal ActionEncodingLEDStripFormat Format { get; }
        internal ActionEncodingColorOrder FileColorOrder { get; }
        internal int Alignment { get; }
        internal int Padding { get; }
        internal DateTime LastWriteTime { get; }

        /// <summary>
        /// Orders by ordinal file path, then the virtual flag with false first, then format, color
        /// order, alignment, padding and last write time; the first field that differs decides. A
        /// null other sorts before this one. For example, equal paths with IsVirtualPath false and
        /// true give -1.
        /// </summary>
        public int CompareTo(UndoLEDStripSection other)
        {
            if (ReferenceEquals(this, other))
                return 0;

            if (other is null)
                return 1;

            int result = string.Compare(FilePath, other.FilePath, StringComparison.Ordinal);

            if (result != 0)
                return result;

            result = IsVirtualPath.CompareTo(other.IsVirtualPath);

            if (result != 0)
                return result;

            result = Format.CompareTo(other.Format);

            if (result != 0)
                return result;

            result = FileColorOrder.CompareTo(other.FileColorOrder);

            if (result != 0)
                return result;

            result = Alignment.CompareTo(other.Alignment);

            if (result != 0)
                return result;

            result = Padding.CompareTo(other.Padding);

            return result != 0 ? result : LastWriteTime.CompareTo(other.LastWriteTime);
        }

        /// <summary>
        /// Returns true only when every stored field equals the live section's value, with the
        /// write time matched to the tick.
        /// </summary>
        internal bool Compare(LEDStrip_Section section)
        {
            return section.Path.Value == FilePath &&
                   section.IsVirtualPath == IsVirtualPath &&
                   section.Format.Value == Format &&
                   section.FileColorOrder.Value == FileColorOrder &&
                   section.Alignment.Value == Alignment &&
                   section.Padding.Value == Padding &&
                   section.LastWriteTime.Ticks == LastWriteTime.Ticks;
        }
    }
}
