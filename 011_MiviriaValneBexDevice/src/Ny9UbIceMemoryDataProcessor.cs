/*
 * Turns raw cell data read from an IEmulator device into named register values, RAM and ROM views
 * for the NY9U bodies in Ny9UbMemoryInfomations. The constructor rebuilds the shared
 * Ny9UbRegisterGroup list in a fixed order that the group names, GetRegisterGroup's index lookup
 * and ParseRegisterValue rely on. ParseRegisterData keeps the low nibble of 128 register cells and
 * then decodes every register; GetSpecialLocationRegisterValue assembles PC from four nibbles. RAM
 * is one contiguous 512-cell area starting at cell 256, both for reading in ParseRamData and for
 * writing through SetRamData. ROM is read through ICEDevice2 and packed into 10-bit words.
 */
using System.Collections.Generic;
using Quaneno.USBClassLibrary;

namespace Miviria.ValneBex.Device
{
  /// <summary>
  /// The register tables are static, so all instances share the same IceRegister objects and their
  /// decoded values.
  /// </summary>
  internal class Ny9UbIceMemoryDataProcessor : IceMemoryDataProcessor
  {
    /// <summary>
    /// Static and shared by every instance; the constructor clears it before adding its groups, so
    /// repeated construction does not duplicate them.
    /// </summary>
    internal static List<IceRegister[]> Ny9UbRegisterGroup = new List<IceRegister[]>();

    /// <summary>
    /// Ny9Ub 暫存器子暫存器: RPT
    /// </summary>
    internal static IceRegister[] RptSubRegister =
    {
      new IceRegister("RPT0", 0x18, 1, 4, "--", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble),
      new IceRegister("RPT1", 0x19, 1, 4, "--", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble),
      new IceRegister("RPT2", 0x1A, 1, 4, "--", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble),
      new IceRegister("RPT3", 0x1B, 1, 4, "--", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.ThreeBit012),
    };
    /// <summary>
    /// Ny9Ub 暫存器
    /// </summary>
    internal static IceRegister[] Ny9UbRegister =
    {
      new IceRegister("C Flag", 36, 1, 1, "--", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.OneBit1),
      new IceRegister("Z Flag", 36, 1, 1, "--", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.OneBit0),
      new IceRegister("ACC", 35, 1, 4, "--", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble),
      new IceRegister("ROD1", 33, 1, 4, "--", "R", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble),
      new IceRegister("ROD2", 34, 1, 4, "--", "R", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble),
      new IceRegister("PC", 16, 4, 4, "--", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.SpecialLocation),
      new IceRegister("PG", 0, 1, 4, "0x00", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble),
      new IceRegister("RPT", 0x18, 4, 4, "--", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble,
        new SubIceRegister(true, 0xFFFFFFu, "RPT", RptSubRegister, false)
      ),
      new IceRegister("XMD", 32, 1, 4, "--", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble)
    };
    /// <summary>
    /// Ny9Ub 暫存器狀態
    /// </summary>
    internal static IceRegister[] Ny9UbState =
    {
      new IceRegister("DTLN", 1, 1, 4, "0x01", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble),
      new IceRegister("DTLH", 2, 1, 4, "0x02", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble),
      new IceRegister("INT", 3, 1, 4, "0x03", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble),
      new IceRegister("TMC", 4, 1, 4, "0x04", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble),
      new IceRegister("LVD", 5, 1, 4, "0x05", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble),
      new IceRegister("IRTX", 6, 1, 4, "0x06", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble),
      new IceRegister("IRRX", 7, 1, 4, "0x07", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble),
      new IceRegister("TCS", 38, 1, 4, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble)
    };
    /// <summary>
    /// Ny9Ub Port 暫存器
    /// </summary>
    internal static IceRegister[] Ny9UbPort =
    {
      new IceRegister("PA PAD", 8, 1, 4, "--", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PB PAD", 9, 1, 4, "--", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PC PAD", 10, 1, 4, "--", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PD PAD", 11, 1, 4, "--", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PD DIR", 12, 1, 4, "--", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PD ATT", 13, 1, 4, "--", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble)
    };
    /// <summary>
    /// Ny9Ub Body List
    /// </summary>
    internal static MemoryInformation[] Ny9UbMemoryInfomations = {
      new MemoryInformation("NY9U032B", 8, 56, 1, 8192, 8),
      new MemoryInformation("NY9U064B", 8, 56, 1, 16384, 8)
    };

    /// <summary>
    /// Minimum input length for ParseRegisterData, and the number of cells it copies.
    /// </summary>
    private const int RegisterSize = 128;
    private const int RamSize = 512;
    /// <summary>
    /// RAM occupies cells 256 to 767 of the read buffer, so ParseRamData needs at least 256 + 512 =
    /// 768 entries; SetRamData adds the same offset when writing.
    /// </summary>
    private const int RamDataStartAddress = 256;
    /// <summary>
    /// Column count reported by GetMemoryInformation for both RAM and ROM.
    /// </summary>
    private const int MemoryPadColumnNumber = 8;

    public Ny9UbIceMemoryDataProcessor(IEmulator iceDevice, string bodyName)
      : base(iceDevice, bodyName)
    {
      // Clearing first keeps the list at three entries. The Add order gives indexes 0 to 2,
      // matching GetRegisterGroupNameArray.
      Ny9UbRegisterGroup.Clear();
      Ny9UbRegisterGroup.Add(Ny9UbRegister);
      Ny9UbRegisterGroup.Add(Ny9UbState);
      Ny9UbRegisterGroup.Add(Ny9UbPort);
    }

    public override string[] GetRegisterGroupNameArray()
    {
      string[] nameArray =
      {
        "System Register",
        "System State",
        "Port"
      };
      return nameArray;
    }

    public override bool GetRegisterData(string registerName, out IceRegister register)
    {
      return GetRegisterData(registerName, Ny9UbRegisterGroup, out register);
    }

    public override bool GetRegisterGroup(IceRegisterType type, out IceRegister[] registerGroup)
    {
      // The enum's integer value is the list index. A value outside 0 to 2 throws
      // ArgumentOutOfRangeException rather than returning false.
      int location = (int)type;
      registerGroup = Ny9UbRegisterGroup[location];
      return true;
    }

    public override IceRegister GetParentRegister(IceRegister subRegister)
    {
      return GetParentRegister(subRegister, Ny9UbRegisterGroup);
    }

    public override bool SetRamData(int address, int data)
    {
      // RAM address 10 is written at bus address 266.
      return IceDevice.WriteBus(address + RamDataStartAddress, data);
    }

    public override bool GetMemoryInformation(string bodyName, MemoryTypes type, out MemoryPadInfo memoryPadInfo)
    {
      // Stays all -1 when no body name matches (case-sensitive) or when type is neither Ram nor
      // Rom.
      memoryPadInfo = new MemoryPadInfo(-1, -1, -1, -1);
      foreach (MemoryInformation memoryInformation in Ny9UbMemoryInfomations)
      {
        if (memoryInformation.BodyName == bodyName)
        {
          switch (type)
          {
            case MemoryTypes.Ram:
              memoryPadInfo.MemoryPageNumber = memoryInformation.RamPageNumber;
              memoryPadInfo.BytesPerPage = memoryInformation.RamBytesPerPage;
              memoryPadInfo.SfrNumber = memoryInformation.SfrNumber;
              memoryPadInfo.MemoryPadColumnNumber = MemoryPadColumnNumber;
              return true;
            case MemoryTypes.Rom:
              memoryPadInfo.MemoryPageNumber = memoryInformation.RomPageNumber;
              memoryPadInfo.BytesPerPage = memoryInformation.RomBytesPerPage;
              // ROM has no SFR area, so SfrNumber is fixed at 0.
              memoryPadInfo.SfrNumber = 0;
              memoryPadInfo.MemoryPadColumnNumber = MemoryPadColumnNumber;
              return true;
          }
        }
      }
      return false;
    }

    #region Functions
    protected override void ParseRegisterData(int[] regData, out int[] outData)
    {
      // Check register size
      if (regData.Length < RegisterSize)
      {
        // Short input leaves outData null and the static register values unchanged.
        outData = null;
        return;
      }
      outData = new int[RegisterSize];
      for (int i = 0; i < RegisterSize; i++)
      {
        // Keeps the low nibble of each cell; ParseRegisterValue then decodes from the full input.
        outData[i] = regData[i] & 0x0F;
      }
      ParseRegisterValue(regData);
    }

    protected override void ParseRamData(int[] regData, out int[] outData)
    {
      // Check register size
      if (regData.Length < (RamDataStartAddress + RamSize))
      {
        outData = null;
        return;
      }
      outData = new int[RamSize];
      for (int i = 0; i < RamSize; i++)
      {
        // Cell i comes from regData[256 + i], so i = 0 reads index 256 and i = 511 reads index
        // 767.
        outData[i] = regData[RamDataStartAddress + i] & 0x0f;
      }
    }

    protected override bool GetRomDataFromIce(out byte[] outData)
    {
      outData = null;
      // Only ICEDevice2 can read ROM; any other device returns false with outData null.
      var ice = IceDevice as ICEDevice2;
      if (ice == null)
      {
        return false;
      }
      byte[] receive;
      if (ice.ReadRomData(out receive))
      {
        outData = ConvertToBinData(receive);
        if (outData == null)
        {
          return false;
        }
        return true;
      }
      return false;
    }

    protected override void GetSpecialLocationRegisterValue(IceRegister iceRegister, int[] regData)
    {
      // 由於由多個部分暫存器組成之暫存器較為特殊, 必須個別處理
      string name = iceRegister.Name;
      // Only PC is handled; any other name leaves Value as it was.
      switch (name)
      {
        case "PC":
          // Four nibbles at 0x10 to 0x13, least significant first. For example, 0x4, 0x3, 0x2 and
          // 0x1 give 0x1234; each cell is masked so bits above the nibble are dropped.
          iceRegister.Value = (regData[0x10] & 0x0f | (regData[0x11] & 0x0f) << 4 | (regData[0x12] & 0x0f) << 8 | (regData[0x13] & 0x0f) << 12);
          break;
        default:
          break;
      }
    }

    protected void ParseRegisterValue(int[] regData)
    {
      // Visits the groups in constructor order.
      foreach (IceRegister[] registers in Ny9UbRegisterGroup)
      {
        foreach (IceRegister data in registers)
        {
          GetRegisterValue(data, regData);
        }
      }
    }

    public override byte[] ConvertToBinData(byte[] receive)
    {
      byte[] sendDataBytes = new byte[receive.Length];
      // Input is consumed in pairs; an odd length throws IndexOutOfRangeException on the last
      // pair.
      for (int i = 0; i < sendDataBytes.Length; i = i + 2)
      {
        // The low nibble of the first byte goes above the low six bits of the second. For example,
        // 0x0B and 0x25 give 0x2E5, stored as 0xE5 and then 0x02.
        int dd = ((receive[i] & 0x000F) << 6) + (receive[i + 1] & 0x003F);
        sendDataBytes[i] = (byte)(dd & 0x00FF);
        sendDataBytes[i + 1] = (byte)((dd >> 8) & 0x0003);
      }
      return sendDataBytes;
    }
    #endregion
  };
}
