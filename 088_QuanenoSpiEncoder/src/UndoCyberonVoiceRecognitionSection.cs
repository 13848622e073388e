/*
 * Captures a snapshot of a voice recognition section's settings: path, virtual-path flag, adapt
 * switch, alignment, padding and last write time. CompareTo orders snapshots field by field, and
 * Compare tests whether a live section still matches the snapshot.
 */
using System;
using Quaneno.SpiEncoder.Core;

namespace Quaneno.SpiEncoder
{
    internal class UndoCyberonVoiceRecognitionSection : IComparable<UndoCyberonVoiceRecognitionSection>
    {
        /// <summary>
        /// Reads the Value of each option wrapper into read-only properties, so the snapshot keeps
        /// these values even if the wrappers change later.
        /// </summary>
        internal UndoCyberonVoiceRecognitionSection(CyberonVoiceRecognition_Section section)
        {
            FilePath = section.Path.Value;
            IsVirtualPath = section.IsVirtualPath;
            Adapt = section.VRAdapt.Value;
            Alignment = section.Alignment.Value;
            Padding = section.Padding.Value;
            LastWriteTime = section.LastWriteTime;
        }

        internal string FilePath { get; }
        internal bool IsVirtualPath { get; }
        internal Quaneno.Bin.Core.Options.SwitchType Adapt { get; }
        internal int Alignment { get; }
        internal int Padding { get; }
        internal DateTime LastWriteTime { get; }

        /// <summary>
        /// Orders by FilePath (ordinal), then IsVirtualPath (false first), Adapt, Alignment,
        /// Padding and LastWriteTime; the first difference decides. A null other sorts before this
        /// one.
        /// </summary>
        public int CompareTo(UndoCyberonVoiceRecognitionSection other)
        {
            if (this == other) return 0;
            if (other == null) return 1;
            var fileNameCompare = string.Compare(FilePath, other.FilePath, StringComparison.Ordinal);
            if (fileNameCompare != 0) return fileNameCompare;
            var isVirtualPathCompare = IsVirtualPath.CompareTo(other.IsVirtualPath);
            if (isVirtualPathCompare != 0) return isVirtualPathCompare;
            var adaptCompare = Adapt.CompareTo(other.Adapt);
            if (adaptCompare != 0) return adaptCompare;
            var offsetValueCompare = Alignment.CompareTo(other.Alignment);
            if (offsetValueCompare != 0) return offsetValueCompare;
            var offsetValueCompare2 = Padding.CompareTo(other.Padding);
            if (offsetValueCompare2 != 0) return offsetValueCompare2;
            return LastWriteTime.CompareTo(other.LastWriteTime);
        }

        internal bool Compare(CyberonVoiceRecognition_Section section)
        {
            // Compares LastWriteTime by Ticks, so DateTimeKind is ignored; the string == is
            // ordinal and case-sensitive.
            if (section.Path.Value == FilePath && section.IsVirtualPath == IsVirtualPath &&
                section.VRAdapt.Value == Adapt && section.Alignment.Value == Alignment &&
                section.Padding.Value == Padding && section.LastWriteTime.Ticks == LastWriteTime.Ticks)
                return true;

            return false;
        }
    }
}
