/*
 * Turns two raw byte buffers uploaded from an NX programmer into a flat list of labelled
 * UploadConfigDetail rows for display. The first buffer is read as consecutive little-endian
 * 64-bit fields, and the second as an option table holding a chip list and an SPI flash ID list at
 * fixed offsets. Chip IDs and SPI IDs are looked up through OtpManager and SPIFlashManager to fill
 * in the description text. An empty buffer or any parse failure yields an empty list rather than a
 * partial one.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.CompilerServices;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Properties;
using Quaneno.Util;

namespace Quaneno.USBClassLibrary
{
 internal class NXProgrammerConfigData : IDeviceConfigData
 {
  private readonly byte[] _uploadConfigBytes;
  private readonly byte[] _uploadOptionTableBytes;

  internal NXProgrammerConfigData(byte[] uploadConfigBytes, byte[] uploadOptionTableBytes)
  {
      _uploadConfigBytes = uploadConfigBytes;
      _uploadOptionTableBytes = uploadOptionTableBytes;
  }

  public List<UploadConfigDetail> GetConfigDetailItems()
  {
   var items = new List<UploadConfigDetail>();
   // Both buffers are required, so if either is missing or empty nothing is shown, even when the
   // other could be parsed.
   if (null == _uploadConfigBytes || _uploadConfigBytes.Length == 0||_uploadOptionTableBytes == null  ||_uploadOptionTableBytes.Length==0)
   {
    return items;
   }

   try
   {
    // Fields sit 8 bytes apart from offset 0 to 168, so the config buffer needs at least 176
    // bytes; a shorter buffer throws inside ToUInt64 and the catch returns an empty list.
    items.Add(new UploadConfigDetail(0, "SPI Flash bin checksum", BitConverter.ToUInt64(_uploadConfigBytes, 0)));
    items.Add(new UploadConfigDetail(8, "SPI Flash bin Size", BitConverter.ToUInt64(_uploadConfigBytes, 8)));
    items.Add(new UploadConfigDetail(16, "OTP bin checksum", BitConverter.ToUInt64(_uploadConfigBytes, 16)));
    items.Add(new UploadConfigDetail(24, "OTP bin Size", BitConverter.ToUInt64(_uploadConfigBytes, 24)));

    items.Add(new UploadConfigDetail(32, "Customer OTP checksum", BitConverter.ToUInt64(_uploadConfigBytes, 32)));
    items.Add(new UploadConfigDetail(40, "Customer SPI Flash checksum", BitConverter.ToUInt64(_uploadConfigBytes, 40)));
    items.Add(new UploadConfigDetail(48, "OTP IHRC Target", BitConverter.ToUInt64(_uploadConfigBytes, 48)));
    items.Add(new UploadConfigDetail(56, "OTP IHRC Over Limit", BitConverter.ToUInt64(_uploadConfigBytes, 56)));
    items.Add(new UploadConfigDetail(64, "OTP IHRC Under Limit", BitConverter.ToUInt64(_uploadConfigBytes, 64)));
    items.Add(new UploadConfigDetail(72, "OTP ILRC Target", BitConverter.ToUInt64(_uploadConfigBytes, 72)));
    items.Add(new UploadConfigDetail(80, "OTP ILRC Over Limit", BitConverter.ToUInt64(_uploadConfigBytes, 80)));
    items.Add(new UploadConfigDetail(88, "OTP ILRC Under Limit", BitConverter.ToUInt64(_uploadConfigBytes, 88)));
    items.Add(new UploadConfigDetail(96, "IHRC use Voltage", BitConverter.ToUInt64(_uploadConfigBytes, 96)));
    items.Add(new UploadConfigDetail(104, "IHRC IP", BitConverter.ToUInt64(_uploadConfigBytes, 104)));
    items.Add(new UploadConfigDetail(112, "Program High Voltage setting", BitConverter.ToUInt64(_uploadConfigBytes, 112)));
    items.Add(new UploadConfigDetail(120, "Program Low Voltage setting", BitConverter.ToUInt64(_uploadConfigBytes, 120)));
    items.Add(new UploadConfigDetail(128, "Program Writing time", BitConverter.ToUInt64(_uploadConfigBytes, 128)));

    // Bit 31 flags whether rolling code is used, and the step shown is the value masked with
    // 0x7EFFFFFF. Example: 0x80000010 gives Rolling Code:True, Step:0x010.
    var RollingCode = BitConverter.ToUInt64(_uploadConfigBytes, 136);
    var useRollingCode = (RollingCode & 0x80000000) == 0x80000000;
    var StepValue = RollingCode & 0x7EFFFFFF;
    items.Add(new UploadConfigDetail(136, "Program Normal Rolling code function", BitConverter.ToUInt64(_uploadConfigBytes, 136)) { Description = string.Format("Rolling Code:{0}, Step:0x{1:X3}", useRollingCode, StepValue) });
    items.Add(new UploadConfigDetail(144, "Program Normal Rolling Current Value", BitConverter.ToUInt64(_uploadConfigBytes, 144)));
    items.Add(new UploadConfigDetail(152, "Program Normal Rolling Start Value", BitConverter.ToUInt64(_uploadConfigBytes, 152)));
    items.Add(new UploadConfigDetail(160, "Program Normal Rolling Stop Value", BitConverter.ToUInt64(_uploadConfigBytes, 160)));

    var OperationModeStr = "Unknown";
    var OperationMode = BitConverter.ToUInt64(_uploadConfigBytes, 168);
    // Only 0xA1 and 0xA2 are recognised; any other value keeps the Unknown label.
    if (OperationMode == 0x000000A1)
    {
     OperationModeStr = "OTP Mode";
    }
    if (OperationMode == 0x000000A2)
    {
     OperationModeStr = "Flash Mode";
    }

    items.Add(new UploadConfigDetail(168, "Chip Mode", OperationMode) { Description = OperationModeStr });

    var chipNumber = BitConverter.ToUInt32(_uploadOptionTableBytes, 0);
    var spiIdCount = BitConverter.ToUInt16(_uploadOptionTableBytes, 3328);
    // Heading row that separates the config fields from the option table; its offset and value are
    // the marker 0xffff, not data read from a buffer.
    items.Add(new UploadConfigDetail(0xffff,"Option file memory map", 0xffff));
    items.Add(new UploadConfigDetail(0, "Chip ID number", chipNumber));
    items.Add(new UploadConfigDetail(4, "Option Start Address", BitConverter.ToUInt32(_uploadOptionTableBytes, 4)));
    items.Add(new UploadConfigDetail(8, "Option Size", BitConverter.ToUInt32(_uploadOptionTableBytes, 8)));

    // Each chip has a 16-byte record starting at offset 16, with the ID at +0, revision at +2,
    // option address at +4 and checksum at +8. For i = 1 these are offsets 32, 34, 36 and 40, and
    // the ID row's value is the 4 bytes covering both ID and revision.
    for (int i = 0; i < chipNumber; i++)
    {
     var chipId = BitConverter.ToUInt16(_uploadOptionTableBytes, 16 + i * 16);
     var revision = BitConverter.ToUInt16(_uploadOptionTableBytes, 18 + i * 16);
     var otp = OtpManager.GetBody(chipId, revision);
     items.Add(new UploadConfigDetail(16 + i * 16, string.Format("Chip ID{0}", i), BitConverter.ToUInt32(_uploadOptionTableBytes, 16 + i * 16)){ Description = string.Format("{0}({1})", otp.Id,otp.Revision) });
     items.Add(new UploadConfigDetail(20 + i * 16, string.Format("Chip ID{0} Option Address", i), BitConverter.ToUInt32(_uploadOptionTableBytes, 20 + i * 16)));
     items.Add(new UploadConfigDetail(24 + i * 16, string.Format("Chip ID{0} OTP+Option Check sum", i), BitConverter.ToUInt32(_uploadOptionTableBytes, 24 + i * 16)));
    }

    // The control word follows the SPI ID count: bit 1 set limits support to NY SPI flash, and bit
    // 0 set enables QE.
    var controlACBit = BitConverter.ToUInt16(_uploadOptionTableBytes,  3330);
    var support = (controlACBit & 0x2 )>>1 == 1 ? "Only Support NY SPI_Flash" : "Support All SPI_Flash";
    var qe = (controlACBit & 0x1) == 1 ? "QE Enable" : "QE Disabel";
    items.Add(new UploadConfigDetail(3328, "SPI ID number", BitConverter.ToUInt32(_uploadOptionTableBytes, 3328)) { Description = "A-Control = " + support + ";" + qe });
    // SPI entries are 4 bytes each starting at offset 3332, a 16-bit ID followed by a 16-bit
    // B-control value.
    for (int i = 0; i < spiIdCount; i++)
    {
     var id = BitConverter.ToUInt16(_uploadOptionTableBytes, 3332 + i * 4);
     // On a little-endian host GetBytes puts the low byte first, so the lookup receives the high
     // byte and then the low byte; ID 0x1234 becomes GetSpiFlash(0x12, 0x34).
     var idByte = BitConverter.GetBytes(id);
     var spi = SPIFlashManager.GetSpiFlash(idByte[1],idByte[0]);
     items.Add(new UploadConfigDetail(3332 + i * 4, string.Format("SPI ID{0}", i), id) { Description = string.Format("{0} B-Control = {1}", spi.Description, BitConverter.ToUInt16(_uploadOptionTableBytes, 3334 + i * 4)) });
    }

    return items;
   }
   catch (Exception )
   {
    return new List<UploadConfigDetail>();
   }
  }
 
 }
}
