/*
 * Models SPI flash setup with up to two active SPI ports chosen from the distinct ports of an
 * IoPinManager's pins. SpiEnabled and ActiveSpiCount keep each other consistent, and each change
 * to the count or to a port re-raises the enabled flags and both port properties. Validation
 * through IDataErrorInfo flags two active SPIs that share a port.
 */
using Quaneno.QCode.Core;
using GalaSoft.MvvmLight;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Quaneno.Core;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.Option.SPIFlash
{
  public class SPIFlashViewModel : ViewModelBase, IDataErrorInfo
  {
    public ObservableCollection<Quaneno.Core.MicronPort> Ports { get; } = new ObservableCollection<Quaneno.Core.MicronPort>();

    public SPIFlashViewModel(IoPinManager manager)
    {
      // Ports keeps first-seen order without duplicates, compared by Contains; SPI1 defaults to
      // the first port and SPI2 to the second, or to the first when only one exists, which the
      // indexer reports once two SPIs are active.
      foreach (var pin in manager.IoPins)
      {
        if (!Ports.Contains(pin.Port))
          Ports.Add(pin.Port);
      }
      _spi1Port = Ports.FirstOrDefault();
      _spi2Port = Ports.Count > 1 ? Ports.ElementAt(1) : Ports.FirstOrDefault();
    }

    bool _spiEnabled;
    /// <summary>
    /// SPI-Flash
    /// </summary>
    public bool SpiEnabled
    {
      get { return _spiEnabled; }
      set
      {
        if (_spiEnabled != value)
        {
          _spiEnabled = value;

          // The field is set before ActiveSpiCount, so the count setter's write back to SpiEnabled
          // finds an equal value and stops; enabling keeps an existing count of 2.
          if (value)
          {
            if (ActiveSpiCount == 0)
            {
              ActiveSpiCount = 1;
            }
          }
          else
          {
            ActiveSpiCount = 0;
          }

          RaisePropertyChanged(nameof(SpiEnabled));
        }
      }
    }
    private int _activeSpiCount;
    public int ActiveSpiCount
    {
      get { return _activeSpiCount; }
      set
      {
        if (_activeSpiCount != value)
        {
          _activeSpiCount = value;
          SpiEnabled = value > 0;
          RaisePropertyChanged(nameof(ActiveSpiCount));
          RaisePortsPropertyChanged();
        }
      }
    }

    public bool Enabled_SPI1 { get { return ActiveSpiCount >= 1; } }
    public bool Enabled_SPI2 { get { return ActiveSpiCount >= 2; } }

    private Quaneno.Core.MicronPort _spi1Port;
    private Quaneno.Core.MicronPort _spi2Port;
    public Quaneno.Core.MicronPort Spi1Port
    {
      get { return _spi1Port; }
      set
      {
        if (_spi1Port != value)
        {
          _spi1Port = value;
          RaisePortsPropertyChanged();
        }
      }
    }
    public Quaneno.Core.MicronPort Spi2Port
    {
      get { return _spi2Port; }
      set
      {
        if (_spi2Port != value)
        {
          _spi2Port = value;
          RaisePortsPropertyChanged();
        }
      }
    }

    private void RaisePortsPropertyChanged()
    {
      RaisePropertyChanged(nameof(Enabled_SPI1));
      RaisePropertyChanged(nameof(Enabled_SPI2));
      RaisePropertyChanged(nameof(Spi1Port));
      // Both ports are raised together so the binding on each port re-queries the indexer after
      // the other one changes.
      RaisePropertyChanged(nameof(Spi2Port));
    }


    #region IDataErrorInfo
    public string this[string columnName]
    {
      get
      {
        // Every column name gets the same message; with only one SPI active, a shared port is not
        // an error.
        if (ActiveSpiCount == 2 && Spi1Port == Spi2Port)
        {
          return "Error: The port is assigned more than once";
        }
        return string.Empty;
      }
    }
    #endregion


    #region IDataErrorInfo
    public string Error
    {
      get { return string.Empty; }
    }
    #endregion
  }
}
