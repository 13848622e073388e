/*
 * Holds the second SPI port's settings for an NX1EF flash dialog, with a three-wire Line_3 mode
 * among its choices and MvvmLight change notifications for binding. DataAccessMode filters on
 * read, mapping Line_3 to Single when Support3Wire is false. Its setter raises Enabled and
 * SPI_Circuit, the two values derived from it.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.Option.SPIFlash.NX1EF
{
    class SPI1ViewModel : ViewModelBase
    {
        /// <summary>
        /// Setter whitelist; Quad_144 is not listed, so it cannot be chosen through the setter.
        /// </summary>
        private IList<SPIModeOption> AccessModes { get; } = new List<SPIModeOption>()
        {
            SPIModeOption.Disable,
            SPIModeOption.Line_3,
            SPIModeOption.Single,
            SPIModeOption.Dual_112
        };
        /// <summary>
        /// Changing this raises no event; the filter in DataAccessMode simply applies on the next
        /// read.
        /// </summary>
        public bool Support3Wire { get; set; } = true;
        private SPIModeOption _dataAccessMode = SPIModeOption.Quad_144;
        public SPIModeOption DataAccessMode
        {
            get
            {
                // Example: a stored Line_3 reads as Single when Support3Wire is false and as
                // Line_3 when it is true; the filter never rewrites the field.
                return this.Support3Wire || this._dataAccessMode != SPIModeOption.Line_3 ? this._dataAccessMode : SPIModeOption.Single;
            }
            set
            {
                if (_dataAccessMode != value && this.AccessModes.Contains(value))
                {
                    _dataAccessMode = value;
                    RaisePropertyChanged(nameof(DataAccessMode));
                    RaisePropertyChanged(nameof(Enabled));
                    RaisePropertyChanged(nameof(SPI_Circuit));
                }
            }
        }
        /// <summary>
        /// False only for Disable; the mode setter raises it because it reads DataAccessMode.
        /// </summary>
        public bool Enabled => this.DataAccessMode != SPIModeOption.Disable;

        /// <summary>
        /// Erase timeouts are stored as given, with no range checks.
        /// </summary>
        private int _SectorEraseMaxTime = 750;
        public int SectorEraseMaxTime
        {
            get
            {
                return _SectorEraseMaxTime;
            }
            set
            {
                if (_SectorEraseMaxTime != value)
                {
                    _SectorEraseMaxTime = value;
                    RaisePropertyChanged(nameof(SectorEraseMaxTime));
                }
            }
        }

        private int _BlockEraseMaxTime = 5300;
        public int BlockEraseMaxTime
        {
            get
            {
                return _BlockEraseMaxTime;
            }
            set
            {
                if (_BlockEraseMaxTime != value)
                {
                    _BlockEraseMaxTime = value;
                    RaisePropertyChanged(nameof(BlockEraseMaxTime));
                }
            }
        }

        public string SPI_Circuit
        {
            get
            {
                // Dual_122 and Line_3 each have their own diagram; all other modes, Disable
                // included, use the single diagram.
                if (this.DataAccessMode == SPIModeOption.Dual_122)
                    return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/SPI1Dual.png";
                else if (this.DataAccessMode == SPIModeOption.Line_3)
                    return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/SPI1Line3.png";
                else
                    return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/SPI1Single.png";
            }
        }
        /// <summary>
        /// Warning text is looked up from MessageService by a fixed id on each read.
        /// </summary>
        public string WarrningMessage => MessageService.GetMessage(128);
    }
}
