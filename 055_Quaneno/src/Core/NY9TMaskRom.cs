/*
 * Holds the mask-option settings for one NY9T chip on top of MicronMaskRomBase. The constructor
 * stores the id and then calls ResetMaskOptions, which writes default supply, clock, touch-scan,
 * hysteresis and PWM options and reconfigures every NY9TMicronPin in Pins. After that, callers
 * read and change the options through plain auto-properties. Clone takes the base copy and then
 * gives the copy its own IsPexConstDrive array.
 */
using System;
using System.Linq;
using System.Xml;
using Quaneno.Util;

namespace Quaneno.Core
{
	public class NY9TMaskRom : MicronMaskRomBase, IXmlConvertable
	{
        /// <summary>
        /// Kept because ResetMaskOptions reads its numeric value to choose the SlowGreenMode
        /// default.
        /// </summary>
        private readonly MaskRomId _id;
        private readonly MicronMaskRomProfileBase _profile;

        internal NY9TMaskRom(MaskRomId id, ChipSeries series
            , MicronMaskRomProfileBase profile)
            : base(id, series, profile)
        {
            // Assigned before the ResetMaskOptions call below because the defaulting reads _id. If
            // the two lines were swapped, SlowGreenMode would be chosen from the enum's default
            // value instead of the real id.
            _id = id;
            _profile = profile;
            ResetMaskOptions();
        }

        #region Implementation of MaskRom

        /// <summary>
        /// Sealed, so the call from the constructor runs this body. It overwrites every option
        /// property except IsPexConstDrive, so calling it later puts those options back to their
        /// defaults.
        /// </summary>
        public sealed override void ResetMaskOptions()
        {
            VDD = VddVoltage.V3_0;
            Clock = SystemClock.CLOCK_400KHZ;
            LVR = OptionSwitch.ENABLE;
            ExternalC = OptionSwitch.DISABLE;
            // The default depends on the id's numeric value. For example, an id whose value is
            // 36881 starts with DISABLE, and one whose value is 36882 or higher starts with
            // ENABLE.
            SlowGreenMode = (int)_id < 36882 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            WakeUpMode = TouchWakeUpMode.ANY;

            ScanMode = TouchDetectMode.SINGLE_KEY;  // default for single-key
            FrameRate = TouchFrameRate.FRAME_SIZE_32MS;  // default for single-key
            FrameSize = 6;                              // default for single-key
            BaseTime1 = TimeBase.Ms4;
            BaseTime2 = TimeBase.S4;
            PalType = TouchPalType.BY_REFERENCE;
            TpNoScanOption = OptionSwitch.DISABLE;
            ScanDuty = 2;
            PalFileName = String.Empty;
            TouchHysteresisEnable = OptionSwitch.ENABLE;
            TouchHysteresisMode = TouchHysteresisMode.Small;
            PwmIoFrameRate = PwmIoFrameRate.Hz128;
            BigCOption = BigCOption.NoBigC;

            // OfType skips pins that are not NY9TMicronPin, so those pins keep their current
            // settings. Each pin first becomes BIDIR and is switched to TOUCH_INPUT only if it
            // supports that function, so touch-capable pins end as TOUCH_INPUT and all others as
            // BIDIR.
            foreach (var pin in Pins.OfType<NY9TMicronPin>())
            {
                pin.PinType = MicronPinType.BIDIR;
                if (pin.Supports(MicronPinFunction.TOUCH_INPUT))
                    pin.PinType = MicronPinType.TOUCH_INPUT;
                pin.InputType = MicronPinInputType.FLOATING;
                pin.OutputMode = MicronPinOutputMode.CMOS;
                pin.ConnectType = PinConnectType.SINK;
                pin.OutputType = MicronPinOutputType.NORMAL;
                pin.IsNormalSink = true;
            }
        }

        #endregion
        #region Implementation of MicronMaskRom

        public VddVoltage VDD { get; set; }
        public SystemClock Clock { get; set; }
        public OptionSwitch LVR { get; set; }
        public OptionSwitch ExternalC { get; set; }
        public OptionSwitch SlowGreenMode { get; set; }
        public TouchWakeUpMode WakeUpMode { get; set; }
        public TouchDetectMode ScanMode { get; set; }
        public TouchFrameRate FrameRate { get; set; }
        public TimeBase BaseTime1 { get; set; }
        public TimeBase BaseTime2 { get; set; }
        public int FrameSize { get; set; }
        public TouchPalType PalType { get; set; }
        public BigCOption BigCOption { get; set; }
        public OptionSwitch TpNoScanOption { get; set; }
        public int ScanDuty { get; set; }
        public string PalFileName { get; set; }
        public OptionSwitch TouchHysteresisEnable { get; set; }
        public TouchHysteresisMode TouchHysteresisMode { get; set; }
        public PwmIoFrameRate PwmIoFrameRate { get; set; }
        /// <summary>
        /// ResetMaskOptions never sets this array, so it may still be null; Clone handles both the
        /// null and non-null cases.
        /// </summary>
        public bool[] IsPexConstDrive { get; set; }
        #endregion
        #region Implementation of ICloneable

        public XmlNode ConvertToXmlNode(XmlDocument doc)
        {
            return null;
        }

        public bool LoadFromXmlNode(XmlNode node)
        {
            return false;
        }

        public override object Clone()
        {
            var rc = (NY9TMaskRom) base.Clone();
            // Builds a new array of the same length and copies each flag into it, so later changes
            // to the clone's flags do not show up in this instance. When the array is null, the
            // value from the base copy is left as it is.
            if (IsPexConstDrive != null)
            {
                rc.IsPexConstDrive = new bool[IsPexConstDrive.Length];
                for (int i = 0; i < IsPexConstDrive.Length; i++)
                    rc.IsPexConstDrive[i] = IsPexConstDrive[i];
            }
            return rc;
        }
        #endregion
	}
}
