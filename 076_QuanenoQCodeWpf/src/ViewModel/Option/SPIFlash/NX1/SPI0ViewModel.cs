/*
 * Holds the settings for the first SPI port of an NX1 flash option dialog and exposes them to WPF
 * bindings through MvvmLight change notifications. The stored data and code access modes are
 * filtered when read. Quad_144 reads back as Single when the constructor's quad flag is off. Code
 * access can only be Quad_144 while quad is supported and data access is also Quad_144. Setters
 * for data mode, code mode, XIP and NotMCP raise events for each derived property that reads them,
 * so bound views re-query them, and SPI_Circuit turns the effective mode into a pack URI of a
 * wiring diagram image.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.Option.SPIFlash.NX1
{
    class SPI0ViewModel : ViewModelBase
    {
        /// <summary>
        /// Whitelist checked only by DataAccessMode's setter; a value outside it, such as Disable,
        /// is silently ignored there, while CodeAccessMode's setter does not consult it.
        /// </summary>
        private IList<SPIModeOption> AccessModes { get; } = new List<SPIModeOption>()
        {
            SPIModeOption.Single,
            SPIModeOption.Dual_112,
            SPIModeOption.Quad_144
        };
        private bool _NotMCP;
        private SPIModeOption _dataAccessMode = SPIModeOption.Single;
        private SPIModeOption _codeAccessMode = SPIModeOption.Single;
        private bool _SupportPB4PB5;
        /// <summary>
        /// Default erase timeouts; the setters below store any int, zero or negative included,
        /// without range checks.
        /// </summary>
        private int _SectorEraseMaxTime = 750;
        private int _BlockEraseMaxTime = 5300;
        private bool _Keep_VDD;
        private XIPModeOption _xip;

        /// <summary>
        /// Quad support is fixed here because SupportQuadMode has no setter, so an instance built
        /// with false never reports Quad_144 for data access.
        /// </summary>
        public SPI0ViewModel(bool suppoerQuadMode)
        {
            this.SupportQuadMode = suppoerQuadMode;
        }

        public bool SupportQuadMode { get; }

        /// <summary>
        /// CodeAccessMode's getter reads this flag, so DataAccessMode's setter raises it together
        /// with CodeAccessMode whenever the data mode changes.
        /// </summary>
        public bool XIP_Quad_Enable => this.SupportQuadMode && this.DataAccessMode == SPIModeOption.Quad_144;
        public bool NotMCP
        {
            get
            {
                return _NotMCP;
            }
            set
            {
                if (_NotMCP != value)
                {
                    _NotMCP = value;
                    // Both PB4/PB5 properties read NotMCP, so their bindings are refreshed along
                    // with it.
                    RaisePropertyChanged(nameof(NotMCP));
                    RaisePropertyChanged(nameof(EnablePB4PB5));
                    RaisePropertyChanged(nameof(SupportPB4PB5));
                }
            }
        }
        public bool EnablePB4PB5
        {
            get
            {
                // PB4/PB5 is offered only for a non-MCP part whose data access is not Quad_144 and
                // whose code access under XIP is not Quad_144. Example: NotMCP true with data
                // Single gives true, and switching data to Quad_144 gives false.
                return this.NotMCP && this.DataAccessMode != SPIModeOption.Quad_144 && (this.XIP == XIPModeOption.Disable || this.CodeAccessMode != SPIModeOption.Quad_144);
            }
        }
        public bool SupportPB4PB5
        {
            get
            {
                // The stored choice is masked by EnablePB4PB5. It reads false while PB4/PB5 is
                // unavailable, but the field keeps its value, which shows again once the
                // conditions allow it.
                return this.EnablePB4PB5 && this._SupportPB4PB5;
            }
            set
            {
                if (this._SupportPB4PB5 != value)
                {
                    this._SupportPB4PB5 = value;
                    RaisePropertyChanged(nameof(SupportPB4PB5));
                }
            }
        }
        /// <summary>
        /// Raises no PropertyChanged event when set, unlike the other settings here.
        /// </summary>
        public bool Enable_Keep_VDD { get; set; }
        public bool Keep_VDD
        {
            get
            {
                return _Keep_VDD;
            }
            set
            {
                if (_Keep_VDD != value)
                {
                    _Keep_VDD = value;
                    RaisePropertyChanged(nameof(Keep_VDD));
                }
            }
        }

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
        public SPIModeOption DataAccessMode
        {
            get
            {
                // Read-side filter: a stored Quad_144 reads as Single when quad is not supported,
                // and the field itself is left unchanged; every other mode passes through as
                // stored.
                return this.SupportQuadMode || this._dataAccessMode != SPIModeOption.Quad_144 ? this._dataAccessMode : SPIModeOption.Single;
            }
            set
            {
                // Repeats and modes outside AccessModes are ignored; the events raised cover every
                // property whose getter reads the data mode.
                if (_dataAccessMode != value && this.AccessModes.Contains(value))
                {
                    _dataAccessMode = value;
                    RaisePropertyChanged(nameof(XIP_Quad_Enable));
                    RaisePropertyChanged(nameof(DataAccessMode));
                    RaisePropertyChanged(nameof(CodeAccessMode));
                    RaisePropertyChanged(nameof(SPI_Circuit));
                    // EnablePB4PB5 and SupportPB4PB5 are false whenever NotMCP is false, so they
                    // only need refreshing for non-MCP parts.
                    if (this.NotMCP)
                    {
                        RaisePropertyChanged(nameof(EnablePB4PB5));
                        RaisePropertyChanged(nameof(SupportPB4PB5));
                    }
                }
            }
        }
        public SPIModeOption CodeAccessMode
        {
            get
            {
                // Example: a stored Quad_144 reads as Quad_144 only while XIP_Quad_Enable is true,
                // otherwise as Single; Single and Dual_112 pass through unchanged.
                return this.XIP_Quad_Enable || this._codeAccessMode != SPIModeOption.Quad_144 ? this._codeAccessMode : SPIModeOption.Single;
            }
            set
            {
                // No AccessModes check here, so any enum value may be stored.
                if (_codeAccessMode != value)
                {
                    _codeAccessMode = value;
                    RaisePropertyChanged(nameof(CodeAccessMode));
                    RaisePropertyChanged(nameof(SPI_Circuit));
                    if (this.NotMCP)
                    {
                        RaisePropertyChanged(nameof(EnablePB4PB5));
                        RaisePropertyChanged(nameof(SupportPB4PB5));
                    }
                }
            }
        }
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
                    // XIP_Enable and SPI_Circuit both read XIP, so they are refreshed with it.
                    RaisePropertyChanged(nameof(XIP));
                    RaisePropertyChanged(nameof(XIP_Enable));
                    RaisePropertyChanged(nameof(SPI_Circuit));
                    if (this.NotMCP)
                    {
                        RaisePropertyChanged(nameof(EnablePB4PB5));
                        RaisePropertyChanged(nameof(SupportPB4PB5));
                    }
                }
            }
        }
        public bool XIP_Enable => XIP != XIPModeOption.Disable;
        /// <summary>
        /// Text comes from MessageService by a fixed id, fetched on every read.
        /// </summary>
        public string Message => MessageService.GetMessage(105);
        public string SPI_Circuit
        {
            get
            {
                // With XIP on, whichever of data and code mode has the larger underlying enum
                // value picks the image; with XIP off only data mode counts. Any mode other than
                // Dual_112 or Quad_144 gets the single-mode image.
                var acces = XIP_Enable ? (SPIModeOption)Math.Max((int)DataAccessMode, (int)CodeAccessMode) : DataAccessMode;
                if (acces == SPIModeOption.Dual_112)
                    return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1/dualmode.png";
                else if (acces == SPIModeOption.Quad_144)
                    return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1/quadmode.png";
                else
                    return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1/singlemode.png";
            }
        }
    }
}
