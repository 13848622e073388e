/*
 * Bindable settings for a SPI flash: its size, its SpiFlashType and an enable flag, each raising
 * PropertyChanged when set.
 */
using GalaSoft.MvvmLight;
using Quaneno.Mp3Like.Core.Enums;

namespace Mp3Like.Model
{
  public class SpiFlashModel : ObservableObject
  {
    private int _size;

    private SpiFlashType _spiType;

    public int Size
    {
      get
      {
        return _size;
      }
      set
      {
        _size = value;
        RaisePropertyChanged("Size");
      }
    }

    public SpiFlashType SpiType
    {
      get
      {
        return _spiType;
      }
      set
      {
        _spiType = value;
        RaisePropertyChanged("SpiType");
      }
    }

    public bool IsEnable
    {
      get
      {
        return _isEnable;
      }
      set
      {
        _isEnable = value;
        RaisePropertyChanged("IsEnable");
      }
    }

    /// <summary>
    /// Starts as true, so a new model reports enabled until IsEnable is set; this initial value
    /// raises no notification.
    /// </summary>
    private bool _isEnable = true;
  }
}
