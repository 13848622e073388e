/*
 * Column identifiers, each with its header text as its Description, and the headers carry units
 * such as KHz, Hz, Kbps and Byte. Several members share a header, so the text alone cannot be
 * mapped back to one member.
 */
using System;
using System.ComponentModel;

namespace Quaneno.Audio.Gui.Core
{
    public enum ColumnType
    {
        [Description("Label")]
        Label,
        [Description("Sec")]
        Sec,
        [Description("No.")]
        No,
        [Description("File Name")]
        FileName,
        /// <summary>
        /// SR and SPIEncoder_SR both read "SR (KHz)", while Filter_SR is in Hz.
        /// </summary>
        [Description("SR (KHz)")]
        SR,
        [Description("SR (KHz)")]
        SPIEncoder_SR,
        [Description("SR (Hz)")]
        Filter_SR,
        [Description("Algorithm")]
        Algorithm,
        /// <summary>
        /// Four members, Factor and its NY6, NY7 and NX1 variants, all show the header "Factor",
        /// matching the four factor keys of ItemType.
        /// </summary>
        [Description("Factor")]
        Factor,
        [Description("Factor")]
        NY6Factor,
        [Description("Factor")]
        NY7Factor,
        [Description("Factor")]
        NX1Factor,
        [Description("Frame Size")]
        FrameSize,
        [Description("Bit Rate (Kbps)")]
        BitRate,
        [Description("Bandwidth (KHz)")]
        Bandwidth,
        [Description("ROM Size")]
        RomSize,
        [Description("Play Speed (KHz)")]
        PlaySpeed,
        /// <summary>
        /// Loop is headed "QIO", while QioSignal is headed "QIO Number".
        /// </summary>
        [Description("QIO")]
        Loop,
        [Description("QIO Number")]
        QioSignal,
        [Description("Noise Filter")]
        NoiseFilter,
        [Description("Optimizer")]
        Optimizer,
        [Description("Split")]
        Split,
        [Description("PCT")]
        PCT,
        [Description("AD5")]
        AD5,
        [Description("Status")]
        Status,
        [Description("Memory Size (Byte)")]
        MemorySize,
        [Description("Filter Index")]
        FilterIndex,
        [Description("Order")]
        FilterOrder,
        [Description("Filter Type")]
        FilterType,
        [Description("Frequency1 (Hz)")]
        Frequency1,
        [Description("Gain1 (dB)")]
        Gain1,
        [Description("Frequency2 (Hz)")]
        Frequency2,
        [Description("Gain2 (dB)")]
        Gain2,

        [Description("Mark")]
        Mark,

        /// <summary>
        /// Two estimated ROM size columns, one in bytes and one in words, sit next to the plain
        /// RomSize column.
        /// </summary>
        [Description("Rom Size (Estimated Bytes)")]
        RomSizeBytes,

        [Description("Rom Size (Estimated Words)")]
        RomSizeWords,
    }
}
