using System;

namespace Quaneno.USBClassLibrary
{
   /// <summary>
   /// Bit flags, so actions can be combined; for example BlankCheck | Program | Verify is 0x15. The
   /// External_ and MTP_ bits start at 0x200.
   /// </summary>
   [Flags]
   public enum ActionType
   {
      BlankCheck              = 0x00_01,
      Download               = 0x00_02,
      Program                = 0x00_04,
      Protect                = 0x00_08,
      Verify                 = 0x00_10,
      TurnON                 = 0x00_20,
      RollingCode            = 0x00_40,
      Program_RollingCode    = 0x00_80,
      Clear_ProgramConfig    = 0x01_00,

      External_Download      = 0x02_00,
      External_Erase         = 0x04_00,
      External_BlankCheck    = 0x08_00,
      External_Program       = 0x10_00,
      External_Verify        = 0x20_00,
      MTP_Erase              = 0x40_00,
      // Steps the writers of the tools ask for besides the ones above.
      Execuate               = 0x08_000,
      CpDownload             = 0x10_000,
      GetOtpData             = 0x20_000,
      MultiDownload          = 0x40_000,

      // Names the tools use: each restates a member above and shares its value.
      None                   = 0,
      Ignore                 = None,
      MtpErase               = MTP_Erase,
      ExternalMemory         = External_Download,
      ExternalMemoryAction   = External_Download,
      SpiVerifyDownload      = External_Download,
      SpiCpVerifyDownload    = External_Download | CpDownload,
      SpiErase               = External_Erase,
      EraseEeprom            = External_Erase,
      ExternalMemoryErase    = External_Erase,
      SpiBlankCheck          = External_BlankCheck,
      ReadEeprom             = External_BlankCheck,
      SpiProgram             = External_Program,
      WriteEeprom            = External_Program,
      ExternalMemoryProgram  = External_Program,
      SpiVerify              = External_Verify,
      VerifyEeprom           = External_Verify,
      ExternalMemoryVerify   = External_Verify,
      // The two passes of an EV board download: the first (registers, OTP id, config, external
      // memory parameters) only reads the bin file and checks the chip and its buffer, the second
      // writes the OTP data with its mask option and the external memory data.
      EvRegister             = None,
      OtpId                  = None,
      OtpConfig              = None,
      ExternalMemoryPara     = None,
      OtpData                = Download,
      OtpMask                = Download,
      ExternalMemoryData     = External_Download
   }
}
