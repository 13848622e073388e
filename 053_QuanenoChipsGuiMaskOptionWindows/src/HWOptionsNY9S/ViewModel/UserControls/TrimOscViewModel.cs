/*
 * Holds the trim offset texts and the selected position for binding. The owner keeps a parallel
 * enum list in the same order, so this index also selects the trim setting written on save.
 */
using System.Collections.Generic;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9S.ViewModel.UserControls
{
    /// <summary>
    /// ユーザーコントロールのビューモデル
    /// </summary>
    public class TrimOscViewModel : ViewModelBase
    {
        private List<TrimOffsetItem> _trimOptions;
        private int _selectedTrimIndex;

        public List<TrimOffsetItem> TrimOptions
        {
            get { return _trimOptions; }
            set
            {
                // Unlike SelectedTrimIndex, this setter notifies on every assignment, even when
                // the same list is assigned again.
                _trimOptions = value;
                RaisePropertyChanged();
            }
        }

        public int SelectedTrimIndex
        {
            get { return _selectedTrimIndex; }
            set
            {
                if (_selectedTrimIndex != value)
                {
                    _selectedTrimIndex = value;
                    RaisePropertyChanged();
                }
            }
        }
    }
}
