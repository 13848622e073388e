/*
 * Models the chip-body picker. Each ChipList subclass holds the ChipViewModel entries of one
 * series, and ICBodyViewModel shows those lists with one TabItem per series. Lists and ItemSource
 * are filled in the same order, so one index addresses both a list and its tab, and
 * SelectedTabIndex picks which list answers CurrentChip and ICBody. The series objects, their grid
 * controls and ItemSource are static, so the first instance builds them and later instances share
 * them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Quaneno.QCode.Core.Service;
using System.Windows.Controls;
using Quaneno.QCode.Wpf.View.Option.ICBody;
using System;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using Quaneno.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Option.ICBody
{
    /// <summary>
    /// Wraps one mask ROM: the ID comes from the ROM, and the display name is looked up once from
    /// that ID through ChipBody.GetChipName.
    /// </summary>
    class ChipViewModel : ObservableObject
    {
        public ChipViewModel(IMicronMaskRom micronMaskRom)
        {
            ID = micronMaskRom.Id;
            ICBody = QCode.Core.ChipBody.GetChipName(micronMaskRom.Id);
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        public Brush BackgroundBrush
        {
            get;
            set;
        }

        public virtual string ICBody
        {
            get;
        }

        public MaskRomId ID
        {
            get;
        }

        public override string ToString()
        {
            return ICBody;
        }
    }

    /// <summary>
    /// Base for one series of chips. A subclass supplies the tab header Text and a DefaultID that
    /// is reported while nothing is selected, and it fills Chips through Add so that selection
    /// tracking is hooked up.
    /// </summary>
    abstract class ChipList : ObservableObject
    {
        public abstract string Text
        {
            get;
        }

        public abstract MaskRomId DefaultID
        {
            get;
        }

        public MaskRomId CurrentChip
        {
            get
            {
                return (SelectedItem != null) ?
                        SelectedItem.ID :
                         DefaultID;
            }
            set
            {
                // Each chip's IsSelected is set, true only where the ID matches, and each chip
                // that turns true moves SelectedItem through Chip_PropertyChanged. If no chip
                // matches, all are cleared but SelectedItem keeps its previous chip.
                foreach (var chip in Chips)
                {
                    chip.IsSelected = (chip.ID == value);
                }
            }
        }

        public bool Contains(MaskRomId id)
        {
            return Chips.FirstOrDefault(p => p.ID == id) != null;
        }

        /// <summary>
        /// Raises no change notification; it is set only by Add and Chip_PropertyChanged and never
        /// returns to null once set.
        /// </summary>
        public ChipViewModel SelectedItem
        {
            get;
            set;
        }

        public string ICBody
        {
            get
            {
                return (SelectedItem != null) ?
                        SelectedItem.ICBody :
                        string.Empty;
            }
        }

        public int Count
        {
            get { return Chips.Count; }
        }

        public void Add(ChipViewModel vm)
        {
            // Rows alternate colour by insertion position: the first chip (count 0) is Beige, the
            // second PaleTurquoise, the third Beige again.
            vm.BackgroundBrush = Chips.Count % 2 == 0 ? Brushes.Beige : Brushes.PaleTurquoise;
            // This subscription lets later IsSelected changes update SelectedItem; chips put into
            // Chips directly are not tracked.
            vm.PropertyChanged += Chip_PropertyChanged;
            Chips.Add(vm);

            if (vm.IsSelected)
            {
                SelectedItem = vm;
            }
        }

        private void Chip_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ChipViewModel  vm = sender as ChipViewModel;
            if (vm != null)
            {
                // Only a chip becoming selected updates SelectedItem; a deselection is ignored.
                if (e.PropertyName == "IsSelected" && vm.IsSelected)
                {
                    SelectedItem = vm;
                }
            }
        }

        public ObservableCollection<ChipViewModel> Chips
        {
            get;
        } = new ObservableCollection<ChipViewModel>();
    }

    public class ICBodyViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Property

        /// <summary>
        /// Entry i must match tab i in ItemSource, because CurrentChip, ICBody and ScrollToView
        /// index both by SelectedTabIndex.
        /// </summary>
        private IList<ChipList> Lists
        {
            get;
        } = new List<ChipList>();  // can't change order


        public ICBodyViewModel(ChipService service)
        {
            // A series is created only while its static property is null, so later instances reuse
            // the first series and the service passed to them is not used for it.
            Lists.Add(NY4 = NY4 ?? new NY4Series(service));
            Lists.Add(NY5 = NY5 ?? new NY5Series(service));
            Lists.Add(NY5Q = NY5Q ?? new NY5QSeries(service));
            Lists.Add(NY6 = NY6 ?? new NY6Series(service));
            Lists.Add(VALRATRA = VALRATRA ?? new NY7Series(service));
            Lists.Add(NY9T = NY9T ?? new NY9TSeries(service));
            Lists.Add(NX1 = NX1 ?? new NX1Series(service));
            Lists.Add(NX1EF = NX1EF ?? new NX1EFSeries(service));

            // Built only once; later instances keep the tabs and grid controls made by the first.
            if (ItemSource == null)
            {
                var list = new ObservableCollection<TabItem>()
                {
                    new TabItem() { Header = NY4.Text, Content = (Grid_NY4 = Grid_NY4 ?? new NY4GridControl(){ DataContext = NY4}) },
                    new TabItem() { Header = NY5.Text, Content = (Grid_NY5 = Grid_NY5 ?? new NY5GridControl(){ DataContext = NY5 }) },
                    new TabItem() { Header = NY5Q.Text, Content = (Grid_NY5Q = Grid_NY5Q ?? new NY5GridControl(){ DataContext = NY5Q }) },
                    new TabItem() { Header = NY6.Text, Content = (Grid_NY6 ?? new NY6GridControl() { DataContext = NY6 }) },
                    new TabItem() { Header = VALRATRA.Text, Content = (Grid_VALRATRA = Grid_VALRATRA ?? new NY7GridControl() { DataContext = VALRATRA }) },
                    new TabItem() { Header = NY9T.Text, Content = (Grid_NY9T = Grid_NY9T ?? new NY9TGridControl(){ DataContext = NY9T }) },
                    new TabItem() { Header = NX1.Text, Content = (Grid_NX1 = Grid_NX1 ?? new NX1GridControl(){ DataContext = NX1 }) },
                    new TabItem() { Header = NX1EF.Text, Content = (Grid_NX1EF = Grid_NX1EF ?? new NX1EFGridControl(){ DataContext = NX1EF }) },
                };
                ItemSource = list;
            }
        }

        #region Grid

        internal static NX1EFSeries NX1EF
        {
            get; set;
        }

        internal static NX1EFGridControl Grid_NX1EF
        {
            get; set;
        }

        internal static NX1Series NX1
        {
            get; set;
        }

        internal static NX1GridControl Grid_NX1
        {
            get; set;
        }

        internal static NY9TSeries NY9T
        {
            get; set;
        }

        internal static NY9TGridControl Grid_NY9T
        {
            get; set;
        }

        internal static NY7Series VALRATRA
        {
            get; set;
        }

        internal static NY7GridControl Grid_VALRATRA
        {
            get; set;
        }

        internal static NY6Series NY6
        {
            get; set;
        }

        internal static NY6GridControl Grid_NY6
        {
            get; set;
        }

        internal static NY5QSeries NY5Q
        {
            get; set;
        }

        internal static NY5GridControl Grid_NY5Q
        {
            get; set;
        }

        internal static NY5Series NY5
        {
            get; set;
        }

        internal static NY5GridControl Grid_NY5
        {
            get; set;
        }

        internal static NY4Series NY4
        {
            get; set;
        }

        internal static NY4GridControl Grid_NY4
        {
            get; set;
        }

        public static ObservableCollection<TabItem> ItemSource
        {
            get;
            private set;
        }

        #endregion

        public MaskRomId CurrentChip
        {
            // Reads the list behind the selected tab, which falls back to its DefaultID when it
            // has no selected chip.
            get => Lists[SelectedTabIndex].CurrentChip;
            set
            {
                // Each tab is selected only if its list contains the chip. Example: a chip found
                // only in the list at index 6 selects tab 6, sets that list's CurrentChip and
                // makes SelectedTabIndex 6. A chip found in no list deselects every tab and leaves
                // SelectedTabIndex unchanged; if several lists contain it, the last one sets the
                // index.
                for(int i=0;i<Lists.Count;i++)
                {
                    ItemSource[i].IsSelected = Lists[i].Contains(value);
                    if (ItemSource[i].IsSelected)
                    {
                        Lists[i].CurrentChip = value;
                        SelectedTabIndex = i;
                    }
                }
            }
        }

        public string ICBody
        {
            get => Lists[SelectedTabIndex].ICBody;
        }

        /// <summary>
        /// Always true; it is still raised on each tab change so that bindings re-read it.
        /// </summary>
        public bool EnabledOK
        {
            get => true;
        }

        private int _selectedTabIndex;
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                if (_selectedTabIndex != value)
                {
                    _selectedTabIndex = value;
                    RaisePropertyChanged("SelectedTabIndex");
                    RaisePropertyChanged("EnabledOK");
                }
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Scrolls the grid on the selected tab if that tab's content implements IGridControl; an
        /// empty ItemSource makes this do nothing.
        /// </summary>
        public void ScrollToView()
        {
            if (ItemSource.Count > 0)
            {
                var tabItem = ItemSource[SelectedTabIndex];
                if (tabItem != null)
                {
                    var gridView = tabItem.Content as IGridControl;
                    if (gridView != null)
                    {
                        gridView.ScrollToView();
                    }
                }
            }
        }

        #endregion
    }
}
