/*
 * Engineering commands on top of firmware update: a generic command with two argument bytes,
 * writing a 32-bit device id, running an action on raw bin data with optional oscillator trim, and
 * reading program info.
 */
using Quaneno.Bin.Core;
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary
{
    public interface IWriterEngineerCommand : IEngineerUpdateFirmware
    {
        IDeviceResult CommonCommand(WriterEngineerCommandTable command, byte cmdByte2, byte cmdByte3);

        IDeviceResult WriteDeviceId(uint deviceId);

        IDeviceResult ExecuteAction(IBinFile binFile, WriterConfigData config, byte[] binRawData, ActionType action, bool modifyTrimOsc, byte trimOscType);

        IDeviceResult ReadProgramInfo(out byte[] programInfo);

        /// <summary>
        /// The frequency is passed as text, and trim readings come back as a list of uint through
        /// readOscTrim.
        /// </summary>
        IDeviceResult UploadRealTrimData(string freqText, uint trimWidth, byte vddType, byte enterMode, byte oscType, byte ldoType, out List<uint> readOscTrim);
    }
}
