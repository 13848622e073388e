/*
 * Turns raw cell data read from an IEmulator device into named register values, RAM and ROM views
 * for the NY9T bodies in Ny9TMemoryInfomations. The constructor fills the static Ny9TRegisterGroup
 * list with four register arrays in a fixed order. The group names, GetRegisterGroup's index
 * lookup and ParseRegisterValue all depend on that order. ParseRegisterData keeps the low nibble
 * of 128 register cells and then decodes every register; GetSpecialLocationRegisterValue builds
 * the three-nibble touch values. ParseRamData builds a 128-cell RAM view in which each 64-cell
 * block repeats the 16 SFR cells, and SetRamData writes back at the same 128 offset.
 * GetRomDataFromIce packs ROM byte pairs into 10-bit words through ConvertToBinData.
 */
using System.Collections.Generic;
using Quaneno.USBClassLibrary;

namespace Miviria.ValneBex.Device
{
  /// <summary>
  /// The register tables are static, so every instance and every body name shares the same
  /// IceRegister objects and the values written into them, as GetSpecialLocationRegisterValue does.
  /// </summary>
  internal class Ny9TIceMemoryDataProcessor : IceMemoryDataProcessor
  {
    /// <summary>
    /// Static and shared by every instance; each constructor clears it and adds the four arrays,
    /// so it holds four entries however many instances were made.
    /// </summary>
    internal static List<IceRegister[]> Ny9TRegisterGroup = new List<IceRegister[]>();

    /// <summary>
    /// Ny9T 暫存器子暫存器: RPT
    /// </summary>
    internal static IceRegister[] RptSubRegister =
    {
      new IceRegister("RPT0", 0, 1, 4, "0x00", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble),
      new IceRegister("RPT1", 1, 1, 4, "0x01", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble),
      new IceRegister("RPT2", 2, 1, 4, "0x02", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble),
      new IceRegister("RPT3", 3, 1, 4, "0x03", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.ThreeBit012),
    };
    /// <summary>
    /// Ny9T 暫存器子暫存器: INTIE
    /// </summary>
    internal static IceRegister[] IntIeSubRegister =
    {
      new IceRegister("LEDIE", 6, 1, 1, "Bit[0]", "A", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit0),
      new IceRegister("TPIE", 6, 1, 1, "Bit[1]", "A", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit1),
      new IceRegister("BT2IE", 6, 1, 1, "Bit[2]", "A", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit2),
      new IceRegister("BT1IE", 6, 1, 1, "Bit[3]", "A", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit3)
    };
    /// <summary>
    /// Ny9T 暫存器子暫存器: INTF
    /// </summary>
    internal static IceRegister[] IntFSubRegister =
    {
      new IceRegister("LEDF", 7, 1, 1, "Bit[0]", "A", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit0),
      new IceRegister("TPF", 7, 1, 1, "Bit[1]", "A", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit1),
      new IceRegister("BT2F", 7, 1, 1, "Bit[2]", "A", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit2),
      new IceRegister("BT1F", 7, 1, 1, "Bit[3]", "A", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit3)
    };
    /// <summary>
    /// Ny9T 暫存器子暫存器: LEDCTRL
    /// </summary>
    internal static IceRegister[] LedCtrlSubRegister =
    {
      new IceRegister("FOSC", 8, 1, 1, "Bit[1:0]", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.TwoBit01),
      new IceRegister("PAUSE/RESUME", 8, 1, 1, "Bit[2]", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.OneBit2),
      new IceRegister("BUSY", 8, 1, 1, "Bit[3]", "R", IceRegisterType.SystemRegister, IceRegisterBitLocation.OneBit3)
    };
    /// <summary>
    /// Ny9T 暫存器子暫存器: TPCTRL
    /// </summary>
    internal static IceRegister[] TpCtrlSubRegister =
    {
      new IceRegister("TPEN", 10, 1, 1, "Bit[0]", "A", IceRegisterType.Touch, IceRegisterBitLocation.OneBit0),
      new IceRegister("TP_SLOW", 10, 1, 1, "Bit[1]", "A", IceRegisterType.Touch, IceRegisterBitLocation.OneBit1),
      new IceRegister("CALIB1", 10, 1, 1, "Bit[2]", "A", IceRegisterType.Touch, IceRegisterBitLocation.OneBit2),
      new IceRegister("CALIB2", 10, 1, 1, "Bit[3]", "A", IceRegisterType.Touch, IceRegisterBitLocation.OneBit3)
    };
    /// <summary>
    /// Ny9T 暫存器子暫存器: KEYD0, KEYD1, KEYD2, KEYD3
    /// </summary>
    internal static IceRegister[] TouchKeyRefCountRegister =
    {
      new IceRegister("KEY1_REF", 64, 3, 4, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation),
      new IceRegister("KEY2_REF", 65, 3, 4, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation),
      new IceRegister("KEY3_REF", 66, 3, 4, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation),
      new IceRegister("KEY4_REF", 67, 3, 4, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation),
      new IceRegister("KEY5_REF", 68, 3, 4, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation),
      new IceRegister("KEY6_REF", 69, 3, 4, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation),
      new IceRegister("KEY7_REF", 70, 3, 4, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation),
      new IceRegister("KEY8_REF", 71, 3, 4, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation),
      new IceRegister("KEY9_REF", 72, 3, 4, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation),
      new IceRegister("KEY10_REF", 73, 3, 4, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation),
      new IceRegister("KEY11_REF", 74, 3, 4, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation),
      new IceRegister("KEY12_REF", 75, 3, 4, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation),
      new IceRegister("KEY13_REF", 76, 3, 4, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation),
      new IceRegister("KEY14_REF", 77, 3, 4, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation),
      new IceRegister("KEY15_REF", 78, 3, 4, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation),
      new IceRegister("KEY16_REF", 79, 3, 4, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation),
    };
    /// <summary>
    /// Ny9T 暫存器
    /// </summary>
    internal static IceRegister[] Ny9TRegister =
    {
      new IceRegister("C Flag", 28, 1, 1, "--", "R", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit1),
      new IceRegister("Z Flag", 28, 1, 1, "--", "R", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit0),
      new IceRegister("ACC", 27, 1, 4, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble),
      new IceRegister("PC", 32, 4, 4, "--", "R", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble),
      new IceRegister("ROD1", 4, 1, 4, "0x04", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble),
      new IceRegister("ROD2", 5, 1, 4, "0x05", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.TwoBit01),
      new IceRegister("MPG", 23, 1, 2, "--", "R", IceRegisterType.SystemState, IceRegisterBitLocation.TwoBit01),
      new IceRegister("RPT", 0, 4, 4, "--", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble,
        new SubIceRegister(true, 0xFFFFFFu, "RPT", RptSubRegister, false)
      )
    };
    /// <summary>
    /// Ny9T 暫存器狀態
    /// </summary>
    internal static IceRegister[] Ny9TState =
    {
      new IceRegister("LPR", 44, 4, 4, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble),
      new IceRegister("INTIE", 6, 1, 4, "0x06", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble, 
        new SubIceRegister(true, 0x0Fu, "INTIE", IntIeSubRegister, false)
      ),
      new IceRegister("INTF", 7, 1, 4, "0x07", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble,
        new SubIceRegister(true, 0x0Fu, "INTF", IntFSubRegister, false)
      ),
      new IceRegister("LEDCTL", 8, 1, 4, "0x08", "R", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble,
        new SubIceRegister(true, 0x0Fu, "LEDCTL", LedCtrlSubRegister, false)
      ),
      new IceRegister("IPCTL", 11, 1, 4, "0x0B", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble)
    };
    /// <summary>
    /// Ny9T Touch 暫存器
    /// </summary>
    internal static IceRegister[] Ny9TTouch =
    {
      new IceRegister("SENS", 9, 1, 4, "0x09", "A", IceRegisterType.Touch, IceRegisterBitLocation.FullNibble),
      new IceRegister("TPCTL", 10, 1, 4, "0x0A", "A", IceRegisterType.Touch, IceRegisterBitLocation.FullNibble,
        new SubIceRegister(true, 0x0Fu, "TPCTL", TpCtrlSubRegister, false)
      ),
      new IceRegister("KEYD0", 12, 1, 4, "0x0C", "R", IceRegisterType.Touch, IceRegisterBitLocation.FullNibble),
      new IceRegister("KEYD1", 13, 1, 4, "0x0D", "R", IceRegisterType.Touch, IceRegisterBitLocation.FullNibble),
      new IceRegister("KEYD2", 14, 1, 4, "0x0E", "R", IceRegisterType.Touch, IceRegisterBitLocation.FullNibble),
      new IceRegister("KEYD3", 15, 1, 4, "0x0F", "R", IceRegisterType.Touch, IceRegisterBitLocation.FullNibble),
      new IceRegister("REF_COUNT", 0, 0, 0, "--", "R", IceRegisterType.Touch, IceRegisterBitLocation.SpecialLocation,
        new SubIceRegister(true, 0xFFu, "REF_COUNT", TouchKeyRefCountRegister, true)
      )
    };
    /// <summary>
    /// Ny9T Port 暫存器
    /// </summary>
    internal static IceRegister[] Ny9TPort =
    {
      new IceRegister("PA Latch", 16, 1, 4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PA PAD", 48, 1, 4, "--", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PAIO", 49, 1, 4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PB Latch", 17, 1, 4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PB PAD", 50, 1, 4, "--", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PBIO", 51, 1, 4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PC Latch", 18, 1, 4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PC PAD", 52, 1, 4, "--", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PCIO", 53, 1, 4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PD Latch", 19, 1, 4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PD PAD", 54, 1, 4, "--", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PDIO", 55, 1, 4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PE Latch", 20, 1, 4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PE PAD", 56, 1, 4, "--", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PEIO", 57, 1, 4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PF Latch", 21, 1, 4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PF PAD", 58, 1, 4, "--", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble),
      new IceRegister("PFIO", 59, 1, 4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble)
    };

    /// <summary>
    /// Body List
    /// </summary>
    internal static MemoryInformation[] Ny9TMemoryInfomations = {
      new MemoryInformation("NY9T001A", 2, 48, 1, 8192, 16),
      new MemoryInformation("NY9T004A", 2, 48, 1, 16384, 16),
      new MemoryInformation("NY9T008A", 2, 48, 1, 24576, 16),
      new MemoryInformation("NY9T016A", 2, 48, 1, 32768, 16)
    };

    /// <summary>
    /// Minimum input length checked by ParseRegisterData; the copy loop there uses the literal 128,
    /// so a change here must be made there too.
    /// </summary>
    private const int RegisterSize = 128;
    private const int RamSize = 128;
    /// <summary>
    /// Bus offset that SetRamData adds to a RAM address; ParseRamData reads the non-SFR cells from
    /// the same offset, written there as 128 + i.
    /// </summary>
    private const int RamDataStartAddress = 128;
    /// <summary>
    /// Column count reported by GetMemoryInformation for both RAM and ROM.
    /// </summary>
    private const int MemoryPadColumnNumber = 8;
    /// <summary>
    /// Number of leading cells in each 64-cell RAM block that ParseRamData takes from the register
    /// area; also the stride between the first and second nibble of a touch value.
    /// </summary>
    private const int SfrRegisterNumber = 16;

    public Ny9TIceMemoryDataProcessor(IEmulator iceDevice, string bodyName)
      : base(iceDevice, bodyName)
    {
      // Clearing first keeps the shared list at four entries however often this runs. The Add
      // order fixes indexes 0 to 3, which GetRegisterGroupNameArray's names and GetRegisterGroup's
      // enum cast rely on.
      Ny9TRegisterGroup.Clear();
      Ny9TRegisterGroup.Add(Ny9TRegister);
      Ny9TRegisterGroup.Add(Ny9TState);
      Ny9TRegisterGroup.Add(Ny9TTouch);
      Ny9TRegisterGroup.Add(Ny9TPort);
    }

    public override string[] GetRegisterGroupNameArray()
    {
      // Name n describes Ny9TRegisterGroup[n], matching the constructor's Add order; a new array
      // is built on each call.
      string[] nameArray =
      {
        "System Register",
        "System State",
        "Touch",
        "Port"
      };
      return nameArray;
    }

    public override bool GetRegisterData(string registerName, out IceRegister register)
    {
      // Searches all four groups through the base helper, which supplies both the result and the
      // out value.
      return GetRegisterData(registerName, Ny9TRegisterGroup, out register);
    }

    public override bool GetRegisterGroup(IceRegisterType type, out IceRegister[] registerGroup)
    {
      // The enum's integer value is used directly as the list index, so it must agree with the
      // constructor's Add order. A value outside 0 to 3 makes the List indexer throw
      // ArgumentOutOfRangeException instead of returning false.
      int location = (int)type;
      registerGroup = Ny9TRegisterGroup[location];
      return true;
    }

    public override IceRegister GetParentRegister(IceRegister subRegister)
    {
      return GetParentRegister(subRegister, Ny9TRegisterGroup);
    }

    public override bool SetRamData(int address, int data)
    {
      // RAM address 0 maps to bus address 128, so address 5 is written at 133; the result is
      // whatever WriteBus returns.
      return IceDevice.WriteBus(address + RamDataStartAddress, data);
    }

    public override bool GetMemoryInformation(string bodyName, MemoryTypes type, out MemoryPadInfo memoryPadInfo)
    {
      // These -1 placeholders are what callers get back whenever the method returns false.
      memoryPadInfo = new MemoryPadInfo(-1, -1, -1, -1);
      foreach (MemoryInformation memoryInformation in Ny9TMemoryInfomations)
      {
        // Body names are compared with ==, an ordinal, case-sensitive match, so "ny9t001a" finds
        // no entry.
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
              // ROM has no SFR area, so SfrNumber is fixed at 0 rather than taken from the table
              // entry.
              memoryPadInfo.SfrNumber = 0;
              memoryPadInfo.MemoryPadColumnNumber = MemoryPadColumnNumber;
              return true;
          }
        }
      }
      // Reached when no body matches. It is also reached when the body matches but type is neither
      // Ram nor Rom, because the switch then falls through and the loop goes on.
      return false;
    }

    #region Functions
    protected override void ParseRegisterData(int[] regData, out int[] outData)
    {
      // Check register size
      if (regData.Length < RegisterSize)
      {
        // Short input leaves outData null and skips ParseRegisterValue, so the static registers
        // keep whatever values they held before.
        outData = null;
        return;
      }
      outData = new int[128];
      for (int i = 0; i < 128; i++)
      {
        // Only the low nibble of each cell is kept, so 0x3A becomes 0x0A.
        outData[i] = regData[i] & 0x0F;
      }
      // Register values are decoded from the full input array after outData has been filled.
      ParseRegisterValue(regData);
    }

    protected override void ParseRamData(int[] regData, out int[] outData)
    {
      // The highest index read below is 128 + 127 = 255, hence the 256-entry minimum.
      if (regData.Length < 256)
      {
        outData = null;
        return;
      }
      outData = new int[128];
      for (int i = 0; i < 128; i++)
      {
        // Each 64-cell block starts with 16 cells taken from regData[0..15]. For example, i = 3
        // and i = 67 both read regData[3], so both blocks show the same SFR cells.
        if (i % 64 < SfrRegisterNumber)
        {
          outData[i] = regData[i % 64] & 0x0f;
        }
        else
        {
          // The other cells come from the RAM area at offset 128. For example, i = 16 reads
          // regData[144] and i = 127 reads regData[255], the same offset SetRamData writes to.
          outData[i] = regData[128 + i] & 0x0f;
        }
      }
    }

    protected override bool GetRomDataFromIce(out byte[] outData)
    {
      outData = null;
      // ROM can only be read through ICEDevice2; any other IEmulator makes the method return false
      // with outData null.
      var ice = IceDevice as ICEDevice2;
      if (ice == null)
      {
        return false;
      }
      byte[] receive;
      if (ice.ReadRomData(out receive))
      {
        // Raw byte pairs are packed into 10-bit words; a null result is treated as a failure.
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
      // Sub-registers, such as the sixteen KEY*_REF entries under REF_COUNT, are decoded through
      // GetRegisterValue before the parent's own value is set.
      if (iceRegister.SubRegister.HasSubRegisters)
      {
        foreach (var subRegister in iceRegister.SubRegister.SubIceRegisters)
        {
          GetRegisterValue(subRegister, regData);
        }
      }
      if (iceRegister.Type == IceRegisterType.Touch)
      {
        // A touch value has 12 bits, built from three nibbles 16 cells apart with the low nibble
        // first. For an AddressValue of 64, regData[64] = 0x3, regData[80] = 0x2 and regData[96] =
        // 0x1 give 0x123. An AddressValue of 79 reads up to index 111.
        iceRegister.Value = regData[iceRegister.AddressValue]
                            | regData[iceRegister.AddressValue + SfrRegisterNumber] << 4
                            | regData[iceRegister.AddressValue + 0x20] << 8;
      }
    }

    /// <summary>
    /// Every register in every group is decoded.
    /// </summary>
    protected void ParseRegisterValue(int[] regData)
    {
      // Walks the groups in constructor order; before any instance exists the list is empty and
      // nothing is decoded.
      foreach (IceRegister[] registers in Ny9TRegisterGroup)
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
      // Input is consumed in pairs and the output has the same length. An odd length makes
      // receive[i + 1] throw IndexOutOfRangeException on the last pair.
      for (int i = 0; i < sendDataBytes.Length; i = i + 2)
      {
        // The low 4 bits of the first byte become bits 9 to 6 and the low 6 bits of the second
        // become bits 5 to 0. For example, 0x0B and 0x25 give 0x2C0 + 0x25 = 0x2E5.
        int dd = ((receive[i] & 0x000F) << 6) + (receive[i + 1] & 0x003F);
        // Stored low byte first (0xE5 in the example), then only the top two bits (0x02) in the
        // next byte.
        sendDataBytes[i] = (byte)(dd & 0x00FF);
        sendDataBytes[i + 1] = (byte)((dd >> 8) & 0x0003);
      }
      return sendDataBytes;
    }
    #endregion
  };
}
