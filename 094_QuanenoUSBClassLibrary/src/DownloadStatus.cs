using System.ComponentModel;

namespace Quaneno.USBClassLibrary
{
   /// <summary>
   /// This class spells out all the possible status conditions for writing to a device.
   /// </summary>
   public enum DownloadStatus
   {
      /// <summary>
      /// Preparing to write (default action).  
      /// </summary>
      [Description("Prepare")]
      Prepare,

      /// <summary>
      /// OTP Erasing.
      /// </summary>
      [Description("Erase")]
      Erase,

      /// <summary>
      /// OTP is downloading data.
      /// </summary>
      [Description("Download")]
      Download,

      /// <summary>
      /// OTP Program Verifying.
      /// </summary>
      [Description("Verify")]
      Verify,

      /// <summary>
      /// OTP Blanking for program check.
      /// </summary>
      [Description("Blanking")]
      Blanking,

      /// <summary>
      /// OTP programming.
      /// </summary>
      [Description("Program")]
      Program,

      /// <summary>
      /// OTP programming check.
      /// </summary>
      [Description("Protected")]
      Protected,

      /// <summary>
      /// Reading Trim value.
      /// </summary>
      [Description("Trim")]
      Trim,

      /// <summary>
      /// OTP Turn ON.
      /// </summary>
      [Description("TurnOn")]
      TurnOn,

      /// <summary>
      /// Later members have no explicit numbers, so inserting one shifts every value after it.
      /// </summary>
      [Description("Read")]
      Read,

      [Description("Write")]
      Write,

      [Description("Write Boot")]
      Write_Boot,

      [Description("Write Program")]
      Write_Program,

      [Description("Write Data")]
      Write_Data,

      [Description("Write XIP")]
      Write_XIP,

      [Description("Verify Boot")]
      Verify_Boot,

      [Description("Verify Program")]
      Verify_Program,

      [Description("Verify Data")]
      Verify_Data,

      [Description("Verify XIP")]
      Verify_XIP,

      // SPI Flash
      [Description("Download SPI Flash")]
      Download_SPI_Flash,

      [Description("SPI Flash Blank Check")]
      SPI_Flash_BlankCheck,

      [Description("SPI Flash Erase")]
      SPI_Flash_Erase,

      [Description("SPI Flash Program")]
      SPI_Flash_Program,

      [Description("SPI Flash Verify")]
      SPI_Flash_Verify,


      // EEPROM
      [Description("EEPROM Blank Check")]
      EEPROM_BlankCheck,

      [Description("EEPROM Erase")]
      EEPROM_Erase,

      [Description("EEPROM Program")]
      EEPROM_Program,

      [Description("EEPROM Verify")]
      EEPROM_Verify,
      
      [Description("Download Firmware")]
      Download_Firmware,
      [Description("Recall Writing Time")]
      Recall_WritingTime,
      /// <summary>
      /// The run has ended.
      /// </summary>
      [Description("Finish")]
      Finish,

      // The stages of an in-system programming run.
      [Description("Open Program File")]
      OpenProgramFile,

      [Description("Initial Device")]
      InitialDevice,

      [Description("Compare Program")]
      CompareProgram,

      // Names the tools use: each restates a member above and shares its value.
      Downloading = Download,
      BinFileDownload = Download,
      Erasing = Erase,
      BlankChecking = Blanking,
      Programming = Program,
      Verifying = Verify,
      Protecting = Protected,
      OtpBlankChecking = Write,
      ExecuteOperation = Write,
      ExternalBlankChecking = SPI_Flash_BlankCheck,
      ExternalErasing = SPI_Flash_Erase,
      ExternalProgramming = SPI_Flash_Program,
      ExternalVerifying = SPI_Flash_Verify,
      SpiBlankCheck = SPI_Flash_BlankCheck,
      SpiErase = SPI_Flash_Erase,
      SpiProgram = SPI_Flash_Program,
      SpiVerify = SPI_Flash_Verify,
      ExternalBlankChecking1 = EEPROM_BlankCheck,
      ExternalErasing1 = EEPROM_Erase,
      ExternalProgramming1 = EEPROM_Program,
      ExternalVerifying1 = EEPROM_Verify,
      Endup = Finish,
      EnduP = Finish
   }
}
