/*
 * Reads a legacy configuration file entirely in the constructor. The whole input stream is first
 * copied into memory. The first eight bytes hold a zero-terminated chip name, which is prefixed
 * with "NY" and resolved to a MaskRomId. The bytes from offset 8 onward are the configuration
 * data. For the NY8A families, that data is decoded as 16-bit words to refresh the block info's
 * version and clock, and then masked. ReaderFactory finally builds the IConfigureFile from the
 * block info and data. Any failure disposes the reader and rethrows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Configure.Factory;
using Quaneno.Core;

namespace Quaneno.Configure.Core
{
	/// <summary>
	/// 【既出】設定ファイルから,設定値やコメントを取り出したい場合,本クラスを利用する.
	/// </summary>
	/// <exception cref="System.FormatException">フォーマットが不正だった場合,例外が発生する</exception>
	internal class PastConfigureFileReader : IDisposable
	{
		#region Const

		/// <summary>
		/// Closeが呼ばれた時にStreamを開放するかどうかのフラグ
		/// </summary>
		readonly bool _releaseStream;

		/// <summary>
		/// フォーマットエラーの際にスローする汎用的な例外クラスのインスタンスを予め生成します.
		/// </summary>
		private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno past cb file format.");

		#endregion

		#region Field

		/// <summary>
		/// バイナリ読み取り用のリーダー
		/// </summary>
		protected BinaryReader BinaryReader;

		/// <summary>
		/// 読み込んだデータを保持するメモリストリーム
		/// </summary>
		private Stream stream;

		#endregion

		#region Property

		/// <summary>
		/// 読み込んだ設定ファイルのパス
		/// </summary>
		/// <remarks>設定ファイルをストリーム経由で読み込んだ場合は，パスが取得できません
		///          その場合はnullが返却されます．</remarks>
		public string FilePath { get; private set; }

		/// <summary>
		/// データ構造を見るなどで直接ストリームに触る必要がある場合のプロパティです
		/// </summary>
		protected Stream SrcStream { get; set; }

		#endregion

		#region Internal Property

		/// <summary>
		/// 読み込んだ設定ファイルのデータを格納したオブジェクト
		/// </summary>
		internal IConfigureFile ConfigureFile { get; private set; }

		#endregion

		#region Constructor

		/// <summary>
		/// 既出設定ファイルの読み込み共通処理を提供する
		/// </summary>
		/// <param name="filePath">cbファイルのパス</param>
		/// <returns>cb</returns>
		public PastConfigureFileReader(string filePath) : this(File.OpenRead(filePath)) { }

		/// <summary>
		/// 既出設定ファイルの読み込み共通処理を提供する
		/// </summary>
		/// <param name="inStream">cbのストリーム</param>
		/// <param name="releaseStream">true:Closeが呼ばれた時にStreamを開放する/false:Closeが呼ばれた時にStreamを開放しない</param>
		/// <returns>cb</returns>
		public PastConfigureFileReader(Stream inStream, bool releaseStream = true)
		{
			// Stored before the try so that the Dispose call in the catch already knows whether
			// the source stream may be closed.
			this._releaseStream = releaseStream;

			#region ファイルの読み込み

			//ファイル名を取得してフィールドに保存しておく
			if (inStream is FileStream)
				FilePath = ((FileStream)inStream).Name;

			try
			{
				#region ストリームを開く

				//ストリーム位置を初期化
				inStream.Position = 0;
				// Assigned before the copy, so a failure after this point still lets Dispose close
				// the source when releaseStream is true.
				SrcStream = inStream;

				//メモリストリーム化
				MemoryStream outStream = new MemoryStream();
				stream = outStream;
				// The whole stream goes into one buffer, so its Length must fit in an int.
				var avail = (int)inStream.Length;
				byte[] buffer = new byte[avail];

				// Copying into memory lets the header readers seek freely to offsets 0 and 8
				// without touching the caller's stream.
				inStream.Read(buffer, 0, avail);
				outStream.Write(buffer, 0, avail);
				outStream.Position = 0;

				BinaryReader = new BinaryReader(stream);

				#endregion

				Init();

			}
			catch (Exception ex)
			{
				// Callers receive a plain Exception carrying only the original message, whether it
				// came from a bad format or from I/O.
				Dispose();
				throw new Exception(ex.Message);
			}


			#endregion
		}

		/// <summary>
		/// The ICBody is read first because the chip id it yields selects the block info type, and
		/// for NY8A it also selects the series used to decode options.
		/// </summary>
		private void Init()
		{
			//ICBodyを読み込む
			MaskRomId maskRomId = ReadConfigureFileIcbody();
			//構成ファイルに格納されているバイト列
			byte[] configurationDatas = ReadConfigureFileData();

			QuanenoRiffAbstractConfigBlockInfo quanenoRiffConfigBlockInfo = ReadQuanenoRiffConfigBlockInfo(maskRomId);

			// OtpIDs は通常の設定ファイルと違い, 
			// データを取得した時点でコンバートされているので修正する
			if (new[] { ChipFamily.NY8A_OTP, ChipFamily.NY8A_MASKROM }.Any(family => family == quanenoRiffConfigBlockInfo.ChipFamily))
			{
				ushort[] configurationValues = new ushort[configurationDatas.Length / 2];
				for (int i = 0; i < configurationValues.Length; ++i)
				{
					// Little-endian pairing, because << binds tighter than |. For example, bytes
					// 0x34,0x12 give 0x1234. An odd trailing byte is left out of the word array.
					configurationValues[i] = (ushort) (configurationDatas[i * 2] | configurationDatas[i * 2 + 1] << 8);
				}

				Bin.Core.OptionList optionList =
					Bin.Factory.OptionFactory.AnalysisOption(
						MaskRomManager.GetBody(maskRomId).Series,
						configurationValues, new Bin.Map.Map_NY8A_OptionRegister());

				// Overrides the block info's version with the value decoded from the file's own
				// data.
				if (optionList.ContainsKey(Bin.Core.OptionItem.Configuration_Version))
					quanenoRiffConfigBlockInfo.ConfigBlockInfoVer = (int) optionList[Bin.Core.OptionItem.Configuration_Version].Digital;

				if (optionList.ContainsKey(Bin.Core.OptionItem.External_OscillatorClock))
				{
					// Both casts use "as", so a differently typed option or a non-NY8 block info
					// leaves the clock unchanged.
					var clockOption = optionList[Bin.Core.OptionItem.External_OscillatorClock] as Bin.Core.Option<Bin.Core.Options.OscillatorClockType>;
					var quanenoRiffNY8ConfigBlockInfo = quanenoRiffConfigBlockInfo as QuanenoRiffNY8ConfigBlockInfo;
					if (clockOption != null && quanenoRiffNY8ConfigBlockInfo != null)
						quanenoRiffNY8ConfigBlockInfo.ExternalOscillatorClock = clockOption.Value;
				}

				// This runs after option decoding, so the options above see the unmasked bytes.
				// Only the high byte of each word is cut to its low six bits; for example 0xC5
				// becomes 0x05.
				for (var index = 1; index < configurationDatas.Length; index += 2)
					configurationDatas[index] &= 0x3F;
			}

			// The length passed is the size of the whole copied file, including the 8-byte header.
			ConfigureFile = ReaderFactory.GetConfigureFile(quanenoRiffConfigBlockInfo,
				new ConfigBlockConvertResult { ConvertedData = configurationDatas },
				BinaryReader.BaseStream.Length,
				FilePath);
			if (ConfigureFile == null)
				throw ErrorMessageException;
		}

		/// <summary>
		/// 設定値部分だけ読み込む
		/// </summary>
		/// <returns>設定値</returns>
		private byte[] ReadConfigureFileData()
		{
			long pos = BinaryReader.BaseStream.Position;
			BinaryReader.BaseStream.Position = 8; //配置値の先頭までシーク
			// A file of exactly 8 bytes gives an empty array and a FormatException. A shorter file
			// makes the negative count throw, and the constructor catches that.
			byte[] bytes = BinaryReader.ReadBytes((int)BinaryReader.BaseStream.Length - 8);
			BinaryReader.BaseStream.Position = pos;
			if (bytes == null || bytes.Length == 0)
				throw ErrorMessageException;

			return bytes;
		}

		/// <summary>
		/// ICBody部分を読み込む
		/// </summary>
		/// <returns>ICBody</returns>
		private MaskRomId ReadConfigureFileIcbody()
		{
			long pos = BinaryReader.BaseStream.Position;
			BinaryReader.BaseStream.Position = 0;
			List<byte> bytes = new List<byte>();
			// Reads at most eight bytes and stops at the first zero. For example, 'X','Y',0 gives
			// the lookup name "NYXY" after Trim. A file shorter than this with no zero throws
			// EndOfStreamException.
			for (int i = 0; i < 8; i++)
			{
				byte nameByte = BinaryReader.ReadByte();
				if (nameByte == 0)
					break;
				bytes.Add(nameByte);
			}
			MaskRomId id = MaskRomManager.GetBody("NY" + System.Text.Encoding.UTF8.GetString(bytes.ToArray()).Trim()).Id;
			BinaryReader.BaseStream.Position = pos;
			// A result of -1 marks a name that matched no known body.
			if (id == (MaskRomId)(-1))
			{
				throw ErrorMessageException;
			}
			return id;
		}

		/// <summary>
		/// IDに一致するQuanenoRiffAbstractConfigBlockInfoを取得する
		/// </summary>
		/// <param name="id">MaskRomId</param>
		/// <returns>QuanenoRiffAbstractConfigBlockInfo</returns>
		private QuanenoRiffAbstractConfigBlockInfo ReadQuanenoRiffConfigBlockInfo(MaskRomId id)
		{
			QuanenoRiffAbstractConfigBlockInfo quanenoRiffAbstractConfigBlockInfo = ReaderFactory.GetQuanenoRiffConfigBlockInfo(id);
			if (quanenoRiffAbstractConfigBlockInfo == null)
				throw ErrorMessageException;
			return quanenoRiffAbstractConfigBlockInfo;
		}

		#endregion

		#region Method

		/// <summary>
		/// BinaryReaderを開放
		/// </summary>
		public void Dispose()
		{
			// Closing the BinaryReader also closes the memory copy it wraps. Setting the field to
			// null makes a second Dispose skip this step.
			if (BinaryReader != null)
			{
				this.BinaryReader.Close();
				BinaryReader = null;
			}

			// The path constructor uses the default releaseStream, so the file it opened is always
			// closed here.
			if (Equals(SrcStream, null) || !this._releaseStream)
				return;

			SrcStream.Close();
			SrcStream.Dispose();
		}

		/// <summary>
		/// Virtual so derived readers can add their own cleanup, but it currently does nothing
		/// beyond Dispose.
		/// </summary>
		public virtual void Close()
		{
			Dispose();
		}

		#endregion
	}
}
