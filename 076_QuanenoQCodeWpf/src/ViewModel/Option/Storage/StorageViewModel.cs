/*
 * Holds the storage mode and location chosen in a dialog as indexes into ModeList and
 * LocationList. Mode and Loaction read and write the items at those indexes. Both lists must be
 * set before the selections are used, since every accessor indexes or searches them.
 * Enable_Location turns off when the hidden mode is chosen.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Storage
{
  class StorageViewModel : ViewModelBase
  {
    public IList<StorageMode> ModeList { get; set; }
    /// <summary>
    /// A value not in ModeList gives IndexOf -1, which the index setter rejects, so the selection
    /// stays unchanged.
    /// </summary>
    public StorageMode Mode
    {
      get => ModeList[SelectedIndex_Mode];
      set => SelectedIndex_Mode = ModeList.IndexOf(value);
    }

    private int _SelectedIndex_Mode;

    public int SelectedIndex_Mode
    {
      get => _SelectedIndex_Mode;
      set
      {
        // Only indexes inside the list are taken. For example, with three modes, 3 or -1 is
        // ignored and 2 is accepted.
        if (_SelectedIndex_Mode != value && value >= 0 && value < ModeList.Count)
        {
          _SelectedIndex_Mode = value;
          RaisePropertyChanged(nameof(SelectedIndex_Mode));

          RaisePropertyChanged(nameof(Enable_Location));
        }
      }
    }

    public bool Enable_Location => Mode != StorageMode._Hidden;
    public IList<StorageLoaction> LocationList { get; set; }
    public StorageLoaction Loaction
    {
      get => LocationList[SelectedIndex_Location];
      set => SelectedIndex_Location = LocationList.IndexOf(value);
    }

    private int _SelectedIndex_Location;

    public int SelectedIndex_Location
    {
      get => _SelectedIndex_Location;
      set
      {
        if (_SelectedIndex_Location != value && value >= 0 && value < LocationList.Count)
        {
          _SelectedIndex_Location = value;
          RaisePropertyChanged(nameof(SelectedIndex_Location));
        }
      }
    }

    /// <summary>
    /// Read from LocationList each time with no change notification, so the view sees the list as
    /// it stands when the binding reads it.
    /// </summary>
    public bool Enabled_SPI1 => LocationList.Contains(StorageLoaction._SPI1);
    public bool Enabled_EF => LocationList.Contains(StorageLoaction._EF);
    public ICommand OKCommand
    {
      get => _OKCommand ?? (_OKCommand = new RelayCommand<Window>(OK));
    }

    private ICommand _OKCommand;

    private void OK(Window w)
    {
      w.DialogResult = true;
    }
  }
}
