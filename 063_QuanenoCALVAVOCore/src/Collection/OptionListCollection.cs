/*
 * Holds the fixed list of choices offered for each connection and download setting, keyed by
 * ItemType. The constructor stores untyped object arrays, and OptionTree.GetItems<T> later casts
 * each entry to the type the caller asks for. Each list must therefore be read with the type it
 * actually holds: baud rates are strings, data bits is an int, and the rest are enum values.
 */
using System;
using System.IO.Ports;

namespace Quaneno.CALVAVO.Core.Collection
{
    internal class OptionListCollection : OptionTree
    {
        internal OptionListCollection()
        {
            base[ItemType.ConnectionInterface] = new object[] { InterfaceType.UART, InterfaceType.Bluetooth };
            // The rates are stored as strings, so they must be read with GetItems<string>; reading
            // them as int fails the cast.
            base[ItemType.ConnectionBaudRate] = new object[] 
            { 
                "9600", 
                "14400", 
                "19200", 
                "38400", 
                "57600", 
                "115200", 
                "128000", 
                "1000000", 
            };
            base[ItemType.ConnectionParity] = new object[] { Parity.None };
            base[ItemType.ConnectionDataBits] = new object[] { 8 };
            base[ItemType.ConnectionStopBits] = new object[] { StopBits.One };
            base[ItemType.DownloadActionICUpdate] = new object[] { UpdateType.All, UpdateType.Custom  };
            // The SPI flash update list is the same array instance as the IC update list, so both
            // settings offer the same choices, and changing one array's contents changes both.
            base[ItemType.DownloadActionSPIFlashUpdate] = base[ItemType.DownloadActionICUpdate];
            base[ItemType.DownloadActionICSource] = new object[] { SourceType.EmbeddedFlash, SourceType.UpdatebleResources };
            base[ItemType.DownloadActionSPIFlashSource] = new object[] { SourceType.SPIFlash, SourceType.XIP };
            base[ItemType.DownloadUpdatebleResourcesStep] = new object[] 
            {
                SectionType.Voice,
                SectionType.MIDI,
                SectionType.Action,
                SectionType.LEDStrip,
                SectionType.UserDefined,
                SectionType.CVR,
            };
            // This shares the array instance with the updatable resources step list, so both step
            // settings offer the same section types.
            base[ItemType.DownloadSPIFlashStep] = base[ItemType.DownloadUpdatebleResourcesStep];
        }
    }
}
