/*
 * Reads an SPI bin file by fixed byte offsets. The whole stream is read into EvData, and a
 * byte-sum checksum and an application version are taken from a trailer near the end. For the NX1
 * series, the SPI flash mode is read from a header bit. Each helper saves and restores the stream
 * position.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
  internal class SPIPastBinFileReader : PastBaseBinFileReader
  {
    protected readonly FormatException ErrorMessageException;

    internal SPIPastBinFileReader(string fileName) : this(File.OpenRead(fileName)) { }
    internal SPIPastBinFileReader(Stream inStream) : base(inStream)
    {
      // This is assigned before the checksum is read, because a mismatch throws this exception.
      ErrorMessageException = new FormatException("not a Quaneno spi bin file format.");

      ReadData();

      long afterPosition = BinaryReader.BaseStream.Position;
      CheckSum = GetCheckSum;
      ApplicationVersion = GetApplicationVersion;
      BinaryReader.BaseStream.Position = afterPosition;

      var file = new SPIViewBinFile(this);

      if (ChipSeries == ChipSeries.NX1)
      {
        var type = GetSPIAccessMode;
        file?.Option.Add(OptionItem.NX1_SPIFlashModeType, new Option<SPIFlashModeType>(type, (long)QuanenoRiffSPINX1BinFileBaseInfo.SPIFlashModeTypeConverter.Convert(type)));
      }

      BinFile = file;
      ReadFileChecksum(uint.MaxValue);
    }

    #region Read
    private void ReadData()
    {
      long afterPosition = BinaryReader.BaseStream.Position;
      // The buffer is sized to the full stream length and filled from offset 0, whatever the
      // current position is.
      EvData = new byte[BinaryReader.BaseStream.Length];
      BinaryReader.BaseStream.Position = 0;
      BinaryReader.BaseStream.Read(EvData, 0, EvData.Length);
      BinaryReader.BaseStream.Position = afterPosition;
    }

    internal string CheckSum { get; private set; }
    private string GetCheckSum
    {
      get
      {
        long afterPosition = BinaryReader.BaseStream.Position;
        long length = BinaryReader.BaseStream.Length;

        BinaryReader.BaseStream.Position = 0;
        byte[] full = new byte[length];
        BinaryReader.Read(full, 0, full.Length);

        // The stored checksum is the 32-bit value 16 bytes before the end, so the stream must be
        // at least 16 bytes long.
        BinaryReader.BaseStream.Position = length - 16;
        uint checksum = BinaryReader.ReadUInt32();

        // Those four bytes are zeroed in the copy so that the stored value is left out of the sum.
        Buffer.BlockCopy(BitConverter.GetBytes(0), 0, full, (int)length - 16, 4);
        var cscal = full.Aggregate((uint)0, (current, data) => current + data);

        BinaryReader.BaseStream.Position = afterPosition;
        // Only the low 24 bits are compared, as six hex digits. For example, a sum of 0x01ABCDEF
        // matches a stored 0x00ABCDEF, giving "ABCDEF".
        if (string.Format("{0:X6}", cscal & 0xffffff) != string.Format("{0:X6}", checksum & 0xffffff))
          throw ErrorMessageException;

        return string.Format("{0:X6}", cscal & 0xffffff);
      }
    }

    internal ProductVersion ApplicationVersion { get; private set; }
    private ProductVersion GetApplicationVersion
    {
      get
      {
        long position = BinaryReader.BaseStream.Position;
        // The version is the 32-bit value 12 bytes before the end. For example, 1203 gives a major
        // of "12" and a minor of "03".
        BinaryReader.BaseStream.Position = BinaryReader.BaseStream.Length - 12;
        uint version = BinaryReader.ReadUInt32();
        string majorVersion = string.Format("{0}", Math.Floor(version / (double)100));
        string minorVersion = string.Format("{0:00}", (version - Math.Floor(version / (double)100) * 100));
        BinaryReader.BaseStream.Position = position;
        return new ProductVersion(majorVersion, minorVersion, "0", "00");
      }
    }

    private SPIFlashModeType GetSPIAccessMode
    {
      get
      {
        long position = BinaryReader.BaseStream.Position;
        BinaryReader.BaseStream.Position = 1;
        // Bit 0x08 of the byte at offset 1 selects mode value 2 when set and 1 otherwise.
        var type = (BinaryReader.BaseStream.ReadByte() & 0x08) != 0 ? 2 :1;
        BinaryReader.BaseStream.Position = position;
        return (SPIFlashModeType)type;
      }
    }
    #endregion
  }
}
