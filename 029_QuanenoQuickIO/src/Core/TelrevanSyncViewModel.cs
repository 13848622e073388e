/*
 * View model for one sync entry in a shared list, holding rate, on/off status, colour, group and a
 * gamma curve as option objects. Gamma is edited in a session. Iinitialization copies Gamma node
 * by node into EditGamma and opens the session, and the dialog works on EditGamma. Verify copies
 * EditGamma back into Gamma and closes the session, Cancel closes it without touching Gamma, and
 * Reset puts EditGamma back to its two default nodes. Each nested command class wraps one of these
 * private steps. The status, colour and gamma-adjust commands do nothing while Enabled is false.
 * Label and the dialog title both use this entry's 1-based position in Syncs.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Core
{
    public class TelrevanSyncViewModel : NotifyData
    {
        public UndoBaseOption<int> Rate { get; } = new UndoBaseOption<int>(80, true);

        public UndoBaseOption<bool> Status { get; } = new UndoBaseOption<bool>(false, true);

        public UndoBaseOption<SolidColorBrush> Color { get; } = new UndoBaseOption<SolidColorBrush>(Brushes.Red, true);

        /// <summary>
        /// The group choices are "-" followed by "1" to "11", with "-" selected by default.
        /// </summary>
        public UndoListOption<string> Group { get; } = new UndoListOption<string>("-", true, new[] {
            "-",
            "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11"
        });

        /// <summary>
        /// Gamma starts with the two nodes (0,0) and (100,100), and Reset restores EditGamma to
        /// those same two nodes.
        /// </summary>
        public UndoBaseOption<ObservableCollection<TelrevanNode>> Gamma { get; } = new UndoBaseOption<ObservableCollection<TelrevanNode>>(new ObservableCollection<TelrevanNode>(new[] {
            new TelrevanNode(0,0),
            new TelrevanNode(100,100)
        }), true);

        /// <summary>
        /// EditGamma is a separate collection from Gamma. The gamma dialog edits this copy, so
        /// Gamma changes only when Verify runs.
        /// </summary>
        public BaseOption<ObservableCollection<TelrevanNode>> EditGamma { get; } = new BaseOption<ObservableCollection<TelrevanNode>> (new ObservableCollection<TelrevanNode>(new[] {
            new TelrevanNode(0,0),
            new TelrevanNode(100,100)
        }), true);

        protected bool _enabled = true;

        /// <summary>
        /// True from Iinitialization until Verify or Cancel. Both of those do nothing when it is
        /// false, so a second Verify cannot copy EditGamma over Gamma again.
        /// </summary>
        protected bool IsIinitialization { get; private set; }

        public event System.Action<TelrevanSyncViewModel> EnabledChanged;

        /// <summary>
        /// The same collection is shared by every sync entry, so IndexOf gives this entry's
        /// position for Label and the dialog title.
        /// </summary>
        protected ObservableCollection<TelrevanSyncViewModel> Syncs { get; }

        internal TelrevanSyncViewModel(ObservableCollection<TelrevanSyncViewModel> syncs)
        {
            Syncs = syncs;
        }

        private void StatusChange()
        {
            Status.Value = !Status.Value;
        }

        private void Cancel()
        {
            if (!IsIinitialization)
                return;
            IsIinitialization = false;
        }

        private void Verify()
        {
            if (!IsIinitialization)
                return;
            var nodes = new ObservableCollection<TelrevanNode>();
            foreach (var node in EditGamma.Value)
            {
                // Each node is copied through its Clone into a new collection, so Gamma and
                // EditGamma never share a collection object.
                nodes.Add(node.Clone());
            }
            // A whole new collection is assigned, not edited in place, so the option's Value
            // setter sees a different reference.
            Gamma.Value = nodes;
            IsIinitialization = false;
        }

        private void Reset()
        {
            // Only the working copy is reset. Gamma keeps its curve unless the user then verifies.
            EditGamma.Value = new ObservableCollection<TelrevanNode>(new[] {
                new TelrevanNode(0,0),
                new TelrevanNode(100,100)
            });
        }

        internal void Iinitialization()
        {
            // The session flag is set before copying, so Verify or Cancel issued from the dialog
            // finds an open session.
            IsIinitialization = true;
            var nodes = new ObservableCollection<TelrevanNode>();
            foreach (var node in Gamma.Value)
            {
                nodes.Add(node.Clone());
            }
            EditGamma.Value = nodes;
        }

        private void ColorChange()
        {
            // Cycles Red to Lime to Blue and back to Red, comparing brushes through
            // GuiFactory.SolidColorBrushCompare. A colour outside these three is left unchanged.
            if (GuiFactory.SolidColorBrushCompare(Color.Value, Brushes.Red))
            {
                Color.Value = Brushes.Lime;
            }
            else if (GuiFactory.SolidColorBrushCompare(Color.Value, Brushes.Lime))
            {
                Color.Value = Brushes.Blue;
            }
            else if (GuiFactory.SolidColorBrushCompare(Color.Value, Brushes.Blue))
            {
                Color.Value = Brushes.Red;
            }
        }

        /// <summary>
        /// Positions are shown from 1: index 0 gives "Q1". An entry not in Syncs gets IndexOf -1
        /// and shows "Q0".
        /// </summary>
        public string Label => string.Format("Q{0}", Syncs.IndexOf(this) + 1);

        public virtual bool Enabled
        {
            get => _enabled;
            set
            {
                // Assigning the current value returns early, so neither PropertyChanged nor
                // EnabledChanged fires.
                if (_enabled == value)
                    return;
                _enabled = value;
                OnEnabledChanged();
            }
        }

        public class TelrevanSyncStatusChangeCommand : ICommands
        {
            private readonly TelrevanSyncViewModel _telrevanSyncViewModel;

            public TelrevanSyncStatusChangeCommand(TelrevanSyncViewModel telrevanSyncViewModel)
            {
                _telrevanSyncViewModel = telrevanSyncViewModel;
            }

            public override void Execute(object parameter)
            {
                if (_telrevanSyncViewModel is null)
                    return;
                if (_telrevanSyncViewModel.Enabled)
                {
                    _telrevanSyncViewModel.StatusChange();
                }
            }
        }

        public class TelrevanSyncColorChangeCommand : ICommands
        {
            private readonly TelrevanSyncViewModel _telrevanSyncViewModel;

            public TelrevanSyncColorChangeCommand(TelrevanSyncViewModel telrevanSyncViewModel)
            {
                _telrevanSyncViewModel = telrevanSyncViewModel;
            }

            public override void Execute(object parameter)
            {
                if (_telrevanSyncViewModel is null)
                    return;
                if (_telrevanSyncViewModel.Enabled)
                {
                    _telrevanSyncViewModel.ColorChange();
                }
            }
        }

        public class TelrevanSyncGammaAdjustCommand : ICommands
        {
            private readonly TelrevanSyncViewModel _telrevanSyncViewModel;

            public TelrevanSyncGammaAdjustCommand(TelrevanSyncViewModel telrevanSyncViewModel)
            {
                _telrevanSyncViewModel = telrevanSyncViewModel;
            }

            public override void Execute(object parameter)
            {
                // The command parameter must be the Window that will own the dialog. Any other
                // value makes the command do nothing.
                var window = parameter as Window;
                if (_telrevanSyncViewModel is null || window is null)
                    return;
                if (_telrevanSyncViewModel.Enabled)
                {
                    // The working copy is loaded before the dialog opens, so the dialog shows the
                    // current Gamma. ShowDialog blocks until the dialog is closed.
                    _telrevanSyncViewModel.Iinitialization();
                    new Gui.GammaAdjustWindow
                    {
                        Owner = window,
                        DataContext = _telrevanSyncViewModel,
                        ShowInTaskbar = false,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        ResizeMode = ResizeMode.NoResize,
                        Title = string.Format(GuiFactory.GetXmlDataProviderString("QioGammaAdjustTitle"), _telrevanSyncViewModel.Syncs.IndexOf(_telrevanSyncViewModel) + 1)
                    }.ShowDialog();
                }
            }
        }

        public class TelrevanSyncGammaCancelCommand : ICommands
        {
            private readonly TelrevanSyncViewModel _telrevanSyncViewModel;

            public TelrevanSyncGammaCancelCommand(TelrevanSyncViewModel telrevanSyncViewModel)
            {
                _telrevanSyncViewModel = telrevanSyncViewModel;
            }

            public override void Execute(object parameter)
            {
                var window = parameter as Window;
                if (_telrevanSyncViewModel is null || window is null)
                    return;
                // Cancel runs even when Enabled is false, so an open dialog can always be
                // dismissed.
                _telrevanSyncViewModel.Cancel();
                window.Close();
            }
        }

        public class TelrevanSyncGammaVerifyCommand : ICommands
        {
            private readonly TelrevanSyncViewModel _telrevanSyncViewModel;

            public TelrevanSyncGammaVerifyCommand(TelrevanSyncViewModel telrevanSyncViewModel)
            {
                _telrevanSyncViewModel = telrevanSyncViewModel;
            }

            public override void Execute(object parameter)
            {
                var window = parameter as Window;
                if (_telrevanSyncViewModel is null || window is null)
                    return;
                // Gamma is updated before the window closes, so bindings see the new curve once
                // the dialog returns.
                _telrevanSyncViewModel.Verify();
                window.Close();
            }
        }

        public class TelrevanSyncGammaResetCommand : ICommands
        {
            private readonly TelrevanSyncViewModel _telrevanSyncViewModel;

            public TelrevanSyncGammaResetCommand(TelrevanSyncViewModel telrevanSyncViewModel)
            {
                _telrevanSyncViewModel = telrevanSyncViewModel;
            }

            public override void Execute(object parameter)
            {
                var window = parameter as Window;
                if (_telrevanSyncViewModel is null || window is null)
                    return;
                // Reset leaves the window open so the user can keep editing or confirm. The Window
                // parameter is still required.
                _telrevanSyncViewModel.Reset();
            }
        }

        /// <summary>
        /// PropertyChanged is raised first, then EnabledChanged with this entry as its argument.
        /// </summary>
        protected virtual void OnEnabledChanged()
        {
            OnPropertyChanged("Enabled");
            EnabledChanged?.Invoke(this);
        }

        /// <summary>
        /// Each read builds a new command bound to this model. The command holds only that
        /// reference.
        /// </summary>
        public ICommand StatusChangeCommand
        {
            get
            {
                return new TelrevanSyncStatusChangeCommand(this);
            }
        }

        public ICommand ColorChangeCommand
        {
            get
            {
                return new TelrevanSyncColorChangeCommand(this);
            }
        }

        public ICommand GammaAdjustCommand
        {
            get
            {
                return new TelrevanSyncGammaAdjustCommand(this);
            }
        }

        public ICommand GammaAdjustCancelCommand
        {
            get
            {
                return new TelrevanSyncGammaCancelCommand(this);
            }
        }

        public ICommand GammaAdjustVerifyCommand
        {
            get
            {
                return new TelrevanSyncGammaVerifyCommand(this);
            }
        }

        public ICommand GammaAdjustResetCommand
        {
            get
            {
                return new TelrevanSyncGammaResetCommand(this);
            }
        }
    }
}
