/*
 * Holds the mask-option settings for one NY9UB chip on top of MicronMaskRomBase. The constructor
 * calls ResetMaskOptions, which sets defaults for the transmit, receive, key-scan, low-voltage,
 * clock, trim, watchdog and dump options and turns each NY9UBMicronPin in Pins into a pulled-high
 * input. Only the LVR and LVD voltage defaults depend on the chip id, through two private helpers;
 * every other default is fixed.
 */
using System;
using System.Linq;
using System.Xml;
using Quaneno.Util;

namespace Quaneno.Core
{
	public class NY9UBMaskRom : MicronMaskRomBase, IXmlConvertable
	{
        internal NY9UBMaskRom(MaskRomId id, ChipSeries series
            , MicronMaskRomProfileBase profile)
            : base(id, series, profile)
        {
            // Called here so that each new instance starts with default options; the LVR and LVD
            // choices read Id.
            ResetMaskOptions();
        }

        #region Implementation of MaskRom

        public sealed override void ResetMaskOptions()
        {
            TxOption = TxOption.Id_1;
            RxOption = RxOption.U_5;
            KeyScanFreq = KeyScanFreq.FREQ_15_625;
            LvrEnable = OptionSwitch.ENABLE;
            // Unlike the fixed values around them, these two defaults are looked up from the chip
            // id.
            LvrVoltage = GetDefaultLvr();
            LvdVoltage = GetDefaultLvd();
            SystemClock = SystemClock.CLOCK_8MHZ;
            TxSlewRate = TxSlewRate.Normal;
            RxDataDump = RxDataDump.Normal;
            TrimSetting = TrimOffset.NoChange;
            TxToPD0 = OptionSwitch.DISABLE;
            WdtEnable = OptionSwitch.ENABLE;
            WdtOverflowTime = TimeBase.Ms225;
            TxsOption = 3;
            LvrDebounceTime = TimeBase.Us2;
            TxDrivingLvr = OptionSwitch.DISABLE;
            DumpCommand = OptionSwitch.DISABLE;

            // Pins of other types are skipped by OfType. Each NY9UB pin becomes a pulled-high
            // input with a low initial output, and both scanning and wake-up are enabled.
            foreach (var pin in Pins.OfType<NY9UBMicronPin>())
            {
                pin.PinType = MicronPinType.INPUT;
                pin.InputType = MicronPinInputType.PULL_HIGH;
                pin.OutputInitial = OutputInitial.LOW;
                pin.TScanEnable = OptionSwitch.ENABLE;
                pin.WakeupEnable = OptionSwitch.ENABLE;
            }
        }

        #endregion

        #region Implementation of MicronMaskRom
        public TxOption TxOption { get; set; }
        public RxOption RxOption { get; set; }
        public KeyScanFreq KeyScanFreq { get; set; }
        public OptionSwitch LvrEnable { get; set; }
        public LvrVoltage LvrVoltage { get; set; }
        public LvdVoltage LvdVoltage { get; set; }
        public SystemClock SystemClock { get; set; }
        public TxSlewRate TxSlewRate { get; set; }
        public RxDataDump RxDataDump { get; set; }
        public TrimOffset TrimSetting { get; set; }
        public OptionSwitch TxToPD0 { get; set; }
        public OptionSwitch WdtEnable { get; set; }
        public TimeBase WdtOverflowTime { get; set; }
        public int TxsOption { get; set; }
        public TimeBase LvrDebounceTime { get; set; }
        public OptionSwitch TxDrivingLvr { get; set; }
        public OptionSwitch DumpCommand { get; set; }
        #endregion

        #region Implementation of ICloneable
        /// <summary>
        /// Adds nothing beyond casting the base copy to NY9UBMaskRom.
        /// </summary>
        public override object Clone()
        {
            return (NY9UBMaskRom) base.Clone();
        }
        public XmlNode ConvertToXmlNode(XmlDocument doc)
        {
            return null;
        }

        public bool LoadFromXmlNode(XmlNode node)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Checks the three ids that have their own LVR level, one after another. For example,
        /// NY9UP08A returns V17, while any id not listed here falls through to V18.
        /// </summary>
        private LvrVoltage GetDefaultLvr()
        {
            if (Id == MaskRomId.NY9UP01A)
                return LvrVoltage.V16;
            if (Id == MaskRomId.NY9UP08A)
                return LvrVoltage.V17;
            if (Id == MaskRomId.NY9UP02A)
                return LvrVoltage.V15;
            return LvrVoltage.V18;
        }

        /// <summary>
        /// Only NY9UP08A gets V23. Every other id gets V24, including NY9UP01A and NY9UP02A, which
        /// do have their own LVR levels.
        /// </summary>
        private LvdVoltage GetDefaultLvd()
        {
            if (Id == MaskRomId.NY9UP08A)
                return LvdVoltage.V23;
            return LvdVoltage.V24;
        }
	}
}
