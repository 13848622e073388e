using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.Bin
{
	/// <summary>
	/// アプリケーションがbinファイルの読み取りや,その他の機能を登録し,
	/// アプリケーションはアダプターを介してbinファイルの処理を行います。
	/// </summary>
	public static class BinFileManager
	{
		#region method

		/// <summary>
		/// 指定されたパスのファイルを読み込む
		/// </summary>
		/// <param name="filePath">読み込み対象のファイルパス</param>
		/// <returns>
		/// binファイルの読み込み結果を表すオブジェクト<br />binファイルのインスタンスは<see cref="BinFileResult.Value"/>から参照して下さい
		/// </returns>
		/// <remarks>ファイルの存在を確認し，<see cref="IBinFile"/>のストリームを開きます．実際の読み込み処理を<see cref="IBinFile"/>に移譲します．</remarks>
		public static BinFileResult Read(string filePath)
		{
			// Every error is returned as a result code and never thrown: FILE_NOT_FOUND for a
			// missing path, INVALID_BIN_FILE for anything else.
			try
			{
				if (!File.Exists(filePath))
					throw new FaultException<BinFileErrorCode>(BinFileErrorCode.FILE_NOT_FOUND);

				// Ownership of this stream passes to Read(Stream) with releaseStream left at its
				// default of true.
				FileStream inStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);

				return Read(inStream);
			}
			catch (FaultException<BinFileErrorCode> e)
			{
				return new BinFileResult(e.Code);
			}
			catch
			{
				return new BinFileResult(BinFileErrorCode.INVALID_BIN_FILE);
			}
		}

		/// <summary>
		/// 指定されたストリームを読み込む
		/// </summary>
		/// <param name="stream">読み込み対象のストリーム</param>
		/// <param name="releaseStream">読み込んだ後にストリームをCloseするかどうか</param>
		/// <returns>binファイルの読み込み結果を表すオブジェクト<br />binファイルのインスタンスは<see cref="BinFileResult.Value"/>から参照して下さい</returns>
		/// <remarks>実際の読み込み処理を<see cref="IBinFile"/>に移譲します．</remarks>
		public static BinFileResult Read(Stream stream, bool releaseStream = true)
		{
			var action = new ReadBinFileAction(stream, releaseStream);
			return action.Execute();
		}

		/// <summary>
		/// 指定されたファイルにbinファイルを書き込む
		/// </summary>
		/// <param name="filePath">出力するファイルのパス</param>
		/// <param name="binFile">出力するbinファイルのインスタンス</param>
		/// <returns>Writeの成否</returns>
		public static bool Write(string filePath, IRiffBinFile binFile)
		{
			return new WriteBinFileAction(filePath, binFile).Execute();
		}

		/// <summary>
		/// 推奨されるICBodyを取得
		/// </summary>
		/// <param name="binFile">ICBodyを取得する対象のbinファイル</param>
		/// <returns>推奨されるICBody</returns>
		/// <remarks><see cref="ChunkIdentification"/>から推奨されるICBodyを返します．mask部分を返すことに特化しています．</remarks>
		public static MaskRomId RecommendedMask(IBinFile binFile)
		{
			return new RecommendedMaskAction(binFile).Execute();
		}

		/// <summary>
		/// 推奨されるMaskROMを取得
		/// </summary>
		/// <param name="chipSeries">チップシリーズ</param>
		/// <param name="IdentificationValue">拡張チャンクの<see cref="ChunkIdentification"/></param>
		/// <param name="hasUnknown">マッチしなかった場合Unkonwnを含めるかどうか</param>
		/// <remarks>IDent部分から推奨されるICBodyを返します．mask部分を返すことに特化しています．マッチしない場合Unknownを返却します．</remarks>
		internal static MaskRomId RecommendedMask(ChipSeries chipSeries, long IdentificationValue, bool hasUnknown = true)
		{
			return new InternalRecommendedMaskAction(chipSeries, IdentificationValue, hasUnknown).Execute();
		}

		/// <summary>
		/// 推奨されるOTPのICBodyを取得
		/// </summary>
		/// <param name="binFile">ICBodyを取得する対象のbinファイル</param>
		/// <returns>推奨されるICBody</returns>
		public static OtpId RecommendedOtp(IBinFile binFile)
		{
			return new RecommendedOtpAction(binFile).Execute();
		}

		/// <summary>
		/// 既存のbinファイルにLimitedWriteTime情報を付与してbinファイルを得る
		/// </summary>
		/// <param name="binFilePath">読込み対象のbinファイルパス</param>
		/// <param name="limitWriteTimeBinFilePath">限定書込みbinファイル書込み先</param>
		/// <param name="fileID">ライター製品に表示されるファイルID</param>
		/// <param name="agent">ライター製品に表示される開発担当者情報</param>
		/// <returns>処理結果</returns>
		public static bool LimitWriteTimeBinFileConvert(string binFilePath, string limitWriteTimeBinFilePath, string fileID, string agent)
		{
			return new LimitWriteTimeBinFileConvertAction(binFilePath, limitWriteTimeBinFilePath, fileID, agent).Execute();
		}

		/// <summary>
		/// NY8シリーズのコンフィギュレーション変更
		/// </summary>
		/// <param name="binFilePath">読込み対象のbinファイルパス</param>
		/// <param name="outBinFilePath">コンフィギュレーション変更ファイル書込み先</param>
		/// <param name="configurationDatas">コンフィギュレーション設定値</param>
		/// <returns>処理結果</returns>
		public static bool BinFileConfigurationChange(string binFilePath, string outBinFilePath, byte[] configurationDatas)
		{
			return new NY8BinFileConfigurationChangeAction(binFilePath, outBinFilePath, configurationDatas).Execute();
		}

		/// <summary>
		/// binファイルに指定したツールのアプリケーションが含まれているかどうかを判定する
		/// </summary>
		/// <param name="binFile">binファイルインタフェース</param>
		/// <param name="tool">ツールID</param>
		/// <returns>含まれている場合true</returns>
		public static bool IsContainApplicationChunk(this IBinFile binFile, ToolId tool)
		{
			// Any exception, including a missing option or a null option value, is reported as
			// false.
			try
			{
				Option<List<ToolId>> option;
				// False when the file has no ContainApplication option.
				return binFile.TryGetOption(OptionItem.ContainApplication, out option)
				       && option.Value.Contains(tool);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 外部チャンクを指定したファイルに出力する
		/// </summary>
		/// <param name="filePath">外部チャンク出力先</param>
		/// <param name="chunkList">出力対象の外部チャンク</param>
		/// <returns>Writeの成否</returns>
		public static bool Write(string filePath, List<IExternalRiffSerializable> chunkList)
		{
			try
			{
				// Creating the writer produces the file; Close ends it, and success means both
				// completed without throwing.
				new ExternalChunkFileWriter(filePath, chunkList).Close();
				return true;
			}
			catch
			{
				// A partly written output is deleted on failure; errors from the delete itself are
				// ignored so that false is still returned.
				try { if (File.Exists(filePath)) File.Delete(filePath); } catch { }
				return false;
			}
		}

		/// <summary>
		/// binファイルに外部チャンク情報を付与したbinファイルを得る
		/// </summary>
		/// <param name="binFilePath">読込み対象のbinファイルパス</param>
		/// <param name="outBinFilePath">外部チャンク付与済みbinファイル書込み先</param>
		/// <param name="externalChunkList">外部チャンクリスト</param>
		/// <returns>処理結果</returns>
		public static bool ExternalChunkChange(string binFilePath, string outBinFilePath, List<IExternalRiffSerializable> externalChunkList)
		{
			return new ExternalChunkChangeAction(binFilePath, outBinFilePath, externalChunkList).Execute();
		}

		/// <summary>
		/// コンフィギュレーションを変更したNY8シリーズのbinファイルを得る
		/// </summary>
		/// <param name="binFilePath">読込み対象のbinファイルパス</param>
		/// <param name="outBinFilePath">コンフィギュレーション変更済みbinファイル書込み先</param>
		/// <param name="configure">コンフィギュレーション</param>
		/// <returns>処理結果</returns>
		public static bool BinFileConfigurationChange(string binFilePath, string outBinFilePath, AbstractConfigureFile configure)
		{
			return new BinFileConfigurationChangeAction(binFilePath, outBinFilePath, configure).Execute();
		}

		/// <summary>
		/// XIP領域のデータを変更したbinファイルを得る
		/// </summary>
		/// <param name="binFilePath">読込み対象のbinファイルパス</param>
		/// <param name="outBinFilePath">XIPデータ変更済みbinファイル書込み先</param>
		/// <param name="xipData">XIP領域のデータ</param>
		/// <param name="padding">padding長</param>
		/// <param name="ignoreMaxFlashSize">MAX_FLASH_SIZE超過チェックによるエラーを無視</param>
		/// <returns>処理結果</returns>
		public static bool BinFileXIPDataChange(string binFilePath, string outBinFilePath, byte[] xipData, uint padding = 0, bool ignoreMaxFlashSize = true)
		{
			return new BinFileXIPDataChangeAction(binFilePath, outBinFilePath, xipData, padding, ignoreMaxFlashSize).Execute();
		}

		/// <summary>
		/// padding無しでXIP領域のデータを変更したbinファイルを得る
		/// </summary>
		public static bool BinFileXIPDataChange(string binFilePath, string outBinFilePath, byte[] xipData, bool ignoreMaxFlashSize)
		{
			return BinFileXIPDataChange(binFilePath, outBinFilePath, xipData, 0, ignoreMaxFlashSize);
		}

		/// <summary>
		/// ProductIDとVendorIDを変更したbinファイルを得る
		/// </summary>
		/// <param name="binFilePath">読込み対象のbinファイルパス</param>
		/// <param name="outBinFilePath">ProductID/VendorID変更済みbinファイル書込み先</param>
		/// <param name="pID">ProductID</param>
		/// <param name="vID">VendorID</param>
		/// <returns>処理結果</returns>
		public static bool BinFilePVIDChange(string binFilePath, string outBinFilePath, ushort pID, ushort vID)
		{
			return new BinFilePVIDChangeAction(binFilePath, outBinFilePath, pID, vID).Execute();
		}

		/// <summary>
		/// NY9Tシリーズのビューポートigm.binファイルを得る
		/// </summary>
		/// <param name="data">シザビットマップデータ列</param>
		/// <param name="pal">パレットデータ列</param>
		/// <param name="isCustom">カスタムパレットかどうか</param>
		/// <param name="touchPin">タッチ機能が有効なピン</param>
		/// <returns>ビューポートigm.binファイル</returns>
		public static IBinFile GeneratePalFileBinFile(byte[] data, byte[] pal, bool isCustom, int touchPin)
		{
			return new NY9TChangeViewBinFile(data, pal, isCustom, touchPin);
		}

		/// <summary>
		/// SPIデータを変更したbinファイルを得る
		/// </summary>
		/// <param name="binFilePath">読込み対象のbinファイルパス</param>
		/// <param name="spiBinFilePath">SPIデータのbinファイルパス</param>
		/// <param name="outBinFilePath">SPIデータ変更済みbinファイル書込み先</param>
		/// <returns>処理結果</returns>
		public static bool BinFileSPIDataChange(string binFilePath, string spiBinFilePath, string outBinFilePath)
		{
			return new BinFileSPIDataChangeAction(binFilePath, spiBinFilePath, outBinFilePath).Execute();
		}

		/// <summary>
		/// CyberonVRを対応するそれぞれのspiアドレスを取得
		/// </summary>
		/// <param name="binFile">binファイルインタフェース</param>
		/// <returns>ChannelIDとSPIアドレスのリスト</returns>
		public static Tuple<bool, Dictionary<int, List<uint>>> GetBinFileCyberonVoiceRecognitionAddress(this IBinFile binFile)
		{
			return new GetBinFileCyberonVoiceRecognitionAddressAction(binFile).Execute();
		}

		/// <summary>
		/// SPIのみのbinファイルを得る
		/// </summary>
		/// <param name="binFilePath">読込み対象のbinファイルパス</param>
		/// <param name="outBinFilePath">SPIのみbinファイル書込み先</param>
		/// <returns>処理結果</returns>
		public static bool ExportRawDataSPIBinFile(string binFilePath, string outBinFilePath)
		{
			return new ExportRawDataSPIBinFileAction(binFilePath, outBinFilePath).Execute();
		}

		/// <summary>
		/// ツール情報の拡張を含んだbinファイルを得る
		/// </summary>
		/// <param name="binFilePath">読込み対象のbinファイルパス</param>
		/// <param name="outBinFilePath">拡張をしたbinファイルの書込み先</param>
		/// <param name="tools">ツール情報の拡張一覧</param>
		/// <returns>処理結果</returns>
		public static bool AnnexationToolInformation(string binFilePath, string outBinFilePath, params string[] tools)
		{
			return new AnnexationToolInformationAction(binFilePath, outBinFilePath, tools).Execute();
		}

		/// <summary>
		/// リーダー制限情報の拡張を含んだbinファイルを得る
		/// </summary>
		/// <param name="binFilePath">読込み対象のbinファイルパス</param>
		/// <param name="outBinFilePath">拡張をしたbinファイルの書込み先</param>
		/// <param name="limitVersion">制限するバージョン</param>
		/// <returns>処理結果</returns>
		public static bool AppendReaderLimitInformation(string binFilePath, string outBinFilePath, ulong limitVersion)
		{
			return new AppendReaderLimitInformationAction(binFilePath, outBinFilePath, limitVersion).Execute();
		}

		/// <summary>
		/// ツール情報を取得
		/// </summary>
		/// <param name="binFilePath">読込み対象のbinファイルパス</param>
		/// <returns>ツール情報の一覧</returns>
		public static Tuple<bool, List<string>> GetBinFileToolInformation(string binFilePath)
		{
			return new GetBinFileToolInformation(binFilePath).Execute();
		}

		/// <summary>
		/// APPbinファイルを得る
		/// </summary>
		/// <param name="binFilePath">読込み対象のbinファイルパス</param>
		/// <param name="outBinFilePath">出力先のbinファイルパス</param>
		/// <param name="config">出力オプション</param>
		/// <returns>処理結果</returns>
		public static Tuple<bool, string> ExportAppBinFile(string binFilePath, string outBinFilePath, ExportAppBinFileConfig config)
		{
			// Only the modes listed here are supported; any other config.Mode gets the
			// UNKNOWN_ERROR description with false.
			var processing = new Dictionary<AppBinFileType, IBinFileAction<Tuple<bool, string>>>
			{
				{AppBinFileType.EmbeddedFlash, new ExportEmbeddedFlashAppBinFile(binFilePath, outBinFilePath, config)},
				{AppBinFileType.EmbeddedFlashUpdateableResources, new ExportEmbeddedFlashUpdateableResourcesAppBinFile(binFilePath, outBinFilePath, config)},
			};

			if (processing.ContainsKey(config.Mode))
			{
				// Each action returns its own success flag and message.
				return processing[config.Mode].Execute();
			}
			return Tuple.Create(false, new BinBufferErrorMessage(BinBufferErrorCode.UNKNOWN_ERROR).Description);
		}

		/// <summary>
		/// 台湾チップOTP出荷検査向け信号情報のバイナリを得る
		/// </summary>
		/// <param name="binFile">binファイルインタフェース</param>
		/// <param name="outFilePath">出力先のbinファイルパス</param>
		/// <param name="targetOtp">対象OTPチップ</param>
		/// <param name="targetRevision">対象修版</param>
		/// <param name="configData">コンフィグデータ</param>
		/// <returns>処理結果</returns>
		public static bool ExportTaiwanChipProbingFile(this IBinFile binFile, string outFilePath, OtpId targetOtp, ChipRevision targetRevision, IConfigData configData)
		{
			return new ExportTaiwanChipProbingFileAction(binFile, outFilePath, targetOtp, targetRevision, configData).Execute();
		}

		/// <summary>
		/// binファイルに更新可能リソース情報を付与したbinファイルを得る
		/// </summary>
		/// <param name="binFilePath">読込み対象のbinファイルパス</param>
		/// <param name="outBinFilePath">更新可能リソース情報付与済みbinファイル書込み先</param>
		/// <param name="updateableResourceData">更新可能リソースデータ</param>
		/// <param name="embeddedFlashUserDefinedDataTransferInformation">ユーザー定義データ転送情報</param>
		/// <returns>処理結果</returns>
		public static bool BinFileUpdateableResourcesChange(string binFilePath, string outBinFilePath, byte[] updateableResourceData, QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo embeddedFlashUserDefinedDataTransferInformation)
		{
			return new BinFileUpdateableResourcesChangeAction(binFilePath, outBinFilePath, updateableResourceData, embeddedFlashUserDefinedDataTransferInformation).Execute();
		}

		/// <summary>
		/// binファイルのユーザー定義データ情報を取得
		/// </summary>
		/// <param name="binFilePath">読込み対象のbinファイルパス</param>
		/// <returns>処理結果</returns>
		public static Tuple<bool, List<SpiUserDefinedInformation>> GetBinFileUserDefinedDataInformationAction(string binFilePath)
		{
			return new GetBinFileUserDefinedDataInformationAction(binFilePath).Execute();
		}

		/// <summary>
		/// OnChipDebug情報を読み込む
		/// </summary>
		/// <param name="body">検索対象のボディ</param>
		/// <returns>OnChipDebug情報のデータ列</returns>
		public static Tuple<bool, byte[]> GetOnChipDebugData(OtpId body)
		{
			return new GetOnChipDebugDataAction(body).Execute();
		}
		#endregion
	}
}
