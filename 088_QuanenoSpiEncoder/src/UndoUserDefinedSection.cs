/*
 * Snapshot of a user-defined section: path, virtual-path flag, alignment, padding and last write
 * time. CompareTo gives a field-by-field order, and Compare checks whether a live section still
 * has the same values.
 */
using System;
using Quaneno.SpiEncoder.Core;

namespace Quaneno.SpiEncoder
{
    internal class UndoUserDefinedSection : IComparable<UndoUserDefinedSection>
    {
        internal UndoUserDefinedSection(Abstract_UserDefined_Section<UserDefined_Section> section)
        {
            FilePath = section.Path.Value;
            IsVirtualPath = section.IsVirtualPath;
            Alignment = section.Alignment.Value;
            Padding = section.Padding.Value;
            LastWriteTime = section.LastWriteTime;
        }

        internal string FilePath { get; }
        internal bool IsVirtualPath { get; }
        internal int Alignment { get; }
        internal int Padding { get; }
        internal DateTime LastWriteTime { get; }

        /// <summary>
        /// Example: with equal paths, IsVirtualPath false against true returns a negative value
        /// before Alignment is looked at; LastWriteTime decides only when all four earlier fields
        /// match.
        /// </summary>
        public int CompareTo(UndoUserDefinedSection other)
        {
            if (this == other) return 0;
            if (other == null) return 1;
            var fileNameCompare = string.Compare(FilePath, other.FilePath, StringComparison.Ordinal);
            if (fileNameCompare != 0) return fileNameCompare;
            var isVirtualPathCompare = IsVirtualPath.CompareTo(other.IsVirtualPath);
            if (isVirtualPathCompare != 0) return isVirtualPathCompare;
            var offsetValueCompare = Alignment.CompareTo(other.Alignment);
            if (offsetValueCompare != 0) return offsetValueCompare;
            var offsetValueCompare2 = Padding.CompareTo(other.Padding);
            if (offsetValueCompare2 != 0) return offsetValueCompare2;
            return LastWriteTime.CompareTo(other.LastWriteTime);
        }

        internal bool Compare(Abstract_UserDefined_Section<UserDefined_Section> section)
        {
            // All five values must match; LastWriteTime is compared by Ticks, so a change in the
            // file time alone makes the result false.
            if (section.Path.Value == FilePath && section.IsVirtualPath == IsVirtualPath &&
                section.Alignment.Value == Alignment
                && section.Padding.Value == Padding && section.LastWriteTime.Ticks == LastWriteTime.Ticks)
                return true;

            return false;
        }
    }
}
