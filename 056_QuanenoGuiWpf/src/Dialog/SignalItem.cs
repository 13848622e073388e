/*
 * Represents one signal row in the CSV import dialog: whether it is selected, its one-based
 * number, its points and its chosen replacement label. Every setter raises a change notification
 * only when the value actually differs, so repeated assignments do not refresh bindings.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.Wpf.Dialog
{
    public class SignalItem : ObservableObject
    {
        #region 屬性

        /// <summary>
        /// Starts true, so every signal is imported unless the user clears it.
        /// </summary>
        private bool _isSelected = true;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
        private int _number = 0;
        public int Number
        {
            get { return _number; }
            set
            {
                if (_number == value)
                    return;
                _number = value;
                RaisePropertyChanged(nameof(Number));
            }
        }
        /// <summary>
        /// Compared by reference: replacing the list notifies, but editing the current one does
        /// not.
        /// </summary>
        private List<System.Drawing.Point> _points = new List<System.Drawing.Point>();
        public List<System.Drawing.Point> Points
        {
            get { return _points; }
            set
            {
                if (_points == value)
                    return;
                _points = value;
                RaisePropertyChanged(nameof(Points));
            }
        }
        /// <summary>
        /// The view model gives every item the same collection, so a label added there appears in
        /// all rows.
        /// </summary>
        private ObservableCollection<string> _replaceLabels;
        public ObservableCollection<string> ReplaceLabels
        {
            get { return _replaceLabels; }
            set
            {
                if (_replaceLabels == value)
                    return;
                _replaceLabels = value;
                RaisePropertyChanged(nameof(ReplaceLabels));
            }
        }
        /// <summary>
        /// Starts empty, though the view model always sets a value from the label list.
        /// </summary>
        private string _replaceLabel = string.Empty;
        public string ReplaceLabel
        {
            get { return _replaceLabel; }
            set
            {
                if (_replaceLabel == value)
                    return;
                _replaceLabel = value;
                RaisePropertyChanged(nameof(ReplaceLabel));
            }
        }

        #endregion
    }
}
