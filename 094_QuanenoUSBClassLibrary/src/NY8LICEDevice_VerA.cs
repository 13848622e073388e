using System;
using Quaneno.USBClassLibrary.NYDevices.ICE.Command;
using Quaneno.Util;

namespace Quaneno.USBClassLibrary
{
    public class NY8LICEDevice_VerA : NY8LICEDevice
    {
        public override string DeviceName { get; } = EnumEx.GetDescription(DeviceType.TELTENIX_ICE);
        /// <summary>
        /// The parameterless constructor turns on automatic firmware updates at connection.
        /// </summary>
        public NY8LICEDevice_VerA() : base(CLASS_ID, true)
        {

        }

        public NY8LICEDevice_VerA(bool updateFirmware) : base(CLASS_ID, updateFirmware)
        {
        }

        /// <summary>
        /// Selects the USB device class that identifies this hardware version.
        /// </summary>
        public static readonly Guid CLASS_ID = new Guid("6A1D8734-078D-48EC-9482-155F7AD29869");

        public static int CURRENT_FIRMEARE
        {
            get
            {
                // Connected units with a firmware version below 0x0103 are reflashed with the
                // embedded TELTENIX_ICE image.
                return 0x0103;
            }
        }

        /// <summary>
        /// This version reports TELTENIX_ICE_VERB as its device type.
        /// </summary>
        public override DeviceType Type { get { return DeviceType.TELTENIX_ICE_VERB; } }


        public override bool UpdateFirmware(bool isShowUI = true)
        {
            return UpdateFirmwareInner(CURRENT_FIRMEARE, Quaneno.USBClassLibrary.Properties.Resources.TELTENIX_ICE_Firmware, isShowUI);
        }

        public override bool ManualUpdateFirmware(bool isShowUI = true)
        {
            return DownloadFirmware(Properties.Resources.TELTENIX_ICE_Firmware, isShowUI);
        }

        /// <summary>
        /// Always uses the plain TELTENIX command class, whatever EV is attached.
        /// </summary>
        internal override IICECommand GetCommand(Quaneno.Core.Ev ev)
        {
            return new ARMBaseICECommand_TELTENIX(kernel);
        }
    }


}
