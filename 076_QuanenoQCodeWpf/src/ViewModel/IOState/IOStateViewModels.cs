using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.StateEditor;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.ViewModel.IOState
{
    /// <summary>
    /// The input and output state tables of the I/O state dialog; SelectedTabIndex picks the page
    /// that opens first.
    /// </summary>
    class IOStateViewModel : ViewModelBase
    {
        private int _selectedTabIndex;

        public string Title { get; set; } = "Q-Code";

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

        public InputStateViewModel Input { get; set; }

        public OutputStateViewModel Output { get; set; }
    }

    /// <summary>
    /// The input state table: one column per input (key), one row per state, each cell naming the
    /// path a falling and rising edge go to; the path lists edited beside it are the project's
    /// foreground and background paths.
    /// </summary>
    class InputStateViewModel : ViewModelBase, IStateEditable, IPathEditable
    {
        private readonly StateEditorViewModel _state;
        private readonly PathEditorViewModel _path = new PathEditorViewModel();

        public InputStateViewModel(IEnumerable<string> inputs)
        {
            _state = new StateEditorViewModel(inputs);
        }

        public IStateEditor StateModel => _state;

        public IPathEditor PathModel => _path;

        public string DefaultStateName
        {
            get => _state.DefaultStateName;
            set => _state.DefaultStateName = value;
        }

        /// <summary>
        /// Paths offered but not to be renamed, such as PowerOn.
        /// </summary>
        public IEnumerable<string> ReservePaths
        {
            get => _path.ReservePathes;
            set => _path.ReservePathes = value;
        }

        public IEnumerable<IState<InputState>> States
        {
            set => _state.Initialize(value);
        }

        public PathCollection Pathes
        {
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

    /// <summary>
    /// The output state table: one column per output pin, one row per state, each cell holding
    /// one of the signals of SignalArray.
    /// </summary>
    class OutputStateViewModel : ViewModelBase, IStateEditable
    {
        private readonly StateEditorViewModel _state;

        public OutputStateViewModel(IEnumerable<string> outputs)
        {
            _state = new StateEditorViewModel(outputs);
        }

        public IStateEditor StateModel => _state;

        public string DefaultStateName
        {
            get => _state.DefaultStateName;
            set => _state.DefaultStateName = value;
        }

        /// <summary>
        /// The values an output cell can take.
        /// </summary>
        public IList<string> SignalArray { get; set; } = new List<string>();

        public IEnumerable<IState<OutputState>> States
        {
            set => _state.Initialize(value);
        }

        /// <summary>
        /// Loads the stored states as the signal list shows them: with actions enabled an action
        /// file label is offered only as its kind (Action, Interrupt), otherwise by its label.
        /// </summary>
        public void SetStates(IEnumerable<IState<OutputState>> states, bool actionEnable)
        {
            foreach (var state in states)
            {
                var row = new List<object> { state.Name };
                for (int i = 0; i < _state.KeyCount; i++)
                {
                    if (i < state.Pathes.Count)
                    {
                        var path = state.Pathes[i];
                        row.Add(actionEnable && path.Name != null ? path.Value.GetDescription() : path.ToString());
                    }
                    else
                    {
                        row.Add("X");
                    }
                }
                _state.Table.Rows.Add(row.ToArray());
            }
        }
    }
}
