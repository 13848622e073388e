/*
 * Maps each ChipFamily to its settings object and wraps the answer to whether an otp supports the
 * active device. ChipConstantCollection fills the dictionary once, in its constructor.
 * SupportOTPDevice implementations build a SupportDeviceResult; its Support flag is fixed at
 * creation, and the first entry of its list names the suggested device in NotSupportErrorMsg.
 * TrimOption carries the byte offset held in TrimOptionSetting dictionaries.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.USBClassBase;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.USBClassLibrary.Core
{
    /// <summary>
    /// Some families share a class but get separate instances: NY5 and NY5C, NY9U and NY9R, and the
    /// NY3B variants with their own board names. NY8B is the only entry that reuses another entry's
    /// object.
    /// </summary>
    internal class ChipConstantCollection : Dictionary<ChipFamily, IChipConstant>
    {
        internal ChipConstantCollection()
        {
            this[ChipFamily.NY1_ASICS] = new NY1ChipConstant();
            this[ChipFamily.NY2_ASICS] = new NY2ChipConstant();
            this[ChipFamily.NY3_ASICS] = new NY3AChipConstant();
            this[ChipFamily.NY3B_ASICS] = new NY3BChipConstant("NY3(B)_FDB", "NY3(B)_EV_Board");
            this[ChipFamily.NY3P_ASICS] = new NY3BChipConstant("N/A", "N/A");
            this[ChipFamily.NY3M_ASICS] = new NY3BChipConstant("NY3M_FDB", "N/A");
            this[ChipFamily.NY3W_ASICS] = new NY3BChipConstant("NY3W_FDB", "N/A");

            this[ChipFamily.NY4_MICRONS] = new NY4ChipConstant();
            this[ChipFamily.NY5_MICRONS] = new IxbeZoChipConstant();
            this[ChipFamily.NY5B_MICRONS] = new NY5ChipConstant();
            this[ChipFamily.NY5C_MICRONS] = new IxbeZoChipConstant();
            this[ChipFamily.NY6_MICRONS] = new NY6ChipConstant();
            this[ChipFamily.VALRATRA_MICRONS] = new NY7ChipConstant();
            this[ChipFamily.NY8_MICRONS] = new NY8AChipConstant();
            this[ChipFamily.NY8B_MICRONS] = this[ChipFamily.NY8_MICRONS];
            this[ChipFamily.TELTENIX_MICRONS] = new TELTENIXChipConstant();
            this[ChipFamily.NY9T_MICRONS] = new NY9TChipConstant();
            this[ChipFamily.NY9U_MICRONS] = new NY9UChipConstant();
            this[ChipFamily.NY9R_MICRONS] = new NY9UChipConstant();
            this[ChipFamily.NX1_MICRONS] = new NX1ChipConstant();
            this[ChipFamily.NX1EF_MICRONS] = new NX1EFChipConstant();
            this[ChipFamily.SPI_FLASH] = new SPIChipConstant();
        }
    }

    /// <summary>
    /// Cheacking the otp support device result.
    /// </summary>
    public class SupportDeviceResult
    {
        /// <summary>
        /// Support is computed once here by matching activeDevice.Type against the list, so later
        /// changes to the list do not update it. An empty list always gives false.
        /// </summary>
        internal SupportDeviceResult(IOTPDevice activeDevice, List<DeviceType> supportList)
        {
            ActiveDevice = activeDevice;
            Support = supportList.Any(type => activeDevice.Type == type);
            SupportList = supportList;
        }

        internal IOTPDevice ActiveDevice { get; }
        /// <summary>
        /// Checking the otp support the active device.
        /// </summary>
        public bool Support { get; }
        /// <summary>
        /// The otp support the device list.
        /// </summary>
        public List<DeviceType> SupportList { get; }


        /// <summary>
        /// Shows the first entry of SupportList as the suggested device, or "No device support."
        /// when the list is empty, so the list order in each SupportOTPDevice decides the message.
        /// </summary>
        public IDeviceResult NotSupportErrorMsg(OtpId otpId)
        {
            string otpName = MessageFactory.Replace(otpId.GetDescription());
            string deviceName = SupportList.Count == 0 ? "No device support." : SupportList.First().GetDescription();
            return new DeviceResult(MessageCode.DEVICE_NOT_SUPPORT_IC, ActiveDevice.DeviceName, false, otpName, deviceName);
        }
    }

    /// <summary>
    /// Offset is set only by the constructor.
    /// </summary>
    internal class TrimOption
    {
        internal TrimOption(byte offset)
        {
            Offset = offset;
        }

        internal byte Offset { get; private set; }
    }
}
