/*
 * Backs an SPI flash options page. It holds the data access mode, the code access mode used with
 * XIP, the PB4/PB5 power mode and erase timing values, and derives flags, a circuit diagram path
 * and a message for the view. Support3Wire, SupportQuadMode and SupportDisable filter the stored
 * data mode at read time, and the code mode is filtered again by the data mode. For that reason
 * the derived properties read DataAccessMode rather than its field. Changing the data mode
 * notifies every dependent property and forces the power mode for Disable and Quad_144.
 */
using GalaSoft.MvvmLight;
using Quaneno.Gui;
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.Option.SPIFlash.NX1EF
{
    class SPI0ViewModel : ViewModelBase
    {
        public string Title { get; set; } = "SPI Flash";

        public bool NX12FS51A { get; set; } = false;

        public bool Support3Wire { get; set; }=true;
        public bool SupportDisable { get; set; } = true;
        public bool SupportQuadMode { get; set; } = true;


        /// <summary>
        /// The data modes the setter accepts; any other value, such as Dual_122, is ignored.
        /// </summary>
        private IList<SPIModeOption> AccessModes { get; } = new List<SPIModeOption>() { SPIModeOption.Disable, SPIModeOption.Triple, SPIModeOption.Dual_112, SPIModeOption.Single, SPIModeOption.Quad_144 };

        private SPIModeOption _dataAccessMode=SPIModeOption.Quad_144;
        public SPIModeOption DataAccessMode
        {
            get
            {
                // Unsupported stored modes read as Dual_112 without changing the field, so the
                // stored choice reads again if its support flag is set back to true.
                if (!SupportQuadMode&&_dataAccessMode==SPIModeOption.Quad_144)
                {
                    return SPIModeOption.Dual_112;
                }

                if (!Support3Wire && _dataAccessMode == SPIModeOption.Triple)
                {
                    return SPIModeOption.Dual_112;
                }

                if (!SupportDisable && _dataAccessMode == SPIModeOption.Disable)
                {
                    return SPIModeOption.Dual_112;
                }

                return _dataAccessMode;
            }
            set
            {
                if (_dataAccessMode!=value&&this.AccessModes.Contains(value))
                {
                    _dataAccessMode = value;

                    // Each of these names depends on DataAccessMode, so all are notified whenever
                    // it changes.
                    this.RaisePropertyChanged("DataAccessMode");

                    this.RaisePropertyChanged("XIP_Quad_Enable");
                    this.RaisePropertyChanged("XIP_Single_Enabled");
                    this.RaisePropertyChanged("XIP_Line_3_Enabled");

                    this.RaisePropertyChanged("CodeAccessMode");

                    this.RaisePropertyChanged("Enable_XIP_Option");
                    this.RaisePropertyChanged("XIP_Enable");
                    this.RaisePropertyChanged("SPI_Circuit");
                    this.RaisePropertyChanged("Message");
                    this.RaisePropertyChanged("VisibleMessage");

                    this.RaisePropertyChanged("Enable_PB4PB5_Power");

                    // Enable_PB4PB5_Power is false in both of these modes. These assignments set
                    // the value each mode uses: NMOS (index 1) for Disable and CMOS (index 0) for
                    // Quad_144.
                    if (value==SPIModeOption.Disable)
                    {
                        PB4PB5_Power = PowerMode.NMOS;
                    }

                    if (value==SPIModeOption.Quad_144)
                    {
                        PB4PB5_Power = PowerMode.CMOS;
                    }
                }
            }
        }

        private SPIModeOption _codeAccessMode = SPIModeOption.Dual_112;
        public SPIModeOption CodeAccessMode
        {
            get
            {
                // Triple data access forces Triple code access. Otherwise a stored Triple reads as
                // Dual_112, and a stored Quad_144 reads as Dual_112 unless quad is supported and
                // the data mode is Quad_144. For example, stored Quad_144 with data Dual_112 reads
                // Dual_112.
                if(DataAccessMode== SPIModeOption.Triple)
                {
                    return SPIModeOption.Triple;
                }

                if (_codeAccessMode == SPIModeOption.Triple)
                {
                    return SPIModeOption.Dual_112;
                }

                if (!XIP_Quad_Enable && _codeAccessMode == SPIModeOption.Quad_144)
                {
                    return SPIModeOption.Dual_112;
                }

                return _codeAccessMode;
            }
            set
            {
                // This setter does not check against AccessModes, unlike DataAccessMode.
                if (_codeAccessMode!=value)
                {
                    _codeAccessMode = value;

                    this.RaisePropertyChanged("CodeAccessMode");
                    this.RaisePropertyChanged("SPI_Circuit");
                }
            }
        }

        /// <summary>
        /// The erase times are plain values with change notification; nothing in this class reads
        /// them.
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
                    this.RaisePropertyChanged("SectorEraseMaxTime");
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
                    this.RaisePropertyChanged("BlockEraseMaxTime");
                }
            }
        }

        /// <summary>
        /// False in Quad_144 and Disable, the two modes whose power mode the DataAccessMode setter
        /// forces.
        /// </summary>
        public bool Enable_PB4PB5_Power => DataAccessMode != SPIModeOption.Quad_144 && DataAccessMode != SPIModeOption.Disable;

        public PowerMode PB4PB5_Power
        {
            get
            {
                // Index 0 is CMOS; any other index reads as NMOS.
                if (PB4PB5_Power_Index!=0)
                {
                    return PowerMode.NMOS;
                }

                return PowerMode.CMOS;
            }
            set
            {
                PB4PB5_Power_Index = (value == PowerMode.CMOS ? 0 : 1);
            }
        }

      

        private int _PB4PB5_Power_Index = 0;
        public int PB4PB5_Power_Index
        {
            get
            {
                return _PB4PB5_Power_Index;
            }
            set
            {
                if(_PB4PB5_Power_Index != value)
                {
                    _PB4PB5_Power_Index = value;

                    this.RaisePropertyChanged("PB4PB5_Power_Index");
                    this.RaisePropertyChanged("SPI_Circuit");
                }
            }
        }


        private XIPModeOption _xip;
        public XIPModeOption XIP
        {
            get
            {
                return _xip;
            }
            set
            {
                if (_xip!=value)
                {
                    _xip = value;
                    this.RaisePropertyChanged("XIP");
                    this.RaisePropertyChanged("XIP_Enable");
                    this.RaisePropertyChanged("SPI_Circuit");
                }
            }
        }

        public bool Enable_XIP_Option => DataAccessMode != SPIModeOption.Disable;


        /// <summary>
        /// XIP counts as enabled only when data access is not Disable and XIP is not set to
        /// Disable.
        /// </summary>
        public bool XIP_Enable => Enable_XIP_Option && XIP != XIPModeOption.Disable;

        public bool XIP_Quad_Enable => SupportQuadMode&& DataAccessMode == SPIModeOption.Quad_144;

        public bool XIP_Single_Enabled => DataAccessMode != SPIModeOption.Triple;

        public bool XIP_Line_3_Enabled => DataAccessMode == SPIModeOption.Triple;

        public string SPI_Circuit
        {
            get
            {
                var circuitModel = DataAccessMode;

                if (XIP_Enable)
                {
                    // Under XIP, the diagram follows whichever of the data and code modes has the
                    // larger underlying enum value.
                    circuitModel=(SPIModeOption)Math.Max((int)(DataAccessMode),(int)CodeAccessMode);
                }

                // Only Dual_122, Quad_144 and Triple have their own diagrams; every other mode,
                // including Dual_112 and Disable, falls through to the single-line images. The
                // dual, triple and single diagrams each have an NMOS and an LDO form chosen by
                // PB4PB5_Power. The quad diagram ignores power and switches on NX12FS51A instead.
                if (circuitModel==SPIModeOption.Dual_122)
                {
                    if (PB4PB5_Power==PowerMode.NMOS)
                    {
                        return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/Dual.png";
                    }
                    else
                    {
                        return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/Dual_LDO.png";
                    }
                }

                if (circuitModel == SPIModeOption.Quad_144)
                {
                    if (!NX12FS51A)
                    {
                        return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/Quad.png";
                    }
                    else
                    {
                        return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/Quad_NX12FS51A.png";
                    }
                }

                if (circuitModel == SPIModeOption.Triple)
                {
                    if (PB4PB5_Power == PowerMode.NMOS)
                    {
                        return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/Line3.png";
                    }
                    else
                    {
                        return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/Line3_LDO.png";
                    }
                }

                if (PB4PB5_Power == PowerMode.NMOS)
                {
                    return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/Single.png";
                }
                return "/Quaneno.QCode.Wpf;component/View/Option/SPIFlash/Resource/NX1EF/Single_LDO.png";
            }
        }

        /// <summary>
        /// The message area shows for every mode except Quad_144; for Single the Message text is
        /// empty.
        /// </summary>
        public bool VisibleMessage => DataAccessMode != SPIModeOption.Quad_144;

        public SPIModeOption DefaultDataAccess
        {
            get
            {
                // Falls back to Dual_112 when quad is not supported.
                if (!SupportQuadMode)
                {
                    return SPIModeOption.Dual_112;
                }

                return SPIModeOption.Quad_144;
            }
        }

        public string Message
        {
            get
            {
                // Disable gets message 100, the triple and dual modes get message 101, and any
                // other mode gets an empty string.
                if (this.DataAccessMode == SPIModeOption.Disable)
                {
                    return MessageService.GetMessage(100);
                }
                if (this.DataAccessMode== SPIModeOption.Triple|| this.DataAccessMode == SPIModeOption.Dual_112|| this.DataAccessMode == SPIModeOption.Dual_122)
                {
                   
                    return MessageService.GetMessage(101);
                }
                return string.Empty;
            }
        }


    }
}
