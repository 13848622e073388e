/*
 * Handles a tone file validation error. When a real file entry was selected, the tone value is
 * reset to an empty entry, and the list drops that entry and any path that no longer exists before
 * being sorted.
 */
using System;
using System.Linq;
using System.Windows.Input;

using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
  internal class ValidationToneFileRaisedCommand : Abstract_ValidationFileRaisedCommand
  {
    #region Constructor
    public ValidationToneFileRaisedCommand(ViewModel viewModel) : base(viewModel) 
    {}
    #endregion

    #region Methods
    protected override void InternalExecute()
    {
      if (!string.IsNullOrEmpty(this.SelectedValue) && this.SelectedValue != ViewModel.Project.ToneFile.Browse)
      {
        // The empty key is added first so that Value can point to it before entries are removed.
        if (!ViewModel.Project.ToneFile.List.ContainsKey(string.Empty))
          ViewModel.Project.ToneFile.List.Add(string.Empty, new BaseOption<ToneFileInfo>(new ToneFileInfo(string.Empty), true));
        ViewModel.Project.ToneFile.Value = string.Empty;
        var values = new System.Collections.Generic.List<string>() {this.SelectedValue};
        // The browse entry and the empty key are always kept. For example, with keys "", Browse, a
        // and b, where only b exists on disk, selecting a removes only a.
        values.AddRange(ViewModel.Project.ToneFile.List.Where( (list) => !string.IsNullOrEmpty(list.Key) && list.Key != ViewModel.Project.ToneFile.Browse && !System.IO.File.Exists(list.Key)).Select((list) => list.Key));
        foreach (var list in values.Where(ViewModel.Project.ToneFile.List.ContainsKey)) ViewModel.Project.ToneFile.List.Remove(list);
        ViewModel.Project.ToneFile.Sort();
      }
    }
    
    protected override bool CanExecute()
    {
      this.ValidationErrorEventArgs = this.EventArgs as System.Windows.Controls.ValidationErrorEventArgs;
      return null != this.ValidationErrorEventArgs;
    }
    #endregion 
  }  
}
