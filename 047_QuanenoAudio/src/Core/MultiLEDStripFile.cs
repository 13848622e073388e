/*
 * Wraps a MultiLEDStripFileReader's output as an encoded audio source. The constructor can convert
 * each reader signal to turning points, and it packs the reader's length and all its data blocks
 * into one byte buffer. RomSizeInByte measures that buffer and GetData copies it out.
 */
using Quaneno.Audio.Encode;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Quaneno.Audio.Core
{
	public class MultiLEDStripFile : IEncodedSource, IAudioSource
	{
		public string FilePath { get; }
		public FileType FileType => FileType.MultiLEDStrip;
		public List<List<byte>> Datas { get; private set; } = new List<List<byte>>();
		public long RomSizeInByte => _datas.Count;
		public Dictionary<int, List<Point>> Signals { get; private set; } = new Dictionary<int, List<Point>>();
		public List<IExternalRiffSerializable> ExternChunk { get; } = new List<IExternalRiffSerializable>();
		private readonly List<byte> _datas = new List<byte>();

		internal MultiLEDStripFile(MultiLEDStripFileReader reader, bool isReadFormat = false)
		{
			FilePath = reader.FilePath;
			// When isReadFormat is true, Signals stays empty. Otherwise each signal keeps its key
			// and is converted with the bounds 1 and 255.
			if (!isReadFormat)
			{
				foreach (var si in reader.Signals)
				{
					Signals.Add(si.Key, VoiceEncodeManager.DataConvertToTurningPoint(si.Value, 1, 255));
				}
			}
			_datas = new List<byte>();
			// The buffer starts with the bytes of reader.Length in the machine's byte order, so
			// RomSizeInByte counts this header as well as the data blocks.
			_datas.AddRange(BitConverter.GetBytes(reader.Length));
			foreach (var io in reader.Datas)
			{
				_datas.AddRange(io);
			}
		}

		public byte[] GetData()
		{
			return _datas.ToArray();
		}
	}
}
