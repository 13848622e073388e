/*
 * View models for rows in two export lists of Telrevan syncs, one class per list. Each row holds
 * its sync, time and sample count, plus an undoable selection and an undoable name. Rows share
 * their list's collection, which gives each row its Q-number label, and a change to a row's
 * selection updates a shared select-all flag. Verify and Cancel act on both undoable options
 * together, and Change resets sync, time and sample count in one call.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Command;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Core
{
  public class ExportQioTelrevanSyncViewModel : NotifyData
  {
    protected ObservableCollection<ExportQioTelrevanSyncViewModel> Syncs { get; }
    public BaseOption<int> SampleCount { get; } = new BaseOption<int>(1);
    public BaseOption<TelrevanSync> Sync { get; } = new BaseOption<TelrevanSync>(null);
    public UndoBaseOption<bool> Select { get; } = new UndoBaseOption<bool>(true);
    public UndoBaseOption<string> FileName { get; } = new UndoBaseOption<string>(string.Empty);
    public BaseOption<long> Time { get; } = new BaseOption<long>(0);

    internal ExportQioTelrevanSyncViewModel(BaseOption<bool> selectAll, ObservableCollection<ExportQioTelrevanSyncViewModel> syncs, TelrevanSync sync = null)
    {
      Syncs = syncs;
      Change(sync, 0);
      // Selecting this row sets select-all true only when every other row in syncs is already
      // selected; deselecting any row sets it false. The Equals(this) check counts this row as
      // selected whatever its stored value is at that moment.
      Select.ValueChanged += (value, newValue) =>
      {
        if (newValue)
        {
          if (Syncs.All(localSync => localSync.Equals(this) || localSync.Select.Value))
            selectAll.Value = true;
        }
        else
          selectAll.Value = false;
      };
    }

    /// <summary>
    /// Time and sample count fall back to 0 and 1 when omitted, so a call that passes only a sync
    /// also resets them.
    /// </summary>
    internal void Change(TelrevanSync sync, long time = 0, int smapleCount = 1)
    {
      Sync.Value = sync;
      Time.Value = time;
      SampleCount.Value = smapleCount;
    }

    private void SelectChange()
    {
      Select.Value = !Select.Value;
    }

    /// <summary>
    /// One-based position in the shared list: the third row reads Q3, and a row that is not in the
    /// list reads Q0 because IndexOf gives -1.
    /// </summary>
    public string Label => $"Q{Syncs.IndexOf(this) + 1}";

    /// <summary>
    /// A new command object is created on each read; executing it only toggles Select.
    /// </summary>
    public ICommand SelectChangeCommand => new TelrevanSyncSelectChangeCommand(this);

    public class TelrevanSyncSelectChangeCommand : ICommands
    {
      private readonly ExportQioTelrevanSyncViewModel _viewModel;

      public TelrevanSyncSelectChangeCommand(ExportQioTelrevanSyncViewModel viewModel)
      {
        _viewModel = viewModel;
      }

      public override void Execute(object parameter)
      {
        _viewModel?.SelectChange();
      }
    }

    /// <summary>
    /// Only Select and FileName are covered; sync, time and sample count are plain BaseOption
    /// values and stay untouched.
    /// </summary>
    internal void Verify()
    {
      Select.Verify();
      FileName.Verify();
    }

    internal void Cancel()
    {
      Select.Cancel();
      FileName.Cancel();
    }
  }
  public class ExportVioTelrevanSyncViewModel : NotifyData
  {
    protected ObservableCollection<ExportVioTelrevanSyncViewModel> Syncs { get; }
    public BaseOption<int> SampleCount { get; } = new BaseOption<int>(1);
    public BaseOption<TelrevanSync> Sync { get; } = new BaseOption<TelrevanSync>(null);
    public UndoBaseOption<bool> Select { get; } = new UndoBaseOption<bool>(true);
    public UndoBaseOption<string> Name { get; } = new UndoBaseOption<string>(string.Empty);
    public BaseOption<long> Time { get; } = new BaseOption<long>(0);

    internal ExportVioTelrevanSyncViewModel(BaseOption<bool> selectAll, ObservableCollection<ExportVioTelrevanSyncViewModel> syncs, TelrevanSync sync)
    {
      Syncs = syncs;
      Change(sync);
      // A null selectAll skips the handler entirely, so toggling rows then has no flag to update.
      if (selectAll != null)
        Select.ValueChanged += (value, newValue) =>
        {
          if (newValue)
          {
            if (Syncs.All(localSync => localSync.Equals(this) || localSync.Select.Value))
              selectAll.Value = true;
          }
          else
            selectAll.Value = false;
        };
    }

    internal void Change(TelrevanSync sync, long time = 0, int smapleCount = 1)
    {
      Sync.Value = sync;
      Time.Value = time;
      SampleCount.Value = smapleCount;
    }

    private void SelectChange()
    {
      Select.Value = !Select.Value;
    }

    public string Label => $"Q{Syncs.IndexOf(this) + 1}";

    public ICommand SelectChangeCommand => new TelrevanSyncSelectChangeCommand(this);

    public class TelrevanSyncSelectChangeCommand : ICommands
    {
      private readonly ExportVioTelrevanSyncViewModel _viewModel;

      public TelrevanSyncSelectChangeCommand(ExportVioTelrevanSyncViewModel viewModel)
      {
        _viewModel = viewModel;
      }

      public override void Execute(object parameter)
      {
        _viewModel?.SelectChange();
      }
    }

    internal void Verify()
    {
      Select.Verify();
      Name.Verify();
    }

    internal void Cancel()
    {
      Select.Cancel();
      Name.Cancel();
    }
  }
}
