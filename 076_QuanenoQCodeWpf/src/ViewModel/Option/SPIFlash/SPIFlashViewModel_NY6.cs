/*
 * Models SPI flash power options in which the SPI flag, a supply choice (SVDD 1 or 2), an LDO
 * setting (1 to 3) and a PB_VDD support flag constrain one another. Setters cascade: enabling SPI
 * forces LDO 2, disabling support forces SVDD 1, and LDO refuses 2 while SPI is off. Derived
 * properties map the same state to image resource paths for two circuit diagrams and to a PB_VDD
 * value, which VDD_Source also accepts and splits back into SVDD and LDO.
 */
using Quaneno.QCode.Core;
using GalaSoft.MvvmLight;
using System.ComponentModel;

namespace Quaneno.QCode.Wpf.ViewModel.Option.SPIFlash
{
  class SPIFlashViewModel_NY6 : ViewModelBase, IDataErrorInfo
  {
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
          // The field is updated first so the LDO setter sees the new state; if the LDO write ran
          // first, enabling would have its 2 turned into 1.
          _spiEnabled = value;
          if (value)
          {
            this.LDO = 2;
          }
          else
          {
            if (this.LDO == 2)
              this.LDO = 1;
          }
          RaisePropertyChanged(nameof(SpiEnabled));
          RaisePropertyChanged(nameof(NormalEnabled));
        }
      }
    }

    private bool _SupportLDO = true;

    public bool SupportPB_VDD
    {
      get => _SupportLDO;
      set
      {
        if (_SupportLDO != value)
        {
          // SVDD is reset while support is still true, because the SVDD setter ignores every write
          // once support is false; the value then stays 1.
          if (!value)
          {
            SVDD = 1;
          }
          _SupportLDO = value;
          RaisePropertyChanged(nameof(SupportPB_VDD));
        }
      }
    }

    private int _svdd = 1;

    public int SVDD
    {
      get => _svdd;
      set
      {
        if (_svdd != value && this.SupportPB_VDD)
        {
          _svdd = value;
          RaisePropertyChanged(nameof(SVDD));
          RaisePropertyChanged(nameof(LDOEnabled));
          RaisePropertyChanged(nameof(this.SPI_Circuit));
          RaisePropertyChanged(nameof(this.PB_Circuit));
          RaisePropertyChanged(nameof(NormalEnabled));
        }
      }
    }

    public bool LDOEnabled => this._svdd == 2;

    private int _ldo = 1;

    public int LDO
    {
      get => _ldo;
      set
      {
        if (_ldo != value)
        {
          // With SPI off, a request for 2 stores 1; starting from 1, LDO = 2 leaves 1 but still
          // raises the notifications.
          _ldo = !this.SpiEnabled && value == 2 ? 1 : value;
          RaisePropertyChanged(nameof(LDO));
          RaisePropertyChanged(nameof(this.SPI_Circuit));
          RaisePropertyChanged(nameof(this.PB_Circuit));
        }
      }
    }

    public bool NormalEnabled
    {
      get { return (SpiEnabled && LDOEnabled); }
    }

    public string SPI_Circuit
    {
      get
      {

        if (!this.SupportPB_VDD)
        {
          return "/Quaneno.QCode.Wpf;component/Resource/Image/SPIFlash/No_PB_VDD.png";
        }
        // LDO 1 and 2 share the enabled image, and any other LDO value falls through to the
        // SPI_VDD image.
        if (this._svdd == 2)
        {
          switch (this.LDO)
          {
            case 1:
            case 2:
              return "/Quaneno.QCode.Wpf;component/Resource/Image/SPIFlash/SPI_LDO_Enable.png";
            case 3:
              return "/Quaneno.QCode.Wpf;component/Resource/Image/SPIFlash/SPI_LDO_Disable.png";
          }
        }
        return "/Quaneno.QCode.Wpf;component/Resource/Image/SPIFlash/SPI_VDD.png";
      }
    }

    public string PB_Circuit
    {
      get
      {
        if (this._svdd == 2)
        {
          switch (this.LDO)
          {
            case 1:
            case 2:
              return "/Quaneno.QCode.Wpf;component/Resource/Image/SPIFlash/PB_LDO_Enable.png";
            case 3:
              return "/Quaneno.QCode.Wpf;component/Resource/Image/SPIFlash/PB_LDO_Disable.png";
          }
        }
        return "/Quaneno.QCode.Wpf;component/Resource/Image/SPIFlash/PB_VDD.png";
      }
    }


    #region IDataErrorInfo
    public string this[string columnName]
    {
      get { return string.Empty; }
    }
    #endregion


    public PB_VDD VDD_Source
    {
      get
      {
        if (this.SVDD == 2)
        {
          switch (this.LDO)
          {
            case 1:
              return PB_VDD.LDO_Enable_3V2;
            case 2:
              return PB_VDD.LDO_Enable_2V4;
            case 3:
              return PB_VDD.LDO_Disable;
          }
        }
        return PB_VDD.VDD;
      }
      set
      {
        // SVDD is written before LDO. For example, asking for LDO_Enable_2V4 with SPI off stores
        // LDO 1, so the getter then returns LDO_Enable_3V2; with support off, SVDD stays 1 and the
        // getter returns VDD.
        if (value == PB_VDD.VDD)
        {
          this.SVDD = 1;
        }
        else
        {
          this.SVDD = 2;
          if (value == PB_VDD.LDO_Enable_3V2)
          {
            this.LDO = 1;
          }
          else if (value == PB_VDD.LDO_Enable_2V4)
          {
            this.LDO = 2;
          }
          else if (value == PB_VDD.LDO_Disable)
          {
            this.LDO = 3;
          }
        }
      }
    }

    #region IDataErrorInfo
    public string Error
    {
      get { return string.Empty; }
    }
    #endregion
  }
}
