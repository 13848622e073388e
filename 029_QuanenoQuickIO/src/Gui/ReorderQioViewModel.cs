/*
 * View model for a dialog that lets the user reorder the sync entries of the loaded Telrevan file.
 * Iinitialization sizes Syncs to the file's sync count and loads each sync into a row. The move
 * commands swap sync values between adjacent rows and then make the DataGrid selection follow the
 * moved syncs. The verify command compares the row order with the file's syncs; when it differs,
 * it runs a ReorderQioAction and pushes it onto the undo manager, then closes the window. Cancel
 * calls Cancel on every row, and IsIinitialization lets Cancel or Verify run only once per
 * initialization.
 */
using Quaneno.Audio.Telrevan;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;

namespace Quaneno.Quick_IO.Gui
{
    public class ReorderQioViewModel
    {
        protected ViewModel ViewModel { get; }
        public ObservableCollection<ExportVioTelrevanSyncViewModel> Syncs { get; } = new ObservableCollection<ExportVioTelrevanSyncViewModel>();
        public IList SelectedItems { get; set; }
        /// <summary>
        /// Set by Iinitialization and cleared by Cancel or Verify, so only the first of those after
        /// each initialization touches the rows.
        /// </summary>
        protected bool IsIinitialization { get; private set; }
        //***************************************************
        public ReorderQioViewModel(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }
        //***************************************************
        internal void Iinitialization()
        {
            // Grows the row list up to SyncCount, naming each new row after its Label, then drops
            // extra rows from the end, so existing rows are reused.
            while(Syncs.Count < ViewModel.TelrevanFile.FileInfo.SyncCount)
            {
                Syncs.Add(new ExportVioTelrevanSyncViewModel(null, Syncs, null));
                Syncs[Syncs.Count - 1].Name.Value = Syncs[Syncs.Count - 1].Label;
            }
            while(Syncs.Count > ViewModel.TelrevanFile.FileInfo.SyncCount)
                Syncs.RemoveAt(Syncs.Count - 1);
            for(int i = 0; i < ViewModel.TelrevanFile.FileInfo.SyncCount; ++i)
                if(ViewModel.TelrevanFile.Syncs.ContainsKey(i))
                {
                    // The second argument is the file duration in milliseconds: 441000 samples at
                    // 44100 per second gives 441000*1000/44100 = 10000; the 1000L keeps the
                    // product in long arithmetic. Rows whose index is absent from Syncs keep their
                    // previous data.
                    Syncs[i].Change(ViewModel.TelrevanFile.Syncs[i], ViewModel.TelrevanFile.Format.SampleCount * 1000L / ViewModel.TelrevanFile.Format.SamplesPerSecond, ViewModel.TelrevanFile.Format.SampleCount);
                    Syncs[i].Verify();
                }
            IsIinitialization = true;
        }
        internal void Cancel()
        {
            if(!IsIinitialization)
                return;
            foreach(var v in Syncs)
                v.Cancel();
            IsIinitialization = false;
        }
        internal void Verify()
        {
            if(!IsIinitialization)
                return;
            foreach(var v in Syncs)
                v.Verify();
            IsIinitialization = false;
        }
        //***************************************************
        public ICommand CancelCommand
        {
            get
            {
                return new ReorderQioCancelCommand(this);
            }
        }
        public ICommand VerifyCommand
        {
            get
            {
                return new ReorderQioVerifyCommand(this);
            }
        }
        public ICommand MoveUpCommand
        {
            get
            {
                return new ReorderQioMoveUpCommand(this);
            }
        }
        public ICommand MoveDownCommand
        {
            get
            {
                return new ReorderQioMoveDownCommand(this);
            }
        }
        //***************************************************
        public class ReorderQioCancelCommand : AbstractCommand
        {
            public ReorderQioCancelCommand(ReorderQioViewModel viewModel) : base(viewModel) { }
            public override void Execute(object parameter)
            {
                // The dialog Window must be passed as the command parameter; without it nothing
                // happens.
                var window = parameter as Window;
                if(ViewModel == null || window == null)
                    return;
                ViewModel.Cancel();
                window.Close();
            }
        }
        public class ReorderQioVerifyCommand : AbstractCommand
        {
            internal Window Window { get; private set; }
            internal List<int> ActionIndex { get; private set; }
            public ReorderQioVerifyCommand(ReorderQioViewModel reorderQioViewModel) : base(reorderQioViewModel) { 
            }
            public override void Execute(object parameter)
            {
                // CanExecute is called again to rebuild ActionIndex from the current rows; the
                // window closes whether or not the order changed, and only an action whose Execute
                // returns true goes onto the undo stack.
                if(CanExecute(parameter))
                {
                    var action = new ReorderQioAction(ViewModel.ViewModel, ActionIndex);
                    if(action.Execute(CancellationToken.None))
                        ViewModel.ViewModel.UndoManager.Push(action);
                }
                Window.Close();
            }
            public override bool CanExecute(object parameter)
            {
                Window = parameter as Window;
                if(ViewModel == null || Window == null)
                    return false;
                // ActionIndex[i] is the file index of the sync now held by row i, matched with
                // Equals; a row without a match adds nothing. Rows holding file syncs 1, 0, 2 give
                // [1, 0, 2].
                ActionIndex = new List<int>();
                for(int i = 0; i < ViewModel.Syncs.Count; ++i)
                for(int j = 0; j < ViewModel.ViewModel.TelrevanFile.FileInfo.SyncCount; ++j)
                    if(ViewModel.Syncs[i].Sync.Value.Equals(ViewModel.ViewModel.TelrevanFile.Syncs[j]))
                    {
                        ActionIndex.Add(j);
                        break;
                    }
                // Enabled only when some row holds a sync other than the one at its position: [0,
                // 1, 2] gives false, [1, 0, 2] gives true.
                bool orderChanged = false;
                for(int i = 0; i < ActionIndex.Count; ++i)
                    if(ActionIndex[i] != i)
                    {
                        orderChanged = true;
                        break;
                    }
                return orderChanged;
            }
        }
        public class ReorderQioMoveUpCommand : AbstractCommand
        {
            internal List<int> ActionIndex { get; private set; }
            internal Window Window { get; private set; }
            internal DataGrid DataGrid { get; private set; }
            public ReorderQioMoveUpCommand(ReorderQioViewModel viewModel) : base(viewModel) { }
            public override void Execute(object parameter)
            {
                if(!CanExecute(parameter))
                    return;
                // Selected rows that will not move, such as a block stuck at the top, are
                // remembered so they stay selected afterwards.
                var secondSelected = ViewModel.SelectedItems
                        .OfType<ExportVioTelrevanSyncViewModel>()
                        .Select(section => ViewModel.Syncs.IndexOf(section))
                        .Where(item => !ActionIndex.Contains(item)).ToList();

                // ActionIndex is ascending, so swaps run top-down and a block of adjacent selected
                // rows moves together: rows 2 and 3 end up in rows 1 and 2. Only Sync values are
                // exchanged and the row objects stay in place, so both rows are verified after
                // each swap.
                foreach(int toMove in ActionIndex)
                {
                    var movingMarker = ViewModel.Syncs[toMove - 1].Sync.Value;
                    ViewModel.Syncs[toMove - 1].Sync.Value = ViewModel.Syncs[toMove].Sync.Value;
                    ViewModel.Syncs[toMove].Sync.Value = movingMarker;
                    ViewModel.Syncs[toMove - 1].Verify();
                    ViewModel.Syncs[toMove].Verify();
                }

                // Because the row objects did not move, the selection is rebuilt on the rows now
                // holding the moved syncs (one above each), plus the unmoved selected rows.
                DataGrid.SelectedItems.Clear();

                foreach(int toSelect in ActionIndex)
                    DataGrid.SelectedItems.Add(ViewModel.Syncs[toSelect - 1]);

                foreach(int toSelect in secondSelected)
                    DataGrid.SelectedItems.Add(ViewModel.Syncs[toSelect]);
            }
            public override bool CanExecute(object parameter)
            {
                var window = parameter as Window;
                if(ViewModel == null || window == null || ViewModel.SelectedItems == null)
                    return false;
                // The DataGrid is looked up once per window and cached; a different window
                // parameter clears the cache.
                if(window != Window)
                {
                    Window = window;
                    DataGrid = null;
                }
                if(DataGrid == null)
                    DataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(Window);
                if(DataGrid == null)
                    return false;
                // The selected rows become their row indices, sorted ascending.
                ActionIndex = ViewModel.SelectedItems
                            .OfType<ExportVioTelrevanSyncViewModel>()
                            .Select(section => ViewModel.Syncs.IndexOf(section)).ToList();
                ActionIndex.Sort();
                if(ActionIndex.Count == 0)
                    return false;
                // A run of selected rows starting at row 0 cannot move up and is dropped: [0, 1,
                // 3] leaves [3], and [0, 1] leaves nothing, which disables the command.
                if(ActionIndex[0] == 0)
                    for(int i = 0; i < ViewModel.Syncs.Count; ++i)
                    {
                        if(ActionIndex.Count == 0 || ActionIndex[0] != i)
                            break;
                        ActionIndex.RemoveAt(0);
                    }
                return ActionIndex.Count > 0;
            }
        }
        public class ReorderQioMoveDownCommand : AbstractCommand
        {
            internal List<int> ActionIndex { get; private set; }
            internal Window Window { get; private set; }
            internal DataGrid DataGrid { get; private set; }
            public ReorderQioMoveDownCommand(ReorderQioViewModel viewModel) : base(viewModel) { }
            public override void Execute(object parameter)
            {
                if(!CanExecute(parameter))
                    return;
                var secondSelected = ViewModel.SelectedItems
                        .OfType<ExportVioTelrevanSyncViewModel>()
                        .Select(section => ViewModel.Syncs.IndexOf(section))
                        .Where(item => !ActionIndex.Contains(item)).ToList();

                // ActionIndex is descending here, so swaps run bottom-up and a block of adjacent
                // selected rows moves down together, each row verified after its swap.
                foreach(int toMove in ActionIndex)
                {
                    var movingMarker = ViewModel.Syncs[toMove + 1].Sync.Value;
                    ViewModel.Syncs[toMove + 1].Sync.Value = ViewModel.Syncs[toMove].Sync.Value;
                    ViewModel.Syncs[toMove].Sync.Value = movingMarker;
                    ViewModel.Syncs[toMove + 1].Verify();
                    ViewModel.Syncs[toMove].Verify();
                }

                // The selection is rebuilt on the rows one below each moved index, where the moved
                // syncs now are, plus the unmoved selected rows.
                DataGrid.SelectedItems.Clear();

                foreach(int toSelect in ActionIndex)
                    DataGrid.SelectedItems.Add(ViewModel.Syncs[toSelect + 1]);

                foreach(int toSelect in secondSelected)
                    DataGrid.SelectedItems.Add(ViewModel.Syncs[toSelect]);
            }
            public override bool CanExecute(object parameter)
            {
                var window = parameter as Window;
                if(ViewModel == null || window == null || ViewModel.SelectedItems == null)
                    return false;
                if(window != Window)
                {
                    Window = window;
                    DataGrid = null;
                }
                if(DataGrid == null)
                    DataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(Window);
                if(DataGrid == null)
                    return false;
                ActionIndex = ViewModel.SelectedItems
                            .OfType<ExportVioTelrevanSyncViewModel>()
                            .Select(section => ViewModel.Syncs.IndexOf(section)).ToList();
                // Sorted and then reversed to give descending row order.
                ActionIndex.Sort();
                ActionIndex.Reverse();
                if(ActionIndex.Count == 0)
                    return false;
                // A run of selected rows ending at the last row cannot move down and is dropped:
                // with 5 rows, [4, 3, 1] leaves [1].
                if(ActionIndex[0] == ViewModel.Syncs.Count - 1)
                    for(int i = ViewModel.Syncs.Count - 1; i >= 0; --i)
                    {
                        if(ActionIndex.Count == 0 || ActionIndex[0] != i)
                            break;
                        ActionIndex.RemoveAt(0);
                    }
                return ActionIndex.Count > 0;
            }
        }
        /// <summary>
        /// Base that gives each nested command the ReorderQioViewModel it works on.
        /// </summary>
        public abstract class AbstractCommand : ICommands
        {
            protected ReorderQioViewModel ViewModel { get; }
            protected AbstractCommand(ReorderQioViewModel viewModel)
            {
                ViewModel = viewModel;
            }
        }
    }
}
