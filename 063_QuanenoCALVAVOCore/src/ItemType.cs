/*
 * Declares enumerations whose members each carry DescriptionAttribute text alongside their numeric
 * value. ItemType covers connection settings, download file details, download actions and step
 * indexes. SourceType and SectionType give every member an explicit integer, and UpdateType
 * chooses between all and custom. Some texts end in a colon, and some texts are shared by more
 * than one member.
 */
using System;
using System.ComponentModel;


namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// Members have no explicit values, so each is numbered from 0 in declaration order; inserting
    /// or reordering a member shifts the number of every member after it.
    /// </summary>
    public enum ItemType
    {
        [Description("Interface")]
        ConnectionInterface,

        [Description("Device")]
        ConnectionDevice,

        [Description("Port:")]
        ConnectionPort, 
        
        [Description("Paired Device:")]
        ConnectionBluetoothDevice, 
        
        [Description("Baud Rate:")]
        ConnectionBaudRate, 
        
        [Description("Parity:")]
        ConnectionParity, 
        
        [Description("Data Bits:")]
        ConnectionDataBits, 
        
        [Description("Stop Bits:")]
        ConnectionStopBits,

        [Description("Path")]
        DownloadFilePath,

        [Description("File Size (Byte):")]
        DownloadFileSize,

        [Description("Code Checksum:")]
        DownloadFileCodeChecksum,

        [Description("IC Body:")]
        DownloadFileBody,

        [Description("Recommended:")]
        DownloadFileRecommended,
        
        [Description("IC")]
        DownloadActionIC, 
        
        [Description("SPI Flash")]
        DownloadActionSPIFlash, 
        
        [Description("Download")]
        DownloadActionDownload,

        [Description("Erase")]
        DownloadActionErase,

        [Description("Program")]
        DownloadActionProgram,

        [Description("Protect")]
        DownloadActionProtect,

        /// <summary>
        /// DownloadActionICUpdate and DownloadActionSPIFlashUpdate share the text Update, and the
        /// Source and Settings pairs below do the same, so the description alone cannot tell these
        /// members apart.
        /// </summary>
        [Description("Update")]
        DownloadActionICUpdate,

        [Description("Update")]
        DownloadActionSPIFlashUpdate,

        [Description("Source")]
        DownloadActionICSource,

        [Description("Source")]
        DownloadActionSPIFlashSource,

        [Description("Settings")]
        DownloadUpdatebleResourcesStep,

        [Description("Settings")]
        DownloadSPIFlashStep,

        [Description("Start Index")]
        DownloadStepStartIndex,
        
        [Description("End Index")]
        DownloadStepEndIndex
    }

    public enum SourceType
    {
        /// <summary>
        /// Values are set explicitly from 0 to 5, so they stay the same if the members are
        /// reordered.
        /// </summary>
        [Description("Embedded Flash")]
        EmbeddedFlash = 0,
        [Description("Updateble Resources")]
        UpdatebleResources = 1,
        [Description("SPI Flash")]
        SPIFlash = 2,
        [Description("XIP")]
        XIP = 3,
        [Description("Content")]
        Content = 4,
        [Description("Multi Time Programble")]
        MultiTimeProgramble = 5
    }

    public enum SectionType
    {
        /// <summary>
        /// Unknown is -1, below every other member, and its description is empty.
        /// </summary>
        [Description("")]
        Unknown = -1,
        [Description("User Defined")]
        UserDefined = 0,
        [Description("CVR")]
        CVR = 1,
        [Description("LED Strip")]
        LEDStrip = 2,
        [Description("Voice")]
        Voice = 3,
        [Description("MIDI")]
        MIDI = 4,
        [Description("Action")]
        Action = 5
    }

    /// <summary>
    /// Implicit numbering makes All 0 and Custom 1.
    /// </summary>
    public enum UpdateType {
        [Description("All")]
        All,
        [Description("Custom")]
        Custom
    }
}
