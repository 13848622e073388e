/*
 * Builds a tabbed chip picker. Each chip series is paired with its own grid control, and only
 * series with at least one entry get a tab. Tabs are added to Lists and ItemSource at the same
 * position, so SelectedTabIndex indexes both. CurrentChip reads the chip from the selected tab's
 * list, and setting it finds the list holding the chip and switches to that tab. OKCommand closes
 * the dialog with a true result.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.Core;
using Quaneno.QFan.Wpf.ViewModel.ICBody;

namespace Quaneno.QFan.Wpf.View.ICBody
{
    class ICBodyViewModel : ViewModelBase
    {
        private int _selectedTabIndex;

        private NY4GridControl NY4Grid { get; } = new NY4GridControl { DataContext = NY4 };
        /// <summary>
        /// The series are static, so every instance of this view model shares them and a chip set
        /// on a list stays set across instances.
        /// </summary>
        private static NY4Series NY4 { get; } = new NY4Series();
        private NY5GridControl NY5Grid { get; } = new NY5GridControl { DataContext = NY5 };
        private static NY5Series NY5 { get; } = new NY5Series();
        private NY5GridControl NY5QGrid { get; } = new NY5GridControl { DataContext = NY5Q };
        private static NY5QSeries NY5Q { get; } = new NY5QSeries();
        private NY8GridControl NY8Grid { get; } = new NY8GridControl { DataContext = NY8 };
        private static NY8Series NY8 { get; } = new NY8Series();
        private NX1GridControl NX1Grid { get; } = new NX1GridControl { DataContext = NX1 };
        private static NX1Series NX1 { get; } = new NX1Series();
        private NX1EFGridControl NX1EFGrid { get; } = new NX1EFGridControl { DataContext = NX1EF };
        private static NX1EFSeries NX1EF { get; } = new NX1EFSeries();

        internal IList<ChipList> Lists { get; } = new List<ChipList>();
        public ObservableCollection<TabItem> ItemSource { get; } = new ObservableCollection<TabItem>();

        public ICBodyViewModel()
        {
            Add(NY4, NY4Grid);
            Add(NY5, NY5Grid);
            Add(NY5Q, NY5QGrid);
            Add(NY8, NY8Grid);
            Add(NX1, NX1Grid);
            Add(NX1EF, NX1EFGrid);
        }

        void Add(ChipList list, Control control)
        {
            // Empty series are skipped, so a tab's index need not match declaration order: if NY4
            // is empty, tab 0 shows NY5.
            if (list.Count > 0)
            {
                Lists.Add(list);
                var item = new TabItem { Header = list.Text, Content = control };
                ItemSource.Add(item);
            }
        }
        public MaskRomId CurrentChip
        {
            get
            {
                // With no lists added, this indexing throws.
                return Lists[SelectedTabIndex].CurrentChip;
            }
            set
            {
                // The loop does not stop at the first match, so every list containing the chip
                // gets it, and the last such list's tab is selected. An unknown chip changes
                // nothing.
                for (var i = 0; i < Lists.Count; i++)
                {
                    if (Lists[i].Contains(value))
                    {
                        Lists[i].CurrentChip = value;
                        SelectedTabIndex = i;
                    }
                }
            }
        }

        public bool EnabledOK => true;
        public int SelectedTabIndex
        {
            get
            {
                return _selectedTabIndex;
            }
            set
            {
                if (_selectedTabIndex != value)
                {
                    _selectedTabIndex = value;
                    RaisePropertyChanged(nameof(SelectedTabIndex));
                    RaisePropertyChanged(nameof(EnabledOK));
                }
            }
        }

        public void ScrollToView()
        {
            // Compares by reference; only the NY5 tab scrolls, and the other tabs do nothing.
            if (Lists[SelectedTabIndex] == NY5)
            {
                NY5Grid.ScrollToView();
            }
        }

        private ICommand _OKCommand;
        public ICommand OKCommand => _OKCommand ?? (_OKCommand = new RelayCommand<Window>(OK));

        /// <summary>
        /// Setting DialogResult closes a window shown with ShowDialog.
        /// </summary>
        void OK(Window w)
        {
            w.DialogResult = true;
        }
    }
}
