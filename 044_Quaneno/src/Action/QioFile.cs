/*
 * Parses a binary file into a list of 16-bit sync words plus two gamma tables, and exposes them as
 * read-only views. Load reads the header fields in a fixed order, skips part of the name area,
 * reads the sync words as pairs, then a gamma node table and a gamma point table, and finally
 * checks the gamma mark. Each read helper appends what it read to Message as text. QNodes later
 * splits each stored word into a type byte and a data byte and maps the type to a QioNodeType.
 */
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using System.Collections.ObjectModel;
using Quaneno.Action.Core;

namespace Quaneno.Action
{
    [Serializable]
    public class QioFile
    {
        private String mark;
        private String version;
        private String SyncMark;
        private uint syncDataSize;
        private ushort syncNumber;
        private ushort syncNameLength;
        private int sampleRate;
        private ushort syncCycle;
        private ushort syncDataNumber;
        private String gammaAdjustMark;
        private uint gammaAdjustTotalDataSize;
        private ushort gammaAdjustTotalNumber;
        private readonly List<GammaNode> qGammaAdjusts;
        private uint gammaAdjustBezierPointDataSize;
        private ushort gammaAdjustBezierPointTotalNumber;
        private readonly List<GammaPoint> qGammaAdjustPoints;

        public int SampleRate {
            get => sampleRate;
            set => sampleRate = value;
        }

        public ushort Cycle {
            get => syncCycle;
            set => syncCycle = value;
        }

        public QioFile() {
            QioDatas = new List<uint>();
            qGammaAdjusts = new List<GammaNode>();
            qGammaAdjustPoints = new List<GammaPoint>();
            Message = String.Empty;
        }

        [XmlIgnore]
        protected String Message { get; private set; }

        /// <summary>
        /// Built fresh on each get. Each QioDatas entry, including both words of a pair, gets its
        /// own index from 0, its low byte as data and its high byte mapped through getNodeType.
        /// Example: 0xA012 gives data 0x12 and type 0xA0, which is WP_COLOR_CONTROL.
        /// </summary>
        public ReadOnlyCollection<QNode> QNodes
        {
            get
            {
                var res = new List<QNode>();
                ulong index = 0;
                foreach (var data in QioDatas)
                {
                    res.Add(new QNode(index, getData(data), getNodeType(getType(data))));
                    index++;
                }
                return new ReadOnlyCollection<QNode>(res);
            }
        }
        public ReadOnlyCollection<GammaNode> GammaAdjustNodes
        {
            get
            {
                // Returns a copy, so callers cannot change the list Load fills.
                var res = qGammaAdjusts.ToList();
                return new ReadOnlyCollection<GammaNode>(res);
            }
        }
        public ReadOnlyCollection<GammaPoint> GammaAdjustPoints
        {
            get
            {
                // Also a copy of the internal point list.
                var res = new List<GammaPoint>();
                foreach (var qNode in qGammaAdjustPoints)
                {
                    res.Add(qNode);
                }
                return new ReadOnlyCollection<GammaPoint>(res);
            }
        }
        /// <summary>
        /// Counts stored 16-bit words, two per pair read by readToQNode.
        /// </summary>
        public UInt32 Length => (uint)QioDatas.Count;
        public ushort InvertFlag { get; private set; }
        public String SyncName { get; }
        public List<UInt32> QioDatas { get; }
        /// <summary>
        /// Each byte becomes one char with the same code. At end of stream ReadByte returns -1 and
        /// Convert.ToChar throws OverflowException, which Load reports as FormatException.
        /// </summary>
        private String readToString(Stream stream, int size) {
            string piece = String.Empty;
            for (int i = 0; i < size; i++) {
                piece += Convert.ToChar(stream.ReadByte());
            }
            Message += piece;
            return piece;
        }
        /// <summary>
        /// BinaryReader reads little-endian, so bytes 0x34 0x12 give 0x1234.
        /// </summary>
        private UInt16 readToUshort(Stream stream) {
            var reader   = new BinaryReader(stream);
            var flag     = reader.ReadUInt16();
            Message += Convert.ToString(flag);
            return Convert.ToUInt16(flag);
        }
        /// <summary>
        /// Reverses the two bytes before BitConverter reads them, giving big-endian order on a
        /// little-endian host: bytes 0x12 0x34 give 0x1234.
        /// </summary>
        private UInt16 readToInverseUshort(Stream stream)
        {

            var reader = new BinaryReader(stream);
            byte[] bytes = reader.ReadBytes(2);
            Array.Reverse(bytes);
            var flag = System.BitConverter.ToUInt16(bytes, 0);
            Message += Convert.ToString(flag);
            return Convert.ToUInt16(flag);
        }
        private UInt32 readToUInt(Stream stream) {
            var reader   = new BinaryReader(stream);
            var flag     = reader.ReadUInt32();
            Message += Convert.ToString(flag);
            return Convert.ToUInt32(flag);
        }
        /// <summary>
        /// Reads size pairs of little-endian words, four bytes per pair, and appends both words of
        /// each pair to QioDatas in file order. Running out of data throws EndOfStreamException
        /// from BinaryReader, which Load does not convert.
        /// </summary>
        private void readToQNode(Stream stream, UInt32 size) {
            var reader = new BinaryReader(stream);
            if (size > stream.Length)
                throw new OverflowException("sync Data size error");
            for (int i = 0; i < size; i++) {
                int t = reader.ReadUInt16();
                int d = reader.ReadUInt16();
                if (d == -1 || t == -1)
                    throw new OverflowException("Over stream size");
                UInt16 TypeData = Convert.ToUInt16(t);
                UInt16 Data = Convert.ToUInt16(d);
                Message += Convert.ToString(TypeData);
                Message += Convert.ToString(Data);
                QioDatas.Add(TypeData);
                QioDatas.Add(Data);
            }
        }

        /// <summary>
        /// Reads size (x, y) word pairs into the gamma node list. It appends, so earlier contents
        /// stay.
        /// </summary>
        private void readToBezierNode(Stream stream, UInt32 size)
        {
            var reader = new BinaryReader(stream);
            for (int i = 0; i < size; i++)
            {
                var x = reader.ReadUInt16();
                var y = reader.ReadUInt16();
                qGammaAdjusts.Add(new GammaNode(x, y));
            }
        }
        private void readToBezierXYNode(Stream stream, UInt32 size)
        {
            var reader = new BinaryReader(stream);
            for (int i = 0; i < size; i++)
            {
                var x = reader.ReadUInt16();
                var y = reader.ReadUInt16();
                qGammaAdjustPoints.Add(new GammaPoint(x, y));
            }
        }
        /// <summary>
        /// Low byte, for example 0x1234 gives 0x34.
        /// </summary>
        private UInt32 getData(UInt32 TypeData) {
            return TypeData & 0xFF;
        }
        /// <summary>
        /// High byte shifted down: 0x1234 gives 0x12.
        /// </summary>
        private UInt32 getType(UInt32 TypeData) {
            return (TypeData & 0xFF00) >> 8;
        }

        /// <summary>
        /// Codes not listed, such as 0xC0, fall back to WP_LEVEL_LOW, the same result as 0x00.
        /// </summary>
        private QioNodeType getNodeType(UInt32 TypeData) {
            switch (TypeData) {
                case 0x90:
                    return QioNodeType.WP_AUTO_TALKER;
                case 0xA0:
                    return QioNodeType.WP_COLOR_CONTROL;
                case 0x80:
                    return QioNodeType.WP_CURVE;
                case 0x70:
                    return QioNodeType.WP_FLASHING;
                case 0x60:
                    return QioNodeType.WP_LEVEL_CONTROL;
                case 0x10:
                    return QioNodeType.WP_LEVEL_HIGH;
                case 0x00:
                    return QioNodeType.WP_LEVEL_LOW;
                case 0xB0:
                    return QioNodeType.WP_POWER_METER;
                case 0x50:
                    return QioNodeType.WP_RAMP_CUSTOMIZE;
                case 0x40:
                    return QioNodeType.WP_RAMP_LIGHT_BULB;
                case 0x20:
                    return QioNodeType.WP_RAMP_LINEAR;
                case 0x30:
                    return QioNodeType.WP_RAMP_LOG;
            }
            return QioNodeType.WP_LEVEL_LOW;
        }

        /// <summary>
        /// The lists are appended to and not cleared, so a second Load on the same object adds to
        /// the data from the first.
        /// </summary>
        public void Load(String filepath) {
            var stream = new FileStream(filepath, FileMode.Open);
            try {
                mark = readToString(stream, 8);
                version = readToString(stream, 4);
                SyncMark = readToString(stream, 4);
                syncDataSize = readToUInt(stream);
                syncNumber = readToUshort(stream);
                syncNameLength = readToUshort(stream);
                sampleRate = readToUshort(stream);
                // Skips syncNameLength - 2 bytes from the current position. For example, a length
                // of 20 moves forward 18 bytes.
                var apartSyncName = syncNameLength - 2;
                stream.Position = stream.Position + apartSyncName;
                InvertFlag = readToUshort(stream);
                syncCycle = readToUshort(stream);
                syncDataNumber = readToUshort(stream);
                // Unsigned arithmetic: syncDataSize 110 and syncNameLength 20 give 80 bytes, which
                // is 20 pairs and 40 words. If syncNameLength + 10 exceeds syncDataSize, the
                // result wraps to a large value, which readToQNode rejects when the pair count
                // exceeds the stream length.
                var syncDataNodeSize = syncDataSize - syncNameLength - 10;
                readToQNode(stream, syncDataNodeSize / 4);

                gammaAdjustMark = readToString(stream, 4);
                gammaAdjustTotalDataSize = readToUInt(stream);
                gammaAdjustTotalNumber = readToUshort(stream);
                readToBezierNode(stream, gammaAdjustTotalNumber);

                gammaAdjustBezierPointDataSize = readToUInt(stream);
                gammaAdjustBezierPointTotalNumber = readToUshort(stream);
                readToBezierXYNode(stream, gammaAdjustBezierPointTotalNumber);

                // Only the gamma mark is compared, and only after both gamma tables have been
                // read.
                if (gammaAdjustMark != "GMAD")
                {
                    throw new FormatException("Read file check mark error");
                }
            } catch (FormatException e) {
                throw e;
            } catch (OverflowException e) {
                throw new FormatException(e.Message);
            } finally {
                stream.Close();
            }
        }

        public void Save(String filepath) {
        }
    }
}
