/*
 * Contract for a change-notifying control that holds a nullable byte, a ByteAction, highlight,
 * selection, read-only and internal-change flags, and a Clear method.
 */
using System;
using System.ComponentModel;

namespace Quaneno.Gui.Wpf.Core
{
    interface IByteControl : INotifyPropertyChanged
    {
        ByteAction Action { get; set; }
        Nullable<byte> Byte { get; set; }
        bool IsHighLight { get; set; }
        bool IsSelected { get; set; }
        bool ReadOnlyMode { get; set; }
        bool InternalChange { get; set; }
        void Clear();
    }
}
