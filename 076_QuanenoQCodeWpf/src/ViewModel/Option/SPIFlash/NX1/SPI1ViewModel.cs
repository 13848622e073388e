/*
 * Holds the settings for the second SPI port of an NX1 flash dialog: a data access mode that may
 * also be Disable, and two erase timeouts, all with MvvmLight change notifications for binding.
 * The mode setter accepts only AccessModes members. It refreshes DataAccessEnabled and
 * SPI_Circuit, which both read the filtered mode.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.Option.SPIFlash.NX1
{
    class SPI1ViewModel : ViewModelBase
    {
        private IList<SPIModeOption> AccessModes { get; } = new List<SPIModeOption>()
        {
            SPIModeOption.Disable,
            SPIModeOption.Single,
            SPIModeOption.Dual_112,
            SPIModeOption.Quad_144
        };
        private SPIModeOption _dataAccessMode = SPIModeOption.Single;
        /// <summary>
        /// Auto-property with no change notification, independent of DataAccessMode; the derived
        /// on/off flag is DataAccessEnabled.
        /// </summary>
        public bool Enabled { get; set; }
        public bool SupportQuadMode { get; }
        public SPIModeOption DataAccessMode
        {
            get
            {
                // A stored Quad_144 reads as Single unless SupportQuadMode is true; the field
                // keeps the stored value.
                return this.SupportQuadMode || this._dataAccessMode != SPIModeOption.Quad_144 ? this._dataAccessMode : SPIModeOption.Single;
            }
            set
            {
                // Repeats and values outside AccessModes are ignored, so nothing is raised for
                // them.
                if (_dataAccessMode != value && this.AccessModes.Contains(value))
                {
                    _dataAccessMode = value;
                    RaisePropertyChanged(nameof(DataAccessMode));
                    RaisePropertyChanged(nameof(DataAccessEnabled));
                    RaisePropertyChanged(nameof(SPI_Circuit));
                }
            }
        }
        /// <summary>
        /// Erase timeout defaults equal the first port's; values are stored without range checks.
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
        /// <summary>
        /// False only when the filtered mode is Disable.
        /// </summary>
        public bool DataAccessEnabled => this.DataAccessMode != SPIModeOption.Disable;
        public string SPI_Circuit
        {
            get
            {
                // Only Dual_122 selects the dual diagram; every other mode, Disable included, gets
                // the single diagram.
                if (this.DataAccessMode == SPIModeOption.Dual_122)
                    return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1/SPI1Dual.png";
                else
                    return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1/SPI1Single.png";
            }
        }
        /// <summary>
        /// Warning text is looked up from MessageService by a fixed id on each read.
        /// </summary>
        public string WarrningMessage => MessageService.GetMessage(128);
    }
}
