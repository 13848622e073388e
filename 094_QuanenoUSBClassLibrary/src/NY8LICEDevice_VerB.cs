/*
 * Sets up the emulator for the VerB hardware with its own class GUID and the TELTENIX_ICE_VERB
 * firmware image. The required firmware version is 0x0107. It uses the EV command class for every
 * download, whatever EV is detected.
 */
using Quaneno.USBClassLibrary.NYDevices.ICE.Command;
using Quaneno.Util;
using System;

namespace Quaneno.USBClassLibrary
{
    public class NY8LICEDevice_VerB : NY8LICEDevice
    {
        public override string DeviceName { get; } = EnumEx.GetDescription(DeviceType.TELTENIX_ICE_VERB);

        public NY8LICEDevice_VerB() : base(CLASS_ID, true)
        {

        }
        public NY8LICEDevice_VerB(bool updateFirmware) : base(CLASS_ID, updateFirmware)
        {
        }

        public static readonly Guid CLASS_ID = new Guid("CC4B9426-6612-4176-9C34-00E090596810");

        public static int CURRENT_FIRMEARE
        {
            get
            {
                return 0x0107;
            }
        }

        public override DeviceType Type { get { return DeviceType.TELTENIX_ICE_VERB; } }

        public override bool UpdateFirmware(bool isShowUI = true)
        {
            return UpdateFirmwareInner(CURRENT_FIRMEARE, Properties.Resources.TELTENIX_ICE_VERB_Firmware, isShowUI);
        }
        public override bool ManualUpdateFirmware(bool isShowUI = true)
        {
            return DownloadFirmware(Properties.Resources.TELTENIX_ICE_VERB_Firmware, isShowUI);
        }

        /// <summary>
        /// Ignores ev, so even the null that Download passes yields the EV command class.
        /// </summary>
        internal override IICECommand GetCommand(Quaneno.Core.Ev ev)
        {
            // Creates a new command object on each call, built on the shared kernel.
            return new ARMBaseICECommand_TELTENIX_EV(kernel);
        }
    }


}
