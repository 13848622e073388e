/*
 * Backs an SPI flash settings dialog with one port: data and code access modes, XIP, erase
 * timeouts, and a wiring diagram chosen by chip ID and supply voltage. Three support flags filter
 * the data mode when it is read. The code mode is then filtered against the effective data mode,
 * so it is forced to Line_3 when data is Line_3 and can only be Quad_144 when data is. The data
 * mode setter raises events for every property derived from it, and OKCommand closes the dialog
 * window passed as its parameter with a positive result.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Core;
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.SPIFlash.NX1EF
{
    class SPIFlashViewModel_NX11FS23A : ViewModelBase
    {
        /// <summary>
        /// Checked only by the data mode setter; the code mode setter stores any value.
        /// </summary>
        private IList<SPIModeOption> AccessModes { get; } = new List<SPIModeOption>()
        {
            SPIModeOption.Disable,
            SPIModeOption.Line_3,
            SPIModeOption.Single,
            SPIModeOption.Dual_112,
            SPIModeOption.Quad_144
        };

        /// <summary>
        /// ID and VDD raise no change events; here they only steer which image SPI_Circuit returns.
        /// </summary>
        public MaskRomId ID { get; set; }
        public string Title { get; set; } = "SPI Flash";
        public VoltageMode VDD { get; set; }

        /// <summary>
        /// Starts at Quad_144, the same value DefaultDataAccess gives when quad is supported.
        /// </summary>
        private SPIModeOption _dataAccessMode = SPIModeOption.Quad_144;
        public bool Support3Wire { get; set; } = true;
        /// <summary>
        /// These flags raise no events; DataAccessMode's getter applies them on its next read.
        /// </summary>
        public bool SupportDisable { get; set; } = true;
        public bool SupportQuadMode { get; set; } = true;
        public SPIModeOption DataAccessMode
        {
            get
            {
                // Filters run in the order quad, three-wire, disable, and any unsupported stored
                // mode reads as Single. Example: with SupportQuadMode false, a stored Quad_144
                // reads Single without the field changing.
                if (this.SupportQuadMode || this._dataAccessMode != SPIModeOption.Quad_144)
                {
                    if (this.Support3Wire || this._dataAccessMode != SPIModeOption.Line_3)
                    {
                        return this.SupportDisable || this._dataAccessMode != SPIModeOption.Disable ? this._dataAccessMode : SPIModeOption.Single;
                    }
                    else
                        return SPIModeOption.Single;
                }
                else
                    return SPIModeOption.Single;
            }
            set
            {
                if (_dataAccessMode != value && this.AccessModes.Contains(value))
                {
                    _dataAccessMode = value;
                    // The events cover every property whose getter reads the data mode, directly
                    // or through CodeAccessMode, Enable_XIP_Option or XIP_Enable.
                    RaisePropertyChanged(nameof(DataAccessMode));
                    RaisePropertyChanged(nameof(XIP_Quad_Enable));
                    RaisePropertyChanged(nameof(XIP_Single_Enabled));
                    RaisePropertyChanged(nameof(XIP_Line_3_Enabled));
                    RaisePropertyChanged(nameof(CodeAccessMode));
                    RaisePropertyChanged(nameof(Enable_XIP_Option));
                    RaisePropertyChanged(nameof(XIP_Enable));
                    RaisePropertyChanged(nameof(SPI_Circuit));
                    RaisePropertyChanged("Message");
                    RaisePropertyChanged(nameof(VisibleMessage));
                }
            }
        }
        private SPIModeOption _codeAccessMode = SPIModeOption.Single;
        public SPIModeOption CodeAccessMode
        {
            get
            {
                // Nested choice: data Line_3 gives code Line_3; otherwise a stored Line_3 reads
                // Single, and a stored Quad_144 reads Single unless XIP_Quad_Enable. Example: data
                // Dual_112 with stored code Quad_144 gives Single.
                return this.DataAccessMode != SPIModeOption.Line_3 ? (this._codeAccessMode != SPIModeOption.Line_3 ? (this.XIP_Quad_Enable || this._codeAccessMode != SPIModeOption.Quad_144 ? this._codeAccessMode : SPIModeOption.Single) : SPIModeOption.Single) : SPIModeOption.Line_3;
            }
            set
            {
                // Only CodeAccessMode and SPI_Circuit depend on the code mode, so only they are
                // raised.
                if (_codeAccessMode != value)
                {
                    _codeAccessMode = value;
                    RaisePropertyChanged(nameof(CodeAccessMode));
                    RaisePropertyChanged(nameof(SPI_Circuit));
                }
            }
        }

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
        /// <summary>
        /// Stored as given; XIP_Enable also needs Enable_XIP_Option, so with data Disable, XIP
        /// reads as off while keeping its stored value.
        /// </summary>
        private XIPModeOption _xip;
        public XIPModeOption XIP
        {
            get
            {
                return this._xip;
            }
            set
            {
                if (_xip != value)
                {
                    _xip = value;
                    RaisePropertyChanged(nameof(XIP));
                    RaisePropertyChanged(nameof(XIP_Enable));
                    RaisePropertyChanged(nameof(SPI_Circuit));
                }
            }
        }
        /// <summary>
        /// XIP can be offered only while the port is not disabled.
        /// </summary>
        public bool Enable_XIP_Option => this.DataAccessMode != SPIModeOption.Disable;
        public bool XIP_Enable => Enable_XIP_Option && XIP != XIPModeOption.Disable;
        public bool XIP_Quad_Enable => this.SupportQuadMode && this.DataAccessMode == SPIModeOption.Quad_144;
        /// <summary>
        /// These two are always opposites: Single code access is offered unless data is Line_3,
        /// which offers only Line_3.
        /// </summary>
        public bool XIP_Single_Enabled => this.DataAccessMode != SPIModeOption.Line_3;
        public bool XIP_Line_3_Enabled => this.DataAccessMode == SPIModeOption.Line_3;

        public string SPI_Circuit
        {
            get
            {
                // With XIP on, the larger underlying enum value of data and code mode picks the
                // image; otherwise data mode alone.
                var acces = XIP_Enable ? (SPIModeOption)Math.Max((int)DataAccessMode, (int)CodeAccessMode) : DataAccessMode;
                // NX11FS23A and NX11FS22B have three-wire, quad and single/dual diagrams. Every
                // other ID has only three-wire and single/dual, so Quad_144 falls to the
                // single/dual image there.
                switch (ID)
                {
                    case MaskRomId.NX11FS23A:
                    case MaskRomId.NX11FS22B:
                        if (acces == SPIModeOption.Line_3)
                        {
                            // Only V_3_0 picks the 3V image; every other VoltageMode picks the 4V5
                            // image.
                            if (VDD == VoltageMode.V_3_0)
                                return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/NX11FS23A_22B_3Wire_3V.png";
                            else
                                return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/NX11FS23A_22B_3Wire_4V5.png";
                        }
                        else if (acces == SPIModeOption.Quad_144)
                        {
                            if (VDD == VoltageMode.V_3_0)
                                return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/NX11FS23A_22B_Quad_3V.png";
                            else
                                return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/NX11FS23A_22B_Quad_4V5.png";
                        }
                        else
                        {
                            if (VDD == VoltageMode.V_3_0)
                                return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/NX11FS23A_22B_SingleDual_3V.png";
                            else
                                return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/NX11FS23A_22B_SingleDual_4V5.png";
                        }
                    default:
                        if (acces == SPIModeOption.Line_3)
                        {
                            if (VDD == VoltageMode.V_3_0)
                                return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/NX11FS21_20_2HA_3Wire_3V.png";
                            else
                                return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/NX11FS21_20_2HA_3Wire_4V5.png";
                        }
                        else
                        {
                            if (VDD == VoltageMode.V_3_0)
                                return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/NX11FS21_20_2HA_SingleDual_3V.png";
                            else
                                return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/NX11FS21_20_2HA_SingleDual_4V5.png";
                        }
                }
            }
        }
        /// <summary>
        /// Reads the effective data mode, which is why the data mode setter raises it.
        /// </summary>
        public bool VisibleMessage => this.DataAccessMode != SPIModeOption.Quad_144;

        /// <summary>
        /// Quad_144 when quad is supported, otherwise Single; this class never writes it into the
        /// stored mode.
        /// </summary>
        public SPIModeOption DefaultDataAccess
        {
            get
            {
                if (!SupportQuadMode)
                {
                    return SPIModeOption.Single;
                }
                else
                {
                    return SPIModeOption.Quad_144;
                }
            }
        }
        private ICommand _OKCommand;
        /// <summary>
        /// Created on first read and reused afterwards. Setting DialogResult on a window shown with
        /// ShowDialog closes that window.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                if (_OKCommand == null)
                    _OKCommand = new RelayCommand<Window>((w) =>
                    {
                        w.DialogResult = true;
                    });

                return _OKCommand;
            }
        }
    }
}
