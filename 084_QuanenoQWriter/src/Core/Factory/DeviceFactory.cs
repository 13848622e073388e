/*
 * Extension method that wraps a USB IDevice in the writer class matching its DeviceType and hands
 * the device to that class's constructor. A null device, or any type without a case, gets a
 * Writer_UnknownDevice. Callers therefore always receive an object and never null.
 */
using Quaneno.USBClassLibrary;
using System;

namespace Quaneno.QWriter.Core.Factory
{
    /// <summary>
    /// 主要功能: Device物件的工廠
    /// 備註說明: none
    /// 時間: 2012/11/13 AM 10:27:00
    /// </summary>
    public static class DeviceFactory
    {
        #region Methods

        /// <summary>
        /// As an extension on IDevice, it can be called as device.GetDevice() even on a null
        /// reference, which the first check handles.
        /// </summary>
        public static IWriter_Device GetDevice(this IDevice device)
        {
            if (device == null) { return new Writer_UnknownDevice(); }

            // Each device type maps to exactly one writer class. The two QLINK types and the two
            // NY8 OTP writer types get separate versioned classes; for example, QLINK_VerB yields
            // Writer_QLinkDeviceVerB.
            switch (device.Type)
            {
                case DeviceType.FDB_WRITER:
                    return new Writer_FDBWriter(device);
                case DeviceType.QFDB_WRITER:
                    return new Writer_QFDBWriter(device);
                case DeviceType.NY_TOTP:
                    return new Writer_NYRomter(device);
                case DeviceType.OTP:
                    return new Writer_OTPWriter(device);
                case DeviceType.OTPC:
                    return new Writer_OTPWriterVerC(device);
                case DeviceType.Multi_OTPWriter:
                    return new Writer_MultiOTPWriter(device);
                case DeviceType.NY3LRomter:
                    return new Writer_NY3LRomter(device);
                case DeviceType.NY8_OTPWriter:
                    return new Writer_NY8OTPWriter(device);
                case DeviceType.NX_Programmer:
                    return new Writer_NXProgrammer(device);
                case DeviceType.QLINK:
                    return new Writer_QLinkDeviceVerA(device);
                case DeviceType.NY8_OTPWriterVerB:
                    return new Writer_NY8OTPWriterVerB(device);
                case DeviceType.Lapis_OTPWriter:
                    return new Writer_LapisOTPWriter(device);
                case DeviceType.SmartWriter_VerA:
                    return new Writer_SmartWriterVerA(device);
                case DeviceType.NYRomterC:
                    return new Writer_NYRomterC(device);
                case DeviceType.QLINK_VerB:
                    return new Writer_QLinkDeviceVerB(device);
                case DeviceType.MCU_Writer:
                    return new Writer_McuWriter(device);
                case DeviceType.NYLINK:
                    return new Writer_NYLinkDevice(device);
            }
            return new Writer_UnknownDevice();
        }

        #endregion Methods
    }
}
