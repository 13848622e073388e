/*
 * Builds selectable lists of chips, grouped by series, for binding in WPF. Each concrete list
 * calls Initialize from its constructor. Initialize walks ApplicationSetting.Filter and hands each
 * visible entry of that series, with a brush parsed from the entry's background string, to the
 * subclass's Add. Selection is stored only in each item's IsSelected flag, and CurrentChip,
 * SelectedItem and ICBody scan the collection to read it.
 */
using GalaSoft.MvvmLight;
using Quaneno.Core;
using Quaneno.QFan.Wpf.Core;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.ViewModel.ICBody
{
    internal class ChipViewModel : ViewModelBase
    {
        public ChipViewModel(IMicronMaskRom micronMaskRom)
        {
            ID = micronMaskRom.Id;
            // The display text is the id's string form passed through a resource helper that all
            // chip items share.
            ICBody = ResourceHelper.Replace(micronMaskRom.Id.ToString());
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Notification is raised only on a real change, so the CurrentChip setter notifies
                // just the items whose state flips.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }
        public Brush BackgroundBrush { get; set; }
        public virtual string ICBody { get; }
        public MaskRomId ID { get; }

        private static Globalization.ResourceModeHelper ResourceHelper { get; } = new Globalization.ResourceModeHelper();
        private bool _isSelected = false;
    }
    internal abstract class ChipList : ObservableCollection<ChipViewModel>
    {
        public abstract string Text { get; }
        public abstract bool Contains(MaskRomId id);
        public abstract MaskRomId DefaultID { get; }

        protected abstract void Add(MaskRomId id, Brush background);

        public MaskRomId CurrentChip
        {
            get
            {
                if (SelectedItem != null)
                {
                    return SelectedItem.ID;
                }

                // With nothing selected, the getter falls back to DefaultID even though no item
                // carries it. That happens when the default was filtered out or a set value
                // matched no item.
                return DefaultID;
            }

            set
            {
                // Every item is rewritten, so the previous selection is cleared. An id that is not
                // in the list leaves nothing selected.
                foreach (ChipViewModel item in this)
                {
                    item.IsSelected = (item.ID == value);
                }
            }
        }
        public ChipViewModel SelectedItem
        {
            get
            {
                // If several items are flagged, the first one found wins.
                foreach (ChipViewModel item in this)
                {
                    if (item.IsSelected)
                    {
                        return item;
                    }
                }

                return null;
            }
        }
        public string ICBody
        {
            get
            {
                if (SelectedItem != null)
                {
                    return SelectedItem.ICBody;
                }
                return string.Empty;
            }
        }

        protected void Initialize(string series)
        {
            var convertor = new BrushConverter();
            foreach (var item in ApplicationSetting.Filter)
            {
                if (item.Value.Visible && item.Value.Series == series)
                {
                    this.Add(item.Key, (Brush)convertor.ConvertFromString(item.Value.Background));
                }
            }
        }
    }
}
