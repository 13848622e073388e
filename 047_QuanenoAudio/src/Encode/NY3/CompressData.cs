/*
 * Defines the data types shared by the NY3 compression. A result type pairs per-encode-type byte
 * lists with an alignment count, and a per-frame state record can be deep-cloned. Forward and
 * inverse scale lookups are built per enum value of T from parallel tables keyed by that value. A
 * ScalerInfo maps a byte, or the difference from the previous byte, to a compression code, and an
 * InvScaleInfo maps a code back to a byte. For at least 65536 samples both precompute their 256
 * and 256 by 256 arrays in parallel; below that the arrays stay null.
 */
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace Quaneno.Audio.Encode.NY3
{
	/// <summary>
	/// 圧縮データの戻り値
	/// </summary>
	internal class CompressDataResult
	{
		/// <summary>
		/// 圧縮データ生成　
		/// </summary>
		/// <param name="datas"></param>
		/// <param name="alignmentAddressCount"></param>
		public CompressDataResult(Dictionary<EncodeType, List<byte>> datas, int alignmentAddressCount = 0)
		{
			Datas = datas;
			AlignmentAddressCount = alignmentAddressCount;
		}

		/// <summary>
		/// 圧縮データ
		/// </summary>
		public Dictionary<EncodeType, List<byte>> Datas
		{
			get; private set;
		}

		/// <summary>
		/// アライメントアドレス数
		/// </summary>
		public int AlignmentAddressCount
		{
			get; private set;
		}
	}

	/// <summary>
	/// フレームのデータクラス
	/// </summary>
	internal class FrameData : ICloneable<FrameData>, ICloneable
	{
		/// <summary>
		/// コンストラクタ　フレームで使用するデータを初期化
		/// </summary>
		internal FrameData()
		{
			// Starts with empty lists and HaveQIO set to true, while every numeric property begins
			// at zero.
			DataList = new List<ushort>();
			QIOData = new List<byte>();
			HaveQIO = true;
		}

		/// <summary>
		/// フレームのsampleデータ
		/// </summary>
		public List<ushort> DataList { get; set; }
		/// <summary>
		/// スケールコード
		/// </summary>
		public byte ScaleCode { get; set; }
		/// <summary>
		/// QIOデータ
		/// </summary>
		public List<byte> QIOData { get; set; }
		/// <summary>
		/// QIOの数
		/// </summary>
		public int NumberOfQIO { get; set; }
		/// <summary>
		/// Qio短縮するかどうか
		/// </summary>
		public bool HaveQIO { get; set; }

		/// <summary>
		/// EEの値
		/// </summary>
		public int EE { get; set; }

		/// <summary>
		/// Signの値
		/// </summary>
		public int Sign { get; set; }
		/// <summary>
		/// 一つ前のastck値
		/// </summary>
		public int LastPCM { get; set; }
		/// <summary>
		/// DataListのデータ数
		/// </summary>
		public int DataCount { get; set; }

		/// <summary>
		/// クローンする
		/// </summary>
		/// <returns>クローンしたFrameData</returns>
		public FrameData Clone()
		{
			// MemberwiseClone copies the value properties, and the two lists are then copied so
			// that changing a clone's samples or QIO bytes leaves the source frame unchanged.
			FrameData ins = (FrameData)MemberwiseClone();
			ins.DataList = new List<ushort>(DataList);
			ins.QIOData = new List<byte>(QIOData);
			return ins;
		}

		/// <summary>
		/// クローンする
		/// </summary>
		/// <returns>クローンしたオブジェクト</returns>
		object System.ICloneable.Clone()
		{
			return Clone();
		}
	}


	/// <summary>
	/// Flag情報を取得するクラス
	/// </summary>
	internal class FlagData
	{
		public int Sign;
		public int Count;
		public int MaxData;
	}

	/// <summary>
	/// 各圧縮方式によって異なるスケール情報を取得するクラス
	/// </summary>
	/// <typeparam name="T">EncodeType</typeparam>
	internal class ScalerInfos<T> : Dictionary<T, ScalerInfo<T>>
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="scaler">各圧縮フォーマットごとのスケール値</param>
		/// <param name="compressData">各圧縮フォーマットごとの圧縮テーブル</param>
		/// <param name="sampleCount">wavのサンプル数</param>
		/// <param name="twoScaleValue">内部で使用するスケールテーブル参照セーブをするかどうか</param>
		public ScalerInfos(
			Dictionary<T, List<byte>> scaler,
			Dictionary<T, List<byte>> compressData,
			int sampleCount,
			bool twoScaleValue = false)
		{
			// Only enum values present in both dictionaries get an entry, so a type missing from
			// either table is simply absent. T must be an enum type, or Enum.GetValues throws.
			IEnumerable<T> keys = Enum.GetValues(typeof(T)).Cast<T>().Where(type => scaler.ContainsKey(type) && compressData.ContainsKey(type));
			foreach (T key in keys)
			{
				lock (this)
				{
					Add(key, new ScalerInfo<T>(key, scaler, compressData, sampleCount, twoScaleValue));
				}
			}
		}
	}

	/// <summary>
	/// 各圧縮方式によって異なるスケール情報を取得するクラス
	/// </summary>
	/// <typeparam name="T">EncodeType</typeparam>
	internal class ScalerInfo<T>
	{
		public byte Max { get; }
		public byte Min { get; }
		public int MaxIndex { get; }
		public int MinIndex { get; }
		public byte MaxCompressValue { get; }
		public byte MinCompressValue { get; }
		public byte DefaultValue { get; }
		public byte[] HightCompressValue { get; }
		public byte[,] LowCompressValue { get; }

		private readonly Dictionary<T, List<byte>> _scaler;
		private readonly Dictionary<T, List<byte>> _compressData;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="type">EncodeType</param>
		/// <param name="scaler">各圧縮フォーマットごとのスケール値</param>
		/// <param name="compressData">各圧縮フォーマットごとの圧縮テーブル</param>
		/// <param name="sampleCount">wavのサンプル数</param>
		/// <param name="twoScaleValue">内部で使用するスケールテーブル参照セーブをするかどうか</param>
		public ScalerInfo(T type,
			Dictionary<T, List<byte>> scaler,
			Dictionary<T, List<byte>> compressData,
			int sampleCount,
			bool twoScaleValue = false)
		{
			_scaler = scaler;
			_compressData = compressData;
			// The type's scaler list must be non-empty, since Max and Min throw on an empty
			// sequence. IndexOf returns the first position of each extreme, and compressData must
			// reach those positions.
			Max = scaler[type].Max();
			Min = scaler[type].Min();
			MaxIndex = scaler[type].IndexOf(Max);
			MinIndex = scaler[type].IndexOf(Min);
			MaxCompressValue = compressData[type][MaxIndex];
			MinCompressValue = compressData[type][MinIndex];
			// DefaultValue is a middle index, not a code: a 16-entry table gives 7. GetScaleValue
			// uses it as the fallback position in compressData.
			DefaultValue = (byte)((scaler[type].Count - 1) / 2);

			// ParallelOptionがかなり利くのSampleが大容量ファイル時のみ有効化する
			if (sampleCount < 65536) return;

			// Each of the 256 parallel iterations writes only its own index or row, so no locking
			// is needed. LowCompressValue is allocated either way but is filled only when
			// twoScaleValue is true; otherwise it stays all zero.
			HightCompressValue = new byte[256];
			LowCompressValue = new byte[256, 256];
			Parallel.For(0, 256, i =>
			{
				HightCompressValue[i] = GetScaleValue((byte)i, type);
				if (twoScaleValue)
				{
					Parallel.For(0, 256, j =>
					{
						LowCompressValue[i, j] = GetScaleValue((byte)i, (byte)j, type);
					});
				}
			});

		}

		/// <summary>
		/// Maps an absolute byte to a code. Above Max gives the code at Max's position, and below
		/// Min gives the code at Min's position. An exact table match gives the code at the same
		/// position, and any other byte gives the code at DefaultValue.
		/// </summary>
		private byte GetScaleValue(byte data, T type)
		{
			if (data > Max) return MaxCompressValue;
			if (data < Min) return MinCompressValue;
			int scaleIndex = _scaler[type].IndexOf(data);
			if (scaleIndex != -1) return _compressData[type][scaleIndex];
			return _compressData[type][DefaultValue];
		}

		/// <summary>
		/// Encodes the change from the previous decoded byte. Bit 0x10 is set when data is not
		/// below prevDecodedData, and the size of the change picks the code.
		/// </summary>
		private byte GetScaleValue(byte prevDecodedData, byte data, T type)
		{
			byte Value = (byte)(prevDecodedData > data ? 0 : 0x10);
			byte tmpData = (byte)Math.Abs(data - prevDecodedData);
			if (tmpData > Max) return (byte)(MaxCompressValue | Value);
			// Between the extremes, the search returns the code at the lower end of the interval
			// holding the change. Example with thresholds 0, 2, 4, 8: prev 10 and data 13 give a
			// change of 3, which falls in the interval 2..4 at index 1, so the result is
			// compressData[1] | 0x10.
			if (tmpData <= Min) return (byte)(MinCompressValue | Value);
			for (int i = 0; i < _scaler[type].Count - 1; i++)
			{
				if (tmpData > _scaler[type][i] && tmpData <= _scaler[type][i + 1])
				{
					return (byte)(_compressData[type][i] | Value);
				}
			}
			// Returned when no interval between consecutive thresholds holds the change.
			return 0x1f;
		}
	}

	/// <summary>
	/// 各圧縮方式によって異なる逆スケール情報を取得するクラス
	/// </summary>
	/// <typeparam name="T"></typeparam>
	internal class InvScaleInfos<T> : Dictionary<T, InvScaleInfo<T>>
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="decompressData">各圧縮方式ごとの逆スケールに使用するスケール値</param>
		/// <param name="invCompressData">各圧縮方式ごとの逆スケールに使用する圧縮テーブル</param>
		/// <param name="sampleCount">wavのサンプル数</param>
		public InvScaleInfos(
			Dictionary<T, List<byte>> decompressData,
			Dictionary<T, List<byte>> invCompressData,
			int sampleCount)
		{
			// Builds an entry for every enum value present in both dictionaries, and each entry
			// gets its own step table.
			IEnumerable<T> keys = Enum.GetValues(typeof(T))
				.Cast<T>()
				.Where(type => decompressData.ContainsKey(type) && invCompressData.ContainsKey(type));
			foreach (T key in keys)
			{
				lock (this)
				{
					Add(key, new InvScaleInfo<T>(key, decompressData, invCompressData, sampleCount));
				}
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="decompressData">各圧縮方式ごとの逆スケールに使用するスケール値</param>
		/// <param name="invCompressData">各圧縮方式ごとの逆スケールに使用する圧縮テーブル</param>
		/// <param name="sampleCount">wavのサンプル数</param>
		public InvScaleInfos(
			Dictionary<T, List<byte>> decompressData,
			List<byte> invCompressData,
			int sampleCount)
		{
			// This overload shares one invCompressData list across all types and only requires the
			// type to appear in decompressData.
			foreach (T type in Enum.GetValues(typeof(T)))
			{
				if (decompressData.ContainsKey(type))
				{
					lock (this)
					{
						Add(type, new InvScaleInfo<T>(type, decompressData, invCompressData, sampleCount));
					}
				}
			}
		}


	}

	/// <summary>
	/// スケール情報を取得するクラス
	/// </summary>
	/// <typeparam name="T">EncodeType</typeparam>
	internal class InvScaleInfo<T>
	{
		private readonly Dictionary<T, List<byte>> _invCompressData;
		private readonly Dictionary<T, List<byte>> _decompressData;
		public byte Max { get; }

		public byte[,] LowInvScaleValue { get; set; }
		public byte[] HightInvScaleValue { get; set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="type">EncodeType</param>
		/// <param name="decompressData">各圧縮方式ごとの逆スケールに使用するスケール値</param>
		/// <param name="invCompressData">各圧縮方式ごとの逆スケールに使用する圧縮テーブル</param>
		/// <param name="sampleCount">wavのサンプル数</param>
		public InvScaleInfo(T type,
			Dictionary<T, List<byte>> decompressData,
			Dictionary<T, List<byte>> invCompressData,
			int sampleCount)
		{
			_invCompressData = invCompressData;
			_decompressData = decompressData;
			// Max is the largest entry in the type's decompressData list, and GetInvScaleValue
			// treats a code equal to it as no change.
			Max = _decompressData[type].Max();

			// ParallelOptionがかなり利くのSampleが大容量ファイル時のみ有効化する
			if (sampleCount < 65536) return;

			// Fills both tables: HightInvScaleValue by single-code lookup, and LowInvScaleValue
			// for every pair of previous byte and code. Each parallel iteration writes only its
			// own row.
			LowInvScaleValue = new byte[256, 256];
			HightInvScaleValue = new byte[256];
			Parallel.For(0, 256, i =>
			{
				HightInvScaleValue[i] = GetInvScaleValue((byte)i, type);
				Parallel.For(0, 256, j =>
				{
					LowInvScaleValue[i, j] = GetInvScaleValue((byte)i, (byte)j, type);
				});
			});
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="type">EncodeType</param>
		/// <param name="decompressData">各圧縮方式ごとの逆スケールに使用するスケール値</param>
		/// <param name="invCompressData">逆スケールに使用する圧縮テーブル</param>
		/// <param name="sampleCount">wavのサンプル数</param>
		public InvScaleInfo(T type,
			Dictionary<T, List<byte>> decompressData,
			List<byte> invCompressData,
			int sampleCount)
		{
			// Registers the same list under every enum value so that the lookups below can index
			// by type, as in the other constructor.
			_invCompressData = new Dictionary<T, List<byte>>();
			foreach (T key in Enum.GetValues(typeof(T)))
			{
				_invCompressData.Add(key, invCompressData);
			}
			_decompressData = decompressData;
			Max = _decompressData[type].Max();

			// ParallelOptionがかなり利くのSampleが大容量ファイル時のみ有効化する
			if (sampleCount < 65536) return;

			// Here LowInvScaleValue is allocated but left all zero, and only HightInvScaleValue is
			// computed.
			LowInvScaleValue = new byte[256, 256];
			HightInvScaleValue = new byte[256];
			Parallel.For(0, 256, i =>
			{
				HightInvScaleValue[i] = GetInvScaleValue((byte)i, type);
			});
		}

		private byte GetInvScaleValue(byte prevDecodedData, byte data, T type)
		{
			if (data == Max) return prevDecodedData;
			// The search starts at index 1 and indexes decompressData up to the length of
			// invCompressData, so the type's decompressData must be at least that long. When the
			// low four bits match nothing, the last step is used.
			int scaleIndex = _invCompressData[type].Count - 1;
			for (int i = 1; i < _invCompressData[type].Count; i++)
			{
				if ((byte)(data & 0x0f) == _decompressData[type][i])
				{
					scaleIndex = i;
					break;
				}
			}
			int tmpData;
			// Bit 0x10 selects the direction, as set by ScalerInfo: clear subtracts the step with
			// a floor of 0, and set adds it with a ceiling of 0xFF. Example: prev 100 and code
			// 0x13 matching index 3 with step 6 give 106, while code 0x03 gives 94.
			if ((byte)(data & 0x10) == 0)
			{
				tmpData = prevDecodedData - _invCompressData[type][scaleIndex];
				if (tmpData < 0)
				{
					tmpData = 0x00;
				}
			}
			else
			{
				tmpData = prevDecodedData + _invCompressData[type][scaleIndex];
				if (tmpData > 255)
				{
					tmpData = 0xFF;
				}
			}
			return (byte)tmpData;
		}

		/// <summary>
		/// Returns the decompressData entry at the code's first position in invCompressData, or the
		/// first decompressData entry when the code is absent.
		/// </summary>
		private byte GetInvScaleValue(byte data, T type)
		{
			if (_invCompressData[type].IndexOf(data) == -1) return _decompressData[type][0];
			return _decompressData[type][_invCompressData[type].IndexOf(data)];
		}
	}
}
