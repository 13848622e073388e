/*
 * Holds state for a list of T records: the current V element, its last selection change paired
 * with a V, a got-focus pass counter and the records.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Quaneno.SpiEncoder.Core;

namespace Quaneno.SpiEncoder.Gui
{
    #region 步亞杅砃ㄛRecordViewModel
    public class RecordViewModel<T, V> : NotifyData
    {
        internal V Element { get; set; }
        internal Tuple<V, SelectionChangedEventArgs> SelectionChangedEventArgs { get; set; }
        internal int PassGotFocusCount { get; set; } = 0;
        internal List<T> Record { get; set; } = new List<T>();
    }
    #endregion
}
