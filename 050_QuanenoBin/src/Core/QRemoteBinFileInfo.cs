/*
 * Holds QRemote settings with defaults: format version 1, Key66, SM36 debounce, SU256 scan setup,
 * and empty byte-keyed maps.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    public class QRemoteBinFileInfo
    {
        public int QRemoteBinFileFormatVer { get; internal set; } = 1;

        /// <summary>
        /// Each outer byte key maps to an inner map from byte to byte. The maps are get-only, so
        /// callers fill them rather than replace them.
        /// </summary>
        public Dictionary<byte, Dictionary<byte, byte>> ModifyKeyDataCode { get; } = new Dictionary<byte, Dictionary<byte, byte>>();

        /// <summary>
        /// This map has the same shape as ModifyKeyDataCode, but the inner values are ushort.
        /// </summary>
        public Dictionary<byte, Dictionary<byte, ushort>> ModifyCustomCode { get; } = new Dictionary<byte, Dictionary<byte, ushort>>();

        public Dictionary<byte, IRSelectedCode> SectionProtocol { get; } = new Dictionary<byte, IRSelectedCode>();

        public KeyNumber KeyNumber { get; set; } = KeyNumber.Key66;

        public TimeType DebounceTime { get; set; } = TimeType.SM36;

        public TimeType ScanSetupTime { get; set; } = TimeType.SU256;

        public Dictionary<byte, IrFrequencyType> IrFrequency { get; } = new Dictionary<byte, IrFrequencyType>();

        /// <summary>
        /// This has no default and stays null until set.
        /// </summary>
        public IRSelectedCode SelectedCode { get; set; }

        internal byte[] ExtraData { get; set; } = new byte[0];
    }
}
