/*
 * Lists the result codes that device actions report, each tied by a Description attribute to its
 * message text. FAIL is -1 and SUCCESS is 0, and every later member has no explicit value, so its
 * number comes from its place in the list. Some texts hold composite format placeholders such as
 * {0} and {1}, which must be filled before the text is shown. A closing block of alias names
 * shares values with members above, so one number can go by several names.
 */
using System.ComponentModel;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Represents the result codes of device actions with their messages.
    /// </summary>
    public enum MessageCode
    {
        /// <summary>
        /// FAIL is the only negative code. Because SUCCESS is pinned to 0, implicit numbering of
        /// the rest starts at 1 with AICE_NOT_EXIST, then 2 for ADD_BREAKPOINT_FAIL and 3 for
        /// BIN_FILE_ERROR. Inserting, removing or reordering any member shifts the number of every
        /// member after it, which matters wherever codes are stored or compared as integers.
        /// </summary>
        [Description("")]
        FAIL = -1,
        [Description("Execute success.")]
        SUCCESS = 0,
        [Description("DALSAFEN_NX1 doesn't exist")]
        AICE_NOT_EXIST,
        [Description("Add break point failed.")]
        ADD_BREAKPOINT_FAIL,
        [Description("Bin file does not exist or format error, please check again.")]
        BIN_FILE_ERROR,
        /// <summary>
        /// This text and the one for BIN_FILE_NOT_MATCH_COB_ICE hold \r\n, so each shows as two
        /// lines. The two differ only in naming a demo board or an ICE board, as do the
        /// COB_NOT_FOUND and COB_NOT_SUPPORT pairs below.
        /// </summary>
        [Description("Hardware doesn't match the IC Body settings.\r\nPlease replace demo board for the selected NY series.")]
        BIN_FILE_NOT_MATCH_COB,
        [Description("Hardware doesn't match the IC Body settings.\r\nPlease replace ICE board for the selected NY series.")]
        BIN_FILE_NOT_MATCH_COB_ICE,
        [Description("Multi-OTP_Writer does not support NY8!")]
        BIN_FILE_NY8_NOT_SUPPORTED_ON_MULTI_OTP_WRITER,
        [Description("Hardware doesn't support the IC Body settings.\r\nPlease check the OTP for the selected NY series.")]
        BIN_FILE_NOT_SUPPORT_OTP,
        [Description("Bin file over size.")]
        BIN_FILE_OVER_SIZE,
        /// <summary>
        /// CANCEL has value 9, and the aliases USER_CANCEL and OperationCanceled share it. A switch
        /// over MessageCode can therefore hold a case label for only one of these three names,
        /// because C# rejects duplicate case values.
        /// </summary>
        [Description("The action is cancel.")]
        CANCEL,
        [Description("OTP IC is protected!")]
        COB_HAVE_BE_PROTECTED_OTP,
        [Description("Can't detect the connected demo board, please check again.")]
        COB_NOT_FOUND,
        [Description("Can't detect the connected ICE board, please check again.")]
        COB_NOT_FOUND_ICE,
        [Description("Can't detect the connected ICE board, please confirm that the LED2 is lit before retrying.")]
        NY8_ICE_NOT_STABLE,
        [Description("OTP IC not found!")]
        COB_NOT_FOUND_OTP,
        [Description("Bin file is not compatible with connected demo board.\r\nPlease check demo board is newest.")]
        COB_NOT_SUPPORT,
        [Description("Bin file is not compatible with connected ICE board.\r\nPlease check ICE board is newest.")]
        COB_NOT_SUPPORT_ICE,
        [Description("Erase fail.")]
        ERASE_FAIL,
        [Description("Device disconnected")]
        DEVICE_DISCONNECT,
        /// <summary>
        /// DEVICE_IS_BUSY and IC_IS_BUSY carry identical text, so the displayed message cannot tell
        /// which code was returned; compare enum values, not strings.
        /// </summary>
        [Description("Device is busy, please try later.")]
        DEVICE_IS_BUSY,
        [Description("Device is not ready to download, please check again.")]
        DEVICE_NOT_READY,
        /// <summary>
        /// DOWNLOAD_FAIL has value 21 and shares it with the aliases WRITE_FAIL and
        /// TRANSMIT_DATA_FAIL. ToString on 21 may return any one of the three names, since .NET
        /// does not fix which name wins for a duplicated value.
        /// </summary>
        [Description("Download to Device failed.")]
        DOWNLOAD_FAIL,
        [Description("Download to Device success.")]
        DOWNLOAD_SUCCESS,
        [Description("Please update Device firmware.")]
        FIRMWARE_OLD,
        [Description("Can't identify Device firmware.")]
        FIRMWARE_ERROR,
        [Description("A newer version of firmware is already installed in device. It must downgrade to the firmware version!")]
        FIRMWARE_DOWNGRADE,
        [Description("Can't get flash information, please try again later.")]
        FLASH_ERROR,
        [Description("Can't get SPI flash information.")]
        SPIFLASH_ERROR,
        [Description("Can't get SPI flash ID.")]
        SPIFLASH_ID_ERROR,
        [Description("Device is busy, please try later.")]
        IC_IS_BUSY,
        [Description("LED control fail.")]
        LED_ERROR,
        [Description("Device's content is different from selected bin file.\nPlease download with OTP presented first.")]
        OTP_CONFIG_CHECK_SUM_NOT_MATCH,
        [Description("Device disconnected, please download again.")]
        LOSS_OF_CONTROL,
        [Description("The target IC of .bin and the plugged IC not match.")]
        OTP_CONFIG_REVISION_NOT_MATCH,
        [Description("The configure doesn't match the OTP board.\r\nPlease check OTP board is correctly.")]
        OTP_CONFIG_CHIP_NOT_MATCH,
        [Description("Erase device's configure fail.")]
        OTP_CONFIG_ERASE_FAIL,
        [Description("Write configure to device fail.")]
        OTP_CONFIG_FAIL,
        [Description("Device's trim offset is different from bin file's.\r\nIt's recommended to download first.")]
        OTP_CONFIG_TRIM_COUNT_NOT_MATCH,
        [Description("Blank check fail.")]
        OTP_BLANKING_FAIL,
        [Description("Program fail.")]
        OTP_PROGRAM_FAIL,
        [Description("Protected failed.")]
        OTP_PROTECTED_FAIL,
        [Description("Read config failed.")]
        OTP_READ_CONFIG_FAIL,
        [Description("Multi-OTP_Writer does not support rolling code!")]
        MULTI_OTP_WRITER_NOT_SUPPORT_ROLLING_CODE,
        [Description("DALSAFEN_NX1 not installed.")]
        DALSAFEN_NX1_NOT_EXIST,
        [Description("Trim fail.")]
        OTP_TRIM_FAIL,
        [Description("Trim OTP IC fail.")]
        OTP_TRIM_VERIFY_FAIL,
        [Description("Over OTP_Writing-Times limited.")]
        OVER_PORGRAM_COUNT,
        [Description("Pause failed.")]
        PAUSE_FAIL,
        [Description("Read data failed.")]
        READ_FAIL,
        [Description("Remove break point failed.")]
        REMOVE_BREAKPOINT_FAIL,
        [Description("Reset failed.")]
        RESET_FAIL,
        [Description("Run failed.")]
        RUN_FAIL,
        [Description("Stop failed.")]
        STOP_FAIL,
        [Description("Test dump data fail.")]
        TEST_DUMP_FAIL,
        [Description("Test pause funcion fail.")]
        TEST_PAUSE_FAIL,
        [Description("Test run function fail.")]
        TEST_RUN_FAIL,
        [Description("Test reset function fail.")]
        TEST_RESET_FAIL,
        [Description("Verify fail.")]
        VERIFY_ERROR,
        [Description("Rolling Code Start Address over max address.")]
        ROLLING_CODE_OVER_ADDRESS,
        [Description("This old version of NY_Romter is deprecated and doesn't support VALRATRA .bin files. Please contact Quaneno to get latest one.")]
        ROMTER_VERA_NOT_SUPPORT_VALRATRA,
        [Description("Read break point fail.")]
        READ_BREAK_POINT_FAIL,
        [Description("Update firmware success!")]
        FIRMWARE_UPDATE_SUCCESSED,
        [Description("Update firmware fail!")]
        FIRMWARE_UPDATE_FAIL,
        [Description("The CPLD version of NY_ICE is out of date. Please contact Quaneno to update CPLD.")]
        CPLD_VERSION_OUT_OF_DATE,
        [Description("Get CPLD version failed.")]
        GET_CPLD_VERSION_FAIL,
        [Description("Get bin file data fail!")]
        GET_BIN_FILE_ERROR,
        [Description("Not support this function in enforce programed OTP IC.")]
        NOT_SUPPORT_ENFORCE_OTP,
        [Description("Enter bypass mode fail.")]
        ENTER_BYPASS_MODE_FAIL,
        [Description("Set boot mode fail.")]
        SET_BOOT_MODE_FAIL,
        [Description("The current .bin file does not support Enforce Program.")]
        BLOCK_ENFORCE_PROGRAM,
        [Description("The SPI flash over supported size (128M bits).")]
        SPIFLASH_OVER_SUPPORT_SIZE,
        [Description("SPI flash blank check fail.")]
        SPIFLASH_BLANK_FAIL,
        [Description("SPI flash erase fail.")]
        SPIFLASH_ERASE_FAIL,
        [Description("SPI flash program fail.")]
        SPIFLASH_PROGRAM_FAIL,
        [Description("SPI flash verify fail.")]
        SPIFLASH_VERIFY_FAIL,
        [Description("The device does not support this IC series.")]
        DEVICE_NOT_SUPPORT_IC,
        [Description("The configuration of device does not support this IC series, please select match .bin file and download it.")]
        FPGA_TYPE_NOT_MATCH_IC,
        [Description("No .bin file data in device.")]
        NO_BIN_DATA_IN_DEVICE,
        /// <summary>
        /// Here OCCUPIED_BY_DEBUG is 78 while OCCUPIED.OCCUPIED_BY_DEBUG is 0, and
        /// OCCUPIED_BY_DOWNLOAD is 80 here against 2 there. The two enums therefore match only by
        /// name: a numeric cast from OCCUPIED to MessageCode lands on unrelated codes, and 0
        /// becomes SUCCESS.
        /// </summary>
        [Description("{0} is occupied in debug mode by {1}. Please click Stop icon at toolbar to release")]
        OCCUPIED_BY_DEBUG,
        /// <summary>
        /// With string.Format, each placeholder index needs a matching argument. This text uses {0}
        /// and {1}, so it needs at least two arguments, and passing fewer throws FormatException.
        /// </summary>
        [Description("{0} is occupied in free-run mode by {1}. Please click Reset icon at toolbar to release.")]
        OCCUPIED_BY_FREERUN,
        [Description("{0} is occupied in download / programming process by {1}. It will be released after the process is completed.")]
        OCCUPIED_BY_DOWNLOAD,
        /// <summary>
        /// OCCUPIED_BY_UPDATE_FW uses only {0}, as DEVICE_NOT_SUPPORT_LOCK does, so each formats
        /// with a single argument, unlike the neighbours that also use {1}.
        /// </summary>
        [Description("{0} is occupied in update firmware process by another device. It will be released after the process is completed.")]
        OCCUPIED_BY_UPDATE_FW,
        /// <summary>
        /// Both {0} and {1} appear twice here; a format call fills every occurrence of an index
        /// with the same argument.
        /// </summary>
        [Description("{0} is occupied by {1}. if continue to use it, please close the {1} and then plug-in {0}.")]
        OCCUPIED_BY_CONNECTING,
        [Description("{0} does not support lock.")]
        DEVICE_NOT_SUPPORT_LOCK,
        [Description("Can't detect NY3L_Romter, please check again.")]
        COB_NOT_FOUND_NY3L_ROMTER,
        /// <summary>
        /// BIN_NOT_MATCH_CHIP shows only {1}, yet string.Format still needs an argument at index 0.
        /// It must get two arguments, the first of them unused, and with one it throws
        /// FormatException. BIN_NOT_MATCH_ROYALTY_PAID works the same way, while
        /// BIN_NOT_MATCH_DEVICE uses {0} alone.
        /// </summary>
        [Description("The .bin file is not for {1}.")]
        BIN_NOT_MATCH_CHIP,
        [Description("The .bin file is not for {0}.")]
        BIN_NOT_MATCH_DEVICE,
        [Description("The .bin file is not for {1}.(Royalty paid)")]
        BIN_NOT_MATCH_ROYALTY_PAID,
        [Description("Execute the action fail.")]
        EXECUTE_ACTION_FAIL,
        [Description("Not support SPI Flash.")]
        NOT_SUPPORT_SPIFLASH,
        [Description("Enable SPI Flash QE Bit failed.")]
        SET_QE_FAIL,
        [Description("Set voltage output fail.")]
        SET_VOLTAGE_OUTPUT_FAIL,
        [Description("Device transfer error, please replug-in and try again later.")]
        DEVICE_ERROR,
        [Description("Device does not support this operation.")]
        DEVICE_NOT_SUPPORT_OPERATION,
        [Description("This IC chip does not support blank check.")]
        IC_NOT_SUPPORT_BLANKCHECK,
        [Description("The OTP config data is abnormal in device.")]
        OTP_CONFIG_DATA_ABNORMAL,
        [Description("This IC chip does not support erase function.")]
        IC_NOT_SUPPORT_ERASE,
        /// <summary>
        /// This text reports a voltage that was changed, not an action that failed, yet its value
        /// is an ordinary positive code.
        /// </summary>
        [Description("VDD is changed to 4.5V automatically because the setting of LVR Voltage is greater than 3.0V.")]
        VDD_CHANGED_DUE_TO_LVR,
        [Description("Can't detect the connected ICE board or OCD IC, please reconnect NY-Link / Q-Link / external power and try again. Note: Please connect NY-Link / Q-Link first and then connect the external power.")]
        COB_NOT_FOUND_QLink,
        [Description("Can't detect the connected OCD IC or failed to enter ISP mode. Please check whether the ISP option is enabled.")]
        COB_NOT_FOUND_QLink_ISP,
        /// <summary>
        /// From here through QLINK_DETECT_PROTECTED_IC the texts are warnings or a yes/no question
        /// rather than failure reports. A check against SUCCESS alone does not separate them from
        /// failures.
        /// </summary>
        [Description("Please do not suddenly add any power to the IC VDD during debugging, which may cause the Q-Link to burn out.")]
        QLINK_INTERNAL_POWER_WARNING,
        [Description("Q-Link will no longer provide power to the IC. IC must be supplied by external power 3V ~ 5V.")]
        QLINK_EXTERNAL_POWER_ONLY,
        [Description("IC must be supplied by external power 3.5V ~ 5.5V.")]
        QLINK_EXTERNAL_POWER_NY8_16BIT,
        [Description("IC Chip is protected! Do you want to continue downloading?")]
        QLINK_DETECT_PROTECTED_IC,
        [Description("Replace the Smart_Writer driver and upgrade firmware.")]
        SMART_WRITER_WIN10,
        [Description(" As an extra 1Mb of SPI Flash is reserved for bootloading @ NX1_FDB, please use a bigger SPI Flash (as recommended in Q-Writer) for emulation. You can keep using the original SPI Flash for mass production with OTP chips.")]
        RESERVED_BOOTLOADING,
        [Description("Program rolling code fail.")]
        PROGRAM_ROLLING_CODE_FAIL,
        [Description("This IC chip does not support EEPROM.")]
        NOT_SUPPORT_EEPROM,
        [Description("Please remove IC chip before updating firmware.")]
        REMOVE_CHIP_FIRMWARE_UPDATE,
        [Description("Trim IC verify fail.")]
        TRIM_OVER_LIMIT,
        [Description("MTP IC erase fail.")]
        MTP_ERASE_FAIL,
        [Description("EEPROM blank check fail.")]
        EEPROM_BLANK_FAIL,
        [Description("EEPROM erase fail.")]
        EEPROM_ERASE_FAIL,
        [Description("EEPROM program fail.")]
        EEPROM_PROGRAM_FAIL,
        [Description("EEPROM verify fail.")]
        EEPROM_VERIFY_FAIL,
        [Description("Defective IC chip.(CP fail die)")]
        CP_FAIL_DIE,
        [Description("SPI file size exceeds SPI Flash.")]
        SPIBIN_OVER_SIZE,
        [Description("The selected target IC and the plugged IC not match.")]
        SELECT_IC_NOT_MATCH,
        [Description("Initialize OTP failed.")]
        IC_FAIL,
        [Description("Download data error.")]
        DOWNLOAD_DATA_ERROR,
        [Description("Fixture abnormal.")]
        FIXTURE_ABNORMAL,
        [Description("(EC) Write trim data fail.")]
        WRITE_TRIM_DATA_FAIL,
        [Description("(ED) Read IC data fail.")]
        READ_IC_DATA_FAIL,
        [Description("(EF) The programming interface is shorted.")]
        WRITER_SHORT,
        [Description("(F8) Different Quaneno N25Q series SPI Flash. Please check the SPI Flash.")]
        DIFFERENT_SPI_TYPE,
        [Description("(FD) IC frequency exceeds spec.")]
        VERIFY_TRIM_CLOCK_FAIL,
        [Description("(FE) Check IC frequency failed.")]
        NO_TRIM_CLOCK,
        [Description("Bin file is not compatible with the connected hardware board. Please connect with NX1_FDB for OTP series.")]
        COB_NOT_SUPPORT_NX1_FDB,
        [Description("Bin file is not compatible with the connected hardware board. Please connect with NX1_EVB for EF series.")]
        COB_NOT_SUPPORT_NX1_EVB,
        [Description("LVD / Volume Control / 10-bit PWM option is Enabled.\r\nWarning: This option is NY4PxxxC OTP only, NOT support in target FDB / ICE / Emulator.")]
        EV_NOT_SUPPORT_NY4_NEW_OPTION,
        [Description("Execute writing time function fail.")]
        WRITING_TIME_FAIL,
        [Description("No Free Sample information in device, please download .bin file again!")]
        NO_FREE_SAMPLE,
        [Description("IC test fail.")]
        IC_TEST_FAIL,
        [Description("IC does not support IR Wakeup.")]
        IC_NOT_SUPPORT_IR_WAKEUP,
        [Description("IC doesn't support debug function.")]
        IC_NOT_SUPPORT_DEBUG,
        [Description("Please recall writing times before Bin Compare.")]
        WRITER_HAS_WRITING_TIME,
        [Description("FT fail chip.")]
        FT_FAIL_CHIP,
        [Description("Power Short fail.")]
        POWER_SHORT_FAIL,
        [Description("Please replug-in device.")]
        REPLUG_DEVICE,
        [Description("To use Writer in Windows 11, it needs to open Q-Writer with administrator privileges to function properly.")]
        WIN11_DEVICE,
        [Description("Device is connecting ...")]
        DEVICE_CONNECTING,
        [Description("This chip is no longer supported, please use Q-Writer 5.81 to programming.")]
        CHIP_PHASEOUT,
        [Description("Device firmware version is not compatible with software.")]
        FIRMWARE_DIFF,
        [Description("Remaining Download Times in the Writer is unable to removed it due to internet connection failed.")]
        RECALL_WRITING_FAIL,
        [Description("NY8BM84A does not support debugging when the external reset function (PA.5) is enabled.")]
        M84A_EXT_RESET_NOT_SUPPORT_DEBUG,
        [Description("Please remove external power from Writer, IC cannot be programmed by external power.")]
        CANNOT_EXTERNAL_POWER,
        /// <summary>
        /// Like QLINK_DETECT_PROTECTED_IC, this text ends in a question, so it reads as a prompt to
        /// confirm.
        /// </summary>
        [Description("No pass bit found in the IC. If it is NX1 EVB, you may proceed to program as usual. Continue?")]
        CP_FAIL_WARNING,
        [Description("Poor IC pin contact.")]
        POOR_CONTACT,
        /// <summary>
        /// Fdb_JIC_only is 148. _10047 takes 149 and Exception 150, and counting goes on from
        /// there.
        /// </summary>
        [Description("This FDB is for JIC use only.")]
        Fdb_JIC_only,
        /// <summary>
        /// Takes three arguments: the device, the IC series and the device to use instead.
        /// </summary>
        [Description("{0} does not support {1}, please use {2}.")]
        _10047,
        [Description("An error occurred while executing the action.")]
        Exception,
        [Description("Can't read the target IC.")]
        TARGET_NOT_READ,
        [Description("The configuration of device does not match the CP data.")]
        USER_UPGRADE_CONFIGURATION_NOT_MATCH_CP,
        [Description("EV card not found.")]
        DataBrushCardNotFoundEvCard,
        [Description("Card A configuration not found.")]
        DataBrushCardNotFoundCardAConfig,
        [Description("The card is not for the same IC.")]
        DataBrushCardNotSameIc,
        [Description("Card configuration flow error.")]
        DataBrushCardConfigFlowError,
        [Description("Bin file blank check failed.")]
        AtBinBlankCheckFailed,
        /// <summary>
        /// AtEepromDownloadFailed (158) and EepromDownloadFailed (165) share this text, as
        /// AtEepromVerifyFailed (161) and EepromVerifyFailed (166) do. Only the values tell the
        /// codes in each pair apart.
        /// </summary>
        [Description("EEPROM download failed.")]
        AtEepromDownloadFailed,
        [Description("Chip erase failed.")]
        AtChipEraseFailed,
        [Description("OTP bin file download failed.")]
        AtOtpBinDownloadFailed,
        [Description("EEPROM verify failed.")]
        AtEepromVerifyFailed,
        [Description("OTP bin file verify failed.")]
        AtOtpBinVerifyFailed,
        [Description("Program ID failed.")]
        ProgramIdFailed,
        [Description("Program ID verify failed.")]
        ProgramIdVerifyFailed,
        [Description("EEPROM download failed.")]
        EepromDownloadFailed,
        [Description("EEPROM verify failed.")]
        EepromVerifyFailed,
        [Description("The request is ignored.")]
        Ignored,
        /// <summary>
        /// Unknown is 168, the highest implicit value. A member added right after it gets 169 and
        /// leaves every existing number as it is, while one inserted anywhere above shifts every
        /// member that follows.
        /// </summary>
        [Description("Unknown result.")]
        Unknown,

        // Names the tools use: each restates a member above and shares its value. Members added
        // later go above this list, which must stay last.
        Fail = FAIL,
        /// <summary>
        /// FAILURE and Fail both equal -1. If this block sat above implicitly numbered members,
        /// each next member would count on from the alias value: a member placed after None =
        /// SUCCESS would become 1 and collide with AICE_NOT_EXIST.
        /// </summary>
        FAILURE = FAIL,
        /// <summary>
        /// None aliases SUCCESS (0), which is also the value of any MessageCode field or variable
        /// left at its default.
        /// </summary>
        None = SUCCESS,
        /// <summary>
        /// No alias carries a Description. Reflection on the field of an alias name finds no
        /// attribute, so a message is found only through the member above that shares its value.
        /// </summary>
        DeviceOutOfDate = FIRMWARE_OLD,
        /// <summary>
        /// WRITE_FAIL and TRANSMIT_DATA_FAIL compare equal to DOWNLOAD_FAIL (21), and Enum.GetNames
        /// lists all three names.
        /// </summary>
        WRITE_FAIL = DOWNLOAD_FAIL,
        TRANSMIT_DATA_FAIL = DOWNLOAD_FAIL,
        /// <summary>
        /// USER_CANCEL and OperationCanceled equal CANCEL (9), so comparing a result against any of
        /// the three names gives the same answer.
        /// </summary>
        USER_CANCEL = CANCEL,
        OperationCanceled = CANCEL,
        /// <summary>
        /// VERIFY_FAIL and READ_ERROR are second names for VERIFY_ERROR and READ_FAIL, and each
        /// pair compares equal.
        /// </summary>
        VERIFY_FAIL = VERIFY_ERROR,
        READ_ERROR = READ_FAIL,
        SPI_FLASH_ERASE_ERROR = SPIFLASH_ERASE_FAIL,
        SPI_FLASH_VERIFY_ERROR = SPIFLASH_VERIFY_FAIL,
        /// <summary>
        /// BinNotMatch takes the value of BIN_NOT_MATCH_CHIP, whose text uses only {1}, so
        /// formatting it needs two arguments, as with that member.
        /// </summary>
        ChipNotMatch = OTP_CONFIG_CHIP_NOT_MATCH,
        BinNotMatch = BIN_NOT_MATCH_CHIP,
        EXCEED = BIN_FILE_OVER_SIZE,
        NO_BIN_FILE = BIN_FILE_ERROR,
        SeriesNotSupported = DEVICE_NOT_SUPPORT_IC,
        /// <summary>
        /// ExternalErroring, ExternalProgramFailure and ExternalVerifyFailure map onto the EEPROM
        /// erase, program and verify codes, so their messages name EEPROM.
        /// </summary>
        ExternalErroring = EEPROM_ERASE_FAIL,
        ExternalProgramFailure = EEPROM_PROGRAM_FAIL,
        ExternalVerifyFailure = EEPROM_VERIFY_FAIL,
        /// <summary>
        /// DeviceOccupied equals OCCUPIED_BY_DOWNLOAD (80). Its message therefore carries {0} and
        /// {1} and takes two format arguments.
        /// </summary>
        DeviceOccupied = OCCUPIED_BY_DOWNLOAD,
        /// <summary>
        /// The data would reach into the SPI flash space reserved for bootloading: the user may
        /// retry with a bigger flash or go on.
        /// </summary>
        AccessDenied = RESERVED_BOOTLOADING,
    }
}
