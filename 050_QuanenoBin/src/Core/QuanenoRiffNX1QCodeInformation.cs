/*
 * Holds the qCode settings, which are comparison data, a time base and two on/off switches, for a
 * chunk identified as QCodeInfo_Encrypt. Serialize writes a version, a length-prefixed comparison
 * blob, one byte each for time base, automatic gain and IR wake-up, and then ExtraData. The
 * reading constructor reads the same layout but gates each later field on the stored version, so a
 * version 1 chunk carries only the time base after the blob. Bytes left before the chunk end go to
 * ExtraData, and the reader's position is restored afterwards.
 */
using Quaneno.Core;
using System.Collections.Generic;
using System.IO;
using System;
using Quaneno.Bin.Core.Options;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
	public class QuanenoRiffNX1QCodeInformation : ExternalRiffFormatSerializable
	{
		private readonly FormatException ErrorMessageException = new FormatException("not a nx1 qCode format.");

		/// <summary>
		/// Defaults to 3, the version at which all three trailing settings are present.
		/// </summary>
		public int QCodeInformationVersion { get; internal set; } = 3;

		public byte[] ComparisonData { get; set; } = new byte[0];

		public TimeType TimeBase { get; set; } = TimeType.UNKNOWN;

		public SwitchType AutoGainControl { get; set; } = SwitchType.Disabled;

		public SwitchType IRWakeUp { get; set; } = SwitchType.Disabled;

		internal byte[] ExtraData { get; set; } = new byte[0];

		public QuanenoRiffNX1QCodeInformation() { }

		internal override ChunkId ChunkId => ChunkId.QCodeInfo_Encrypt;
		
		public override long Serialize(RiffFileWriter writer)
		{
			long length = 0;
			// Every field is always written, so the version is stored as at least 3 and the
			// reader reads every field that was written.
			length += writer.WriteValue32(Math.Max(QCodeInformationVersion, 3));
			length += writer.WriteValue32(ComparisonData.Length);
			length += writer.Write(ComparisonData, 0, ComparisonData.Length);
			length += writer.WriteValue8(TimeTypeConverter.Convert(TimeBase));
			// Any value other than Disabled is written as 1, and on reading 0 maps to Disabled and
			// any other byte maps to Enabled.
			length += writer.WriteValue8((byte)(AutoGainControl == SwitchType.Disabled ? 0 : 1));
			length += writer.WriteValue8((byte)(IRWakeUp == SwitchType.Disabled ? 0 : 1));
			// Trailing bytes kept from a read chunk are appended after the known fields, so they
			// are written back unchanged.
			length += writer.Write(ExtraData, 0, ExtraData.Length);
			return length;
		}

		internal QuanenoRiffNX1QCodeInformation(BinaryReader reader, RiffChunk infoChunk) : this()
		{
			try
			{
				long pos = reader.BaseStream.Position;
				reader.BaseStream.Position = infoChunk.StreamPosition;
				QCodeInformationVersion = reader.ReadInt32();
				// A negative length makes ReadBytes throw, and that error surfaces as the format
				// exception.
				int comparisonDataLength = reader.ReadInt32();
				ComparisonData = reader.ReadBytes(comparisonDataLength);
				// For a stored version of 2, the time base and automatic gain are read, and
				// IRWakeUp keeps its Disabled default.
				if (QCodeInformationVersion > 0)
				{
					TimeBase = TimeTypeConverter.Convert(reader.ReadByte());
				}
				if (QCodeInformationVersion > 1)
				{
					AutoGainControl = reader.ReadByte() == 0 ? SwitchType.Disabled : SwitchType.Enabled;
				}
				if (QCodeInformationVersion > 2)
				{
					IRWakeUp = reader.ReadByte() == 0 ? SwitchType.Disabled : SwitchType.Enabled;
				}
				if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
				{
					ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
				}
				infoChunk.EndChunk = true;
				reader.BaseStream.Position = pos;
			}
			catch { throw ErrorMessageException; }
		}

		private static class TimeTypeConverter
		{
			/// <summary>
			/// An unmapped TimeType is written as 0xff, and an unmapped byte such as 0x05 reads as
			/// UNKNOWN.
			/// </summary>
			private static TimeType DEFAULT_VALUE => TimeType.UNKNOWN;

			private static readonly Dictionary<TimeType, byte> COLLECTION = new Dictionary<TimeType, byte>()
			{
				{TimeType.SM1, 0x00},
				{TimeType.SU250, 0x01},
				{TimeType.SN62500, 0x02},
				{TimeType.UNKNOWN, 0xff},
			};

			internal static byte Convert(TimeType value)
			{
				return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
			}

			internal static TimeType Convert(byte value)
			{
				if (COLLECTION.ContainsValue(value))
				{
					foreach (var keyvalue in COLLECTION)
					{
						if (keyvalue.Value == value)
						{
							return keyvalue.Key;
						}
					}
				}
				return DEFAULT_VALUE;
			}
		}
	}
}
