/*
 * Holds one fan project: chip selection, pictures, action table, LED, RX and power-on settings.
 * The chip-derived properties read through Chip on each access, so Chip must be set first. The
 * NYASM converter calls Validate before generating assembly and Normalize during it.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QFan.Converter
{
    public class QFanModel : IQFanModel
    {
        IMicronMaskRom chip;
        public IMicronMaskRom Chip
        {
            get { return this.chip; }
            set { this.chip = value; }
        }
        public MaskRomId ChipID
        {
            get { return this.Chip.Id; }
        }
        /// <summary>
        /// Upper-cased text of the chip id, compared against body names by QFanConverter.
        /// </summary>
        public string IcBody
        {
            get { return this.Chip.Id.ToString().ToUpper(); }
        }
        public ChipSeries ChipSeries
        {
            get { return this.Chip.Series; }
        }
        public ChipFamily ChipFamily
        {
            get { return this.Chip.Family; }
        }
        
        
        public ColorLEDType ColorLEDType
        {
            get;
            set;
        }
        public PictureCollection Pictures { get; } = new PictureCollection();
        public ActionCollection ActionTable { get; } = new ActionCollection();
        
        public bool IsRectangleImage
        {
            get;
            set;
        }
        /// <summary>
        /// Power-on delay scaled by resolution and divided by 256. The default 2000 ms at
        /// resolution 128 gives 2000 * 8 = 16000, and &gt;&gt; 8 gives 62; at 256 it gives 2000 * 4
        /// = 8000, and so 31. Any other resolution uses the factor 8.
        /// </summary>
        public int PowerOnDelayCounter
        {
            get
            {
                int result = 0;
                if (Resolution == 128)
                {
                    result = PowerOnDelayInMs * 8;
                }
                else if (Resolution == 256)
                {
                    result = PowerOnDelayInMs * 4;
                }
                else
                {
                    result = PowerOnDelayInMs * 8;
                }
                result = result >> 8;
                return result;
            }
        }
        public VDDType VDD
        {
            get;
            set;
        } = VDDType.V45;
        public RotationDirection MotorDirection { get; set; }
        public PinId DetectPin { get; set; }
        public PinId RXPin { get; set; }
        public IPinMapping PinMapping { get; set; }
        public bool RX_Enabled { get; set; }
        public int RX_Bit { get; set; }
        public int RX_CRC_Bit { get; set; }
        public bool EnabledPowerOnPlayTable { get; set; }
        public int PowerOnPlayTable { get; set; }
        public ColorScheme ColorScheme { get; set; }
        public LedType Nx1ColorLedData0 { get; set; }
        public LedType Nx1ColorLedData1 { get; set; } = LedType.T1H900L300;

        /// <summary>
        /// LedCount may be at most one less than the chip's pin count, so a chip with 8 pins allows
        /// the default 7 LEDs; ClientName must be non-null and non-empty.
        /// </summary>
        internal bool Validate()
        {
            // validate
            if (LedCount > Chip.Pins.Count - 1)
            {
                // wrong Pin count
                return false;
            }
            if (ClientName == null || "".Equals(ClientName))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Sets each picture ID to its 1-based position, overwriting earlier IDs; three pictures
        /// get 1, 2 and 3.
        /// </summary>
        internal void Normalize()
        {
            for (int x = 0; x < this.Pictures.Count; x++)
            {
                // correct the ID start from 1
                this.Pictures[x].Id = x + 1;
            }
        }
        public string ClientName { get; set; } = string.Empty;

        public int LedCount { get; set; } = 7;
        public int Resolution { get; set; } = Constants.DEFAULT_RESOLUTION;
        public int OSC { get; set; } = 1;
        public LvrVoltage LvrVoltage { get; set; } = LvrVoltage.NotSet;
        /// <summary>
        /// 上電等待時間
        /// </summary>
        public int PowerOnDelayInMs { get; set; } = 2000;
        public int RPM { get; set; } = 3000;
        public int BrightnessPercent { get; set; } = 100;

        /// <summary>
        /// Largest sentence number for the RX bit width: 12 bits give 4095, 8 bits give 255, any
        /// other width gives 15.
        /// </summary>
        public int MaxSentenceCount
        {
            get
            {
                if (this.RX_Bit == 12)
                {
                    return 4095;
                }
                else if (this.RX_Bit == 8)
                {
                    return 255;
                }
                else
                {
                    return 15;
                }
            }
        }

        /// <summary>
        /// External program path
        /// </summary>
        public string External_Path { get; set; }
    }
}
