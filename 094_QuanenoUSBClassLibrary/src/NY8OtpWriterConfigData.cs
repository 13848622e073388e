/*
 * Decodes the configuration and option-table bytes uploaded from an NY8 OTP writer into a list of
 * labelled UploadConfigDetail rows. Config fields are of mixed widths (single bytes, and 16-bit
 * and 24-bit little-endian values) at fixed offsets, and some rows carry fixed help text that
 * explains their bit layout. Chip IDs are resolved through OtpManager, and the EEPROM and chip
 * action bytes become descriptions by being fed to action objects. A missing buffer or any
 * exception gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.USBClassLibrary
{
 internal class NY8OtpWriterConfigData : IDeviceConfigData
 {
  private readonly byte[] _uploadConfigBytes;

  private readonly byte[] _uploadOptionTableBytes;

  internal NY8OtpWriterConfigData(byte[] uploadConfigBytes,byte[] uploadOptionTableBytes)
  {
      _uploadConfigBytes = uploadConfigBytes;
      _uploadOptionTableBytes = uploadOptionTableBytes;
  }

  public List<UploadConfigDetail> GetConfigDetailItems()
  {
   var items = new List<UploadConfigDetail>();
   if (null == _uploadConfigBytes || _uploadConfigBytes.Length == 0 || _uploadOptionTableBytes == null || _uploadOptionTableBytes.Length == 0)
   {
    return items;
   }

   try
   {
    items.Add(new UploadConfigDetail(0, "Operation", _uploadConfigBytes[0]));
    items.Add(new UploadConfigDetail(1, "Command", _uploadConfigBytes[1]));
    var chipId0 = BitConverter.ToUInt16( _uploadConfigBytes, 2);
    var revision0 = BitConverter.ToUInt16(_uploadConfigBytes, 4);
    var otp0 = OtpManager.GetBody(chipId0, revision0);
    // The chip ID at offset 2 and the revision at offset 4 are looked up together, so the Chip ID0
    // and Chip ID1 rows share one description.
    items.Add(new UploadConfigDetail(2, "Chip ID0", chipId0) { Description = string.Format("{0}({1})", otp0.Id, otp0.Revision) });
    items.Add(new UploadConfigDetail(4, "Chip ID1", revision0) { Description = string.Format("{0}({1})", otp0.Id, otp0.Revision) });

    items.Add(new UploadConfigDetail(6, "Bin Length", BitConverter.ToUInt16(_uploadConfigBytes, 6)));

    items.Add(new UploadConfigDetail(8, "Trim Setting", _uploadConfigBytes[8]){Description = "High 4bit(VHRC OSCType):13.6MHz/16MHz/20.8MHz/32MHz:0/1/2/3\nLow 4bit(IHRC OSCType):20MHz/16MHz/32KHz:0/1/2"});
    items.Add(new UploadConfigDetail(9, "Trim VDD", _uploadConfigBytes[9]){Description = "High 4bit:(ILRC OSCType):32K:2/4。\nLow 4bit:TrimOSC VDD Select 3V/4.5V/5V→1/2/0" });
    items.Add(new UploadConfigDetail(10, "Target Trim OSC Count", BitConverter.ToUInt16(_uploadConfigBytes, 10)));
    items.Add(new UploadConfigDetail(12, "Trim OSC Count Upper Bond", BitConverter.ToUInt16(_uploadConfigBytes, 12)));
    items.Add(new UploadConfigDetail(14, "Trim OSC Count Lower Bond", BitConverter.ToUInt16(_uploadConfigBytes, 14)));
    items.Add(new UploadConfigDetail(16, "Target Trim 32K OSC Count", BitConverter.ToUInt16(_uploadConfigBytes, 16)));
    items.Add(new UploadConfigDetail(18, "Trim OSC 32K Count Upper Bond", BitConverter.ToUInt16(_uploadConfigBytes, 18)));
    items.Add(new UploadConfigDetail(20, "Trim OSC 32K Count Lower Bond", BitConverter.ToUInt16(_uploadConfigBytes, 20)));
    // One 16-bit read at offset 22 feeds four rows, and only bits 0 to 3 are tested: bit 0 is
    // enable, bit 1 is writing time, bit 2 is custom mode, and bit 3 set means repeat is disabled.
    var options = BitConverter.ToUInt16(_uploadConfigBytes, 22);
    var rollingcodeEnable = (options & 1) == 1 ? "Enable" : "Disable"; 
    var rollingCodeMode = (options & 4) >> 2 == 1 ? "Custom" : "Preset";
    var repeatedField = (options & 8) >> 3 == 0 ? "Enable" : "Disable";
    items.Add(new UploadConfigDetail(22, "Rolling Code Enable Bit[0]", options) { Description = rollingcodeEnable });
    items.Add(new UploadConfigDetail(22, "Rolling Code Mode Bit[2]", options) { Description = rollingCodeMode});
    items.Add(new UploadConfigDetail(22, "Repeat Rolling Code Bit[3]", options) { Description = repeatedField });
    var incomplete = (options >> 1) & 1;
    var enable = incomplete == 1 ;
    var wt = enable ? "Enable" : "Disable";
    items.Add(new UploadConfigDetail(22, "Writing Time Bit[1]", options) { Description = wt });
    items.Add(new UploadConfigDetail(23, "Step Value", _uploadConfigBytes[23]));
    // Start and end are 3-byte values at offsets 24 and 27. Four bytes are read and the top byte
    // is masked off, so the read at offset 27 needs the buffer to reach byte 30. Example: bytes 01
    // 02 03 xx give 0x030201.
    items.Add(new UploadConfigDetail(24, "Start Value", BitConverter.ToUInt32(_uploadConfigBytes, 24)&0xffffff ));
    items.Add(new UploadConfigDetail(27, "End Value", BitConverter.ToUInt32(_uploadConfigBytes, 27) & 0xffffff));
    var eepromActionMode = _uploadConfigBytes[30];
    // The raw mode byte is applied to a new action object only so that its Mode enum description
    // can be shown.
    var eeprom = new ExternalMemoryDeviceAction(ExternalMemoryType.EEPROM);
    eeprom.SetActionMode(false,eepromActionMode);
    items.Add(new UploadConfigDetail(30,"EEPROM Action Mode", eepromActionMode ){ Description = EnumEx.GetDescription(eeprom.Mode) });

    items.Add(new UploadConfigDetail(32, "Rolling Code Only Mode", _uploadConfigBytes[32]));

    var chipActionMode = _uploadConfigBytes[33];
    var c = new ChipDeviceAction(ChipType.OTP);
    c.SetActionMode(false,chipActionMode);

    items.Add(new UploadConfigDetail(33, "Chip Action Mode", chipActionMode) { Description = EnumEx.GetDescription(c.Mode) });

    items.Add(new UploadConfigDetail(34, "Q-Writer Version", _uploadConfigBytes[34]){Description = "bit0, 0:Beta, 1:Release"});
    items.Add(new UploadConfigDetail(35, "Enforce Program", _uploadConfigBytes[35]) { Description = "bit 0:開啟強燒功能, bit1:NY8-OTP_Writer Protect, bit2:設定強燒後允許做Verify" });
    items.Add(new UploadConfigDetail(36, "Firmware Checksum", BitConverter.ToUInt16(_uploadConfigBytes, 36)));
    var checksun = BitConverter.ToUInt16(_uploadConfigBytes, 38);
    // The bin checksum is 24 bits wide: byte 86 supplies bits 16 to 23 above the 16-bit value at
    // offset 38. Example: byte 86 = 0x01 and 0x2345 give 0x012345.
    var csBin = _uploadConfigBytes[86]<<0x10 | checksun;
    items.Add(new UploadConfigDetail(38, "Bin Checksum", (ulong)csBin));
    items.Add(new UploadConfigDetail(40, "EEPROM Size", _uploadConfigBytes[40]));

    items.Add(new UploadConfigDetail(41, "Rolling code Type", _uploadConfigBytes[41]) { Description = "High 4bit:Not Use, Low 4bit:Rolling code Type：8bit / 14bit(0/1)" });

    // Writing times also uses a masked 4-byte read, which keeps bytes 83 to 85.
    items.Add(new UploadConfigDetail(83, "Writing Times", BitConverter.ToUInt32(_uploadConfigBytes, 83) & 0xffffff));
    var chipName0 = BitConverter.ToUInt32(_uploadConfigBytes, 87);
    var chipName1 = BitConverter.ToUInt32(_uploadConfigBytes, 91);
    var cn0Byte = BitConverter.GetBytes(chipName0);
    var cn1Byte = BitConverter.GetBytes(chipName1);
    // Reversing each value's bytes flips the stored order before ASCII decoding. Both rows show
    // the text from offset 91 followed by the text from offset 87.
    Array.Reverse(cn0Byte,0, cn0Byte.Length);
    Array.Reverse(cn1Byte,0, cn1Byte.Length);
    var str0 = Encoding.ASCII.GetString(cn0Byte);
    var str1 = Encoding.ASCII.GetString(cn1Byte);
    items.Add(new UploadConfigDetail(87, "Chip ID0 Name", chipName0) { Description = str1+str0 });
    items.Add(new UploadConfigDetail(91, "Chip ID1 Name", chipName1) { Description = str1+str0 });

    items.Add(new UploadConfigDetail(0xffff,"Support chip List as follow :",0xffff));
    // The option table keeps its chip count at byte 1, and entries are 6 bytes apart from offset
    // 8, ID then revision. For i = 2 these are offsets 20 and 22, and the row value is the 4 bytes
    // covering both.
    var cntChip = _uploadOptionTableBytes[1];
    items.Add(new UploadConfigDetail(1, "Chip ID Count", cntChip));
    for (int i = 0; i < cntChip; i++)
    {
     var chipId = BitConverter.ToUInt16(_uploadOptionTableBytes, 8 +i*6);
     var revision = BitConverter.ToUInt16(_uploadOptionTableBytes,  10 +i*6);
     var otp = OtpManager.GetBody(chipId, revision);
     items.Add(new UploadConfigDetail(8 + i * 6, string.Format("Chip ID{0}", i), BitConverter.ToUInt32(_uploadOptionTableBytes, 8 + i * 6)) { Description = string.Format("{0}({1})", otp.Id, otp.Revision) });
    }

    return items;
   }
   catch (Exception)
   {
    return new List<UploadConfigDetail>();
   }
  }
 }
}
