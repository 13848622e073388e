/*
 * Reads and writes the NX1 chip settings after the base class has handled the format version. Load
 * and Write follow one fixed order of bytes and 16- and 32-bit values, so a new field must go at
 * the same spot in both and in ErrorObject. Two nested converters map enum settings to single
 * stored bytes and fall back to a default in both directions, so unknown values raise no error.
 * The timbre flags depend on the key set and order of the info object's dictionary. The BPMFNoRule
 * flag is stored a second time at the very end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal partial class QuanenoRiffSPINX1BinFileBaseInfo : AbstractQuanenoRiffSPIBinFileBaseInfo
    {
        #region ConstructorVariable
        /// <summary>
        /// Maps the clock setting to its stored byte; the table is one-to-one, so a written byte
        /// reads back as the same setting.
        /// </summary>
        private static class OscillatorClockTypeConverter
        {
            static OscillatorClockType DEFAULT_VALUE { get { return OscillatorClockType.M12; } }
            static readonly Dictionary<OscillatorClockType, byte> COLLECTION = new Dictionary<OscillatorClockType, byte>()
            {
                {OscillatorClockType.M12,0},{OscillatorClockType.M16,1},{OscillatorClockType.M24,2},{OscillatorClockType.M32,3},
                {OscillatorClockType.M48,4},{OscillatorClockType.M20,5},{OscillatorClockType.M40,6}
            };
            internal static byte Convert(OscillatorClockType value)
            {
                // A value missing from the table is written with the default's byte, so an
                // unlisted clock becomes 0, like M12.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }
            internal static OscillatorClockType Convert(byte value)
            {
                bool isContainsValue = COLLECTION.ContainsValue(value);
                // Byte 2 finds M24; byte 7 is not in the table and reads back as M12.
                if (isContainsValue) { foreach (var item in COLLECTION) { if (item.Value == value) { return item.Key; } } }
                return DEFAULT_VALUE;
            }
        }
        /// <summary>
        /// Works the same way for the flash mode: 0 is single, 1 is quad, and any other byte reads
        /// as single mode.
        /// </summary>
        internal static class SPIFlashModeTypeConverter
        {
            static SPIFlashModeType DEFAULT_VALUE { get { return SPIFlashModeType.SingleMode; } }
            static readonly Dictionary<SPIFlashModeType, byte> COLLECTION = new Dictionary<SPIFlashModeType, byte>()
            {
                {SPIFlashModeType.SingleMode,0},
                {SPIFlashModeType.QuadMode,1}
            };
            internal static byte Convert(SPIFlashModeType value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }
            internal static SPIFlashModeType Convert(byte value)
            {
                bool isContainsValue = COLLECTION.ContainsValue(value);
                if (isContainsValue) { foreach (var item in COLLECTION) { if (item.Value == value) { return item.Key; } } }
                return DEFAULT_VALUE;
            }
        }
        #endregion

        #region ConstructorFunction
        public QuanenoRiffSPINX1BinFileBaseInfo(QuanenoRiffSPINX1BinFileInfo binFileInfo)
            : base(binFileInfo)
        {
        }
        public QuanenoRiffSPINX1BinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk)
            : base(reader, infoChunk)
        {
        }
        #endregion
        #region Override

        /// <summary>
        /// Reads the fields in the order Write stores them.
        /// </summary>
        protected override void Load(BinaryReader reader, RiffChunk infoChunk)
        {
            BinFileInfo.SystemClock = OscillatorClockTypeConverter.Convert(reader.ReadByte());
            // Reads one byte per timbre key, in the order of the newly initialized dictionary;
            // Write must enumerate the same keys in the same order, or every later field shifts.
            foreach (var key in BinFileInfo.TimbreAlgorithm.Keys.ToList())
            {
                BinFileInfo.TimbreAlgorithm[key] = reader.ReadByte() != 0;
            }
            BinFileInfo.ChannelCount = reader.ReadByte();
            BinFileInfo.OutputSampleRate = reader.ReadInt32();
            BinFileInfo.FrameRate = reader.ReadByte();
            BinFileInfo.TimeBase = reader.ReadInt32();
            // Any nonzero byte means Enabled, so 1 and 255 both read back as Enabled.
            BinFileInfo.Alignment = reader.ReadByte() != 0 ? SwitchType.Enabled : SwitchType.Disabled;
            BinFileInfo.N25QSeriesOnly = reader.ReadByte() != 0 ? SwitchType.Enabled : SwitchType.Disabled;
            BinFileInfo.AntiCopy = reader.ReadByte() != 0 ? SwitchType.Enabled : SwitchType.Disabled;
            BinFileInfo.MaxRomSize = reader.ReadUInt16();
            BinFileInfo.FlashPairing = reader.ReadByte() != 0 ? SwitchType.Enabled : SwitchType.Disabled;
            BinFileInfo.PitchShiftRange = reader.ReadByte();
            // The MIDI decode text is length-prefixed: an Int32 byte count, then that many UTF-8
            // bytes.
            int length = reader.ReadInt32();
            BinFileInfo.MidiProgramDecodeDefine = Encoding.UTF8.GetString(reader.ReadBytes(length));
            BinFileInfo.SPIAccessMode = SPIFlashModeTypeConverter.Convert(reader.ReadByte());
            BinFileInfo.IsEmbeddedFlash = reader.ReadByte() != 0;
            // Only the BPMFNoRule key matches, so this reads one more byte and overwrites the
            // value read for that key earlier; if the key is absent, nothing is read.
            foreach (var key in BinFileInfo.TimbreAlgorithm.Keys.Where(key => key == VoiceEncodingAlgorithm.BPMFNoRule).ToList())
            {
                BinFileInfo.TimbreAlgorithm[key] = reader.ReadByte() != 0;
            }
        }

        protected override long Write(RiffFileWriter writer)
        {
            long streamLength = 0;
            streamLength += writer.WriteValue8(OscillatorClockTypeConverter.Convert(BinFileInfo.SystemClock));
            // The filter keeps every entry, so one byte is written per dictionary entry.
            streamLength += BinFileInfo.TimbreAlgorithm.Where(item => true).Sum(item => writer.WriteValue8(item.Value));
            streamLength += writer.WriteValue8(BinFileInfo.ChannelCount);
            streamLength += writer.WriteValue32(BinFileInfo.OutputSampleRate);
            streamLength += writer.WriteValue8(BinFileInfo.FrameRate);
            streamLength += writer.WriteValue32(BinFileInfo.TimeBase);
            streamLength += writer.WriteValue8(BinFileInfo.Alignment == SwitchType.Enabled);
            streamLength += writer.WriteValue8(BinFileInfo.N25QSeriesOnly == SwitchType.Enabled);
            streamLength += writer.WriteValue8(BinFileInfo.AntiCopy == SwitchType.Enabled);
            streamLength += writer.WriteValue16(BinFileInfo.MaxRomSize);
            streamLength += writer.WriteValue8(BinFileInfo.FlashPairing == SwitchType.Enabled);
            streamLength += writer.WriteValue8(BinFileInfo.PitchShiftRange);
            // For the text "ab" this writes the count 2 and then 2 bytes; the count is the UTF-8
            // byte length, not the character count.
            byte[] bytes = Encoding.UTF8.GetBytes(BinFileInfo.MidiProgramDecodeDefine);
            streamLength += writer.WriteValue32(bytes.Length);
            streamLength += writer.Write(bytes, 0, bytes.Length);
            streamLength += writer.WriteValue8((SPIFlashModeTypeConverter.Convert(BinFileInfo.SPIAccessMode)));
            streamLength += writer.WriteValue8(BinFileInfo.IsEmbeddedFlash);
            // Writes the BPMFNoRule flag again to match the last read in Load; if the key is
            // absent, nothing is added.
            streamLength += BinFileInfo.TimbreAlgorithm.Where(item => new VoiceEncodingAlgorithm[] { VoiceEncodingAlgorithm.BPMFNoRule }.Any(algorithm => algorithm == item.Key)).Sum(item => writer.WriteValue8(item.Value));
            return streamLength;
        }

        /// <summary>
        /// Extends the base list so that BaseLoad checks every NX1 field after loading.
        /// </summary>
        protected override object[] ErrorObject
        {
            get
            {
                var objs = base.ErrorObject.ToList();
                objs.Add(BinFileInfo.SystemClock);
                objs.Add(BinFileInfo.TimbreAlgorithm);
                objs.Add(BinFileInfo.ChannelCount);
                objs.Add(BinFileInfo.OutputSampleRate);
                objs.Add(BinFileInfo.FrameRate);
                objs.Add(BinFileInfo.TimeBase);
                objs.Add(BinFileInfo.Alignment);
                objs.Add(BinFileInfo.N25QSeriesOnly);
                objs.Add(BinFileInfo.AntiCopy);
                objs.Add(BinFileInfo.MaxRomSize);
                objs.Add(BinFileInfo.FlashPairing);
                objs.Add(BinFileInfo.PitchShiftRange);
                objs.Add(BinFileInfo.MidiProgramDecodeDefine);
                objs.Add(BinFileInfo.SPIAccessMode);
                objs.Add(BinFileInfo.IsEmbeddedFlash);
                return objs.ToArray();
            }
        }
        #endregion

    }
}
