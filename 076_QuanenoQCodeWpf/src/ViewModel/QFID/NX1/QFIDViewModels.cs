/*
 * View models for the NX1 QFID dialogs. QFIDViewModel reads pin candidates and current assignments
 * from an IoPinManager once, in its constructor, and rebuilds Groups whenever QFIDGroups is
 * assigned. NX1GroupViewModel fixes the mode choices, and NX1QFIDStateViewModel reuses the shared
 * state view model with NX1GroupModel pages.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.QFID.VALRATRA;

namespace Quaneno.QCode.Wpf.ViewModel.QFID.NX1
{
    class NX1GroupViewModel : GroupViewModel
    {
        public NX1GroupViewModel()
        {
            // NotUsed takes the place that Disable has in NY7GroupViewModel; the other three
            // choices match.
            Mode.Options = new[] { QFIDGroupMode.NotUsed, QFIDGroupMode.ID, QFIDGroupMode.IDAndInput, QFIDGroupMode.IDAndOutput };
        }
    }

    /// <summary>
    /// The QFID option of NX1 chips: TX, RX and enable pins, detect and leave debounce, carrier,
    /// timer, VID/PID and the tag groups. Pins not set yet default to the first free candidates.
    /// </summary>
    class QFIDViewModel : ViewModelBase
    {
        private bool _enabled;
        private bool _enabledVIDPID;

        public QFIDViewModel(IoPinManager manager)
        {
            // TX candidates are the PWM-capable pins, while RX and EN share the RFID_RX-capable
            // list.
            TXPins = manager.GetPinsByCapability(IOPinUsedType.PWM);
            Pins = manager.GetPinsByCapability(IOPinUsedType.RFID_RX);
            var tx = manager.GetPins(IOPinUsedType.RFID_TX).FirstOrDefault();
            var rx = manager.GetPins(IOPinUsedType.RFID_RX).FirstOrDefault();
            var en = manager.GetPins(IOPinUsedType.RFIDEnable).FirstOrDefault();
            // Defaults are picked in the order TX, RX, EN, and each pick is written back into tx
            // or rx so the next pick avoids it. Example: with nothing stored, TXPins P1 and Pins
            // P1, P2, P3 give TX P1, RX P2, EN P3. A stored pin is kept even if it is not a
            // candidate, and a pin stays null when no candidate remains.
            TX = tx ?? (tx = TXPins.FirstOrDefault());
            RX = rx ?? (rx = Pins.FirstOrDefault(p => !p.Equals(tx)));
            EN = en ?? Pins.FirstOrDefault(p => !p.Equals(tx) && !p.Equals(rx));
        }

        public IList<IoPin> TXPins { get; }

        public IList<IoPin> Pins { get; }

        /// <summary>
        /// Whether the carrier can come from PWM timer A.
        /// </summary>
        public bool SupportPWMA { get; set; }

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
        /// Plain auto-properties such as this one raise no PropertyChanged; only Enabled and
        /// Enabled_VIDPID notify.
        /// </summary>
        public int Debounce { get; set; }

        public int DetectDebounce { get; set; }

        public int LeaveDebounce { get; set; }

        public int CarrierFreq { get; set; }

        public ActionTimer Timer { get; set; }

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

        public IoPin TX { get; set; }

        public IoPin RX { get; set; }

        public IoPin EN { get; set; }

        public ObservableCollection<GroupViewModel> Groups { get; } = new ObservableCollection<GroupViewModel>();

        public IDictionary<int, QFIDGroupDataSet> QFIDGroups
        {
            set
            {
                // Each assignment replaces every group, and since there is no getter the
                // dictionary itself is not kept. Groups come out in ascending key order, so keys 2
                // and 0 give 'Group 0' then 'Group 2'.
                Groups.Clear();
                foreach (var group in value.OrderBy(g => g.Key))
                {
                    var vm = new NX1GroupViewModel { Label = string.Format("Group {0}", group.Key), Count = group.Value.Tags };
                    vm.Mode.Current = group.Value.Mode;
                    Groups.Add(vm);
                }
            }
        }
    }

    /// <summary>
    /// The NX1 state tables: a state's paths are chosen from the path lists, not typed.
    /// </summary>
    class NX1QFIDStateViewModel : QFIDStateViewModel
    {
        public NX1QFIDStateViewModel(IDictionary<int, QFIDGroupDataSet> groups) : base(groups)
        {
        }

        /// <summary>
        /// The base constructor calls this override, before this class's own constructor body runs.
        /// </summary>
        protected override GroupModel CreateGroup(IList<string> keys) => new NX1GroupModel(keys);
    }
}
