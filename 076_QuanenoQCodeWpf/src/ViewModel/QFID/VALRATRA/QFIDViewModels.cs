/*
 * View models for the QFID dialogs. GroupViewModel is the shared tag-group row, with a bindable
 * Count and a Mode cell whose choices each subclass sets. NY7QFIDViewModel picks reader pins from
 * an IoPinManager in its constructor and builds Groups when QFIDGroups is assigned.
 * QFIDStateViewModel builds one state page per group and forwards the project's path collections
 * to a single PathEditorViewModel that every page shares.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.DirectKey;
using Quaneno.QCode.Wpf.ViewModel.QFID.NX1;
using Quaneno.QCode.Wpf.ViewModel.StateEditor;

namespace Quaneno.QCode.Wpf.ViewModel.QFID.VALRATRA
{
    /// <summary>
    /// One QFID tag group: how it is used and how many tags it holds.
    /// </summary>
    abstract class GroupViewModel : ViewModelBase
    {
        private int _count;

        /// <summary>
        /// A plain property: it is set in the object initializer and never raises PropertyChanged.
        /// </summary>
        public string Label { get; set; }

        public int Count
        {
            get => _count;
            set
            {
                if (_count != value)
                {
                    _count = value;
                    RaisePropertyChanged(nameof(Count));
                }
            }
        }

        /// <summary>
        /// Read-only and created with the row, so Options and Current are set on the cell itself;
        /// each subclass fills Options in its constructor.
        /// </summary>
        public CellViewModel<QFIDGroupMode> Mode { get; } = new CellViewModel<QFIDGroupMode>();
    }

    class NY7GroupViewModel : GroupViewModel
    {
        public NY7GroupViewModel()
        {
            Mode.Options = new[] { QFIDGroupMode.Disable, QFIDGroupMode.ID, QFIDGroupMode.IDAndInput, QFIDGroupMode.IDAndOutput };
        }
    }

    /// <summary>
    /// The QFID option of VALRATRA chips: reader pins, debounce, carrier, slow scan, VID/PID and
    /// the tag groups. Pins not set yet default to the first free candidates.
    /// </summary>
    class NY7QFIDViewModel : ViewModelBase
    {
        private bool _enabled;
        private bool _slowGapEnabled;
        private bool _enabledVIDPID;

        public NY7QFIDViewModel(IoPinManager manager)
        {
            // One candidate list serves RX, EN and Slow, all drawn from the RFID_RX-capable pins.
            Pins = manager.GetPinsByCapability(IOPinUsedType.RFID_RX);
            var rx = manager.GetPins(IOPinUsedType.RFID_RX).FirstOrDefault();
            var en = manager.GetPins(IOPinUsedType.RFIDEnable).FirstOrDefault();
            var slow = manager.GetPins(IOPinUsedType.QFID_DE).FirstOrDefault();
            // Defaults are chosen in the order RX, EN, Slow, and each pick is written back into rx
            // or en to keep the next pick off it. Example: nothing stored and Pins P4, P5, P6 give
            // RX P4, EN P5, Slow P6; with only two candidates, Slow stays null. A stored pin is
            // kept even when it is not a candidate.
            RX = rx ?? (rx = Pins.FirstOrDefault());
            EN = en ?? (en = Pins.FirstOrDefault(p => !p.Equals(rx)));
            Slow = slow ?? Pins.FirstOrDefault(p => !p.Equals(rx) && !p.Equals(en));
        }

        public IList<IoPin> Pins { get; }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    RaisePropertyChanged(nameof(Enabled));
                }
            }
        }

        /// <summary>
        /// Plain properties such as Debounce, CarrierFreq, SlowGap, VID and PID raise no
        /// PropertyChanged, so a view won't see later changes to them.
        /// </summary>
        public int Debounce { get; set; }

        public int CarrierFreq { get; set; }

        public bool SlowGapEnabled
        {
            get => _slowGapEnabled;
            set
            {
                if (_slowGapEnabled != value)
                {
                    _slowGapEnabled = value;
                    RaisePropertyChanged(nameof(SlowGapEnabled));
                }
            }
        }

        public int SlowGap { get; set; }

        public bool Enabled_VIDPID
        {
            get => _enabledVIDPID;
            set
            {
                if (_enabledVIDPID != value)
                {
                    _enabledVIDPID = value;
                    RaisePropertyChanged(nameof(Enabled_VIDPID));
                }
            }
        }

        public int VID { get; set; }

        public int PID { get; set; }

        public IoPin RX { get; set; }

        public IoPin EN { get; set; }

        public IoPin Slow { get; set; }

        public ObservableCollection<GroupViewModel> Groups { get; } = new ObservableCollection<GroupViewModel>();

        /// <summary>
        /// One group view model for each group of the project, in group order.
        /// </summary>
        public IDictionary<int, QFIDGroupDataSet> QFIDGroups
        {
            set
            {
                Groups.Clear();
                foreach (var group in value.OrderBy(g => g.Key))
                {
                    // Keys are written as they are, so a dictionary keyed 1 and 2 gives 'Group 1'
                    // and 'Group 2'; Count takes the group's tag total.
                    var vm = new NY7GroupViewModel { Label = string.Format("Group {0}", group.Key), Count = group.Value.Tags };
                    vm.Mode.Current = group.Value.Mode;
                    Groups.Add(vm);
                }
            }
        }
    }

    /// <summary>
    /// The state tables of the QFID groups, one page each: a column for every tag of the group,
    /// a row for every state; the path lists beside them are the project's paths.
    /// </summary>
    class QFIDStateViewModel : ViewModelBase, IOState.IPathEditable
    {
        /// <summary>
        /// One path editor serves every page; SelectedTabIndex never touches it, so switching tabs
        /// does not change which paths are shown.
        /// </summary>
        private readonly PathEditorViewModel _path = new PathEditorViewModel();
        private int _selectedTabIndex;

        public QFIDStateViewModel(IDictionary<int, QFIDGroupDataSet> groups)
        {
            // Pages follow ascending group key, so Items[i] matches the i-th smallest key rather
            // than key i: keys 1 and 3 give Items[0] for 1 and Items[1] for 3.
            foreach (var group in groups.OrderBy(g => g.Key))
            {
                // Column keys run Tag1 to TagN for a group of N tags. A group with 0 tags gets an
                // empty key list, and a negative count makes Enumerable.Range throw
                // ArgumentOutOfRangeException.
                var keys = Enumerable.Range(1, group.Value.Tags).Select(i => string.Format("Tag{0}", i)).ToList();
                // CreateGroup is virtual and called from this constructor, so an override runs
                // while the subclass is still unconstructed.
                var model = CreateGroup(keys);
                // Each page is filled with its group's saved state before it joins Items.
                model.Initialize(group.Value.State);
                Items.Add(model);
            }
        }

        protected virtual GroupModel CreateGroup(IList<string> keys) => new GroupModel(keys);

        public IList<IGroupModel> Items { get; } = new List<IGroupModel>();

        public IPathEditor PathModel => _path;

        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set
            {
                if (_selectedTabIndex != value)
                {
                    _selectedTabIndex = value;
                    RaisePropertyChanged(nameof(SelectedTabIndex));
                }
            }
        }

        public IEnumerable<string> ReservePaths
        {
            // Read and written straight through to the path editor; nothing is stored here.
            get => _path.ReservePathes;
            set => _path.ReservePathes = value;
        }

        public PathCollection Pathes
        {
            // Write-only. Pathes fills the foreground layer and the Background setters fill the
            // three background layers; each converts through CreateQCPath, and null clears the
            // layer instead of converting.
            set => _path.Foreground = value == null ? null : _path.CreateQCPath(value);
        }

        public PathCollection Background1s
        {
            set => _path.Background1 = value == null ? null : _path.CreateQCPath(value);
        }

        public PathCollection Background2s
        {
            set => _path.Background2 = value == null ? null : _path.CreateQCPath(value);
        }

        public PathCollection Background3s
        {
            set => _path.Background3 = value == null ? null : _path.CreateQCPath(value);
        }
    }
}
