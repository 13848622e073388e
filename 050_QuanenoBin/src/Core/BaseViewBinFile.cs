/*
 * Abstract in-memory view of a parsed bin file. A past-format reader or a BinFileReader constructs
 * it and fills its options, pins, raw data and header info. Callers then query options, pins, raw
 * buffers, checksum and limit or license data. OTP and EV buffers are built through modify objects
 * from ModifyFactory that share OtherConfigBlockData. Assigning Option or Pins after the first
 * time merges rather than replaces. Getters such as Checksum, Client and ApplicationName fall back
 * to locally stored values when the matching info object is null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
	internal abstract class BaseViewBinFile : IBinFile, IRiffBinFile
	{
		/// <summary>
		/// Option 資料
		/// </summary>
		OptionList _option = null;

		/// <summary>
		/// 腳位資料
		/// </summary>
		Dictionary<PinType, IOption> _pins = null;

		/// <summary>
		/// 檢查碼。
		/// </summary>
		string _checksum = null;
		
		/// <summary>
		/// 使用客戶。
		/// </summary>
		string _client = null;

		/// <summary>
		/// 生成Bin file的軟體名稱
		/// </summary>
		string _applicationName = null;

		/// <summary>
		/// 生成Bin file的軟體版本
		/// </summary>
		ProductVersion _applicationVersion = null;

		/// <summary>
		/// 是否支援燒錄。
		/// </summary>
		public abstract bool IsSupportOtp { get; }

		/// <summary>
		/// 是否支援 Rolling Code
		/// </summary>
		public abstract bool IsSupportRollingCode { get; }

		public abstract IEnumerable<T> GetSections<T>();

		public abstract Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>> GetSentences<T>();

		public abstract BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config);

		/// <summary>
		/// Both constructors read this before the subclass constructor body runs, so an override
		/// must not rely on state set there.
		/// </summary>
		protected abstract ToolId MainToolTool { get; }
		
		public abstract BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config);

		/// <summary>
		/// Stays null until SetEvBuffer is called; SetEvBufferFromRawData uses that null to build
		/// the buffer only once.
		/// </summary>
		public ByteBuffer EvBuffer { get; protected set; } = null;

		protected abstract void SetEvBuffer(ByteBuffer buffer);

		/// <summary>
		/// Builds EvBuffer from the Ev raw data on first use. When that data cannot be read,
		/// EvBuffer stays null, so the caller's null check reports the missing image.
		/// </summary>
		protected void SetEvBufferFromRawData()
		{
			if (EvBuffer != null)
				return;
			// GetRawData returns a failed result rather than throwing when the Ev entry is
			// missing, null or empty.
			var evResult = GetRawData(RawDataType.Ev);
			if (evResult.Ok)
				SetEvBuffer((ByteBuffer)evResult.Buffer);
		}

		/// <summary>
		/// Past-format constructor: only size and name come from the reader. BinFileInfo,
		/// QuanenoInfo and LimitInfo stay null, so IsLimitWriteTime and IsLicense report true and
		/// Checksum falls through to the stored value.
		/// </summary>
		protected BaseViewBinFile(PastBaseBinFileReader binFileReader) : this()
		{
			FileSize = binFileReader.FileSize;
			if (!string.IsNullOrEmpty(binFileReader.FilePath))
			{
				FileName = Path.GetFileName(binFileReader.FilePath);
			}

			// Marks the file as past format; the name comes from the main tool, since there is no
			// QuanenoInfo to supply it.
			Option.Add(OptionItem.IsPastBinFileFormat, new Option<bool>(true, 1));
			ApplicationIds = new List<ToolId>() { MainToolTool };
			ApplicationName = MainToolTool.GetDescription();
		}
		
		/// <summary>
		/// Current-format constructor: copies header, limit and license info from the reader, so
		/// the view's getters read those values rather than the local fallbacks.
		/// </summary>
		protected BaseViewBinFile(BinFileReader binFileReader) : this()
		{
			BinFileInfo = binFileReader.BinFileInfo;
			QuanenoInfo = binFileReader.Info;
			LimitInfo = binFileReader.LimitInfo;
			LicenseInfo = binFileReader.LicenseInfo;
			FileSize = binFileReader.Length;
			if (!string.IsNullOrEmpty(binFileReader.FilePath))
			{
				FileName = Path.GetFileName(binFileReader.FilePath);
			}

			Option.Add(OptionItem.IsPastBinFileFormat, new Option<bool>(false));
			// ApplicationName is not stored here because its getter returns QuanenoInfo.ToolName
			// whenever QuanenoInfo is non-null.
			ApplicationIds = new List<ToolId>() { MainToolTool };
		}

		/// <summary>
		/// Both helpers take a modify object from ModifyFactory for this file, load it with the
		/// target id, revision, config and the shared OtherConfigBlockData dictionary, and return
		/// it.
		/// </summary>
		protected absOtpModify GetOtpModify(OtpId id, ChipRevision revision, IConfigData config)
		{
			var otpModify = ModifyFactory.GetOtpModify(this);
			otpModify.Id = id;
			otpModify.Revision = revision;
			otpModify.Config = config;
			otpModify.OtherConfigBlockData = OtherConfigBlockData;
			return otpModify;
		}

		protected absEvModify GetEvModify(EvId id, ChipRevision revision, IConfigData config)
		{
			var evModify = ModifyFactory.GetEvModify(this);
			evModify.Id = id;
			evModify.Revision = revision;
			evModify.Config = config;
			evModify.OtherConfigBlockData = OtherConfigBlockData;
			return evModify;
		}
		
		/// <summary>
		/// Keyed by chip name and filled by Convert(QuanenoRiffOtherConfigBlockData);
		/// Dictionary.Add throws when the same chip name arrives twice.
		/// </summary>
		protected Dictionary<string, byte[]> OtherConfigBlockData { get; } = new Dictionary<string, byte[]>();

		/// <summary>
		/// initialization.
		/// </summary>
		protected BaseViewBinFile()
		{
			// The other constructors chain here first. Because _option and _pins start null, these
			// assignments store the new objects as they are instead of merging. Afterwards Option,
			// Pins and RawDatas are non-null, since the setters ignore a null value once set.
			Option = new OptionList();
			Pins = new Dictionary<PinType, IOption>();
			RawDatas = new Dictionary<RawDataType, IBuffer>();
		}

		protected Dictionary<RawDataType, IBuffer> RawDatas { get; }

		internal List<string> Tools { get; set; }

		public QuanenoRiffFileInfo QuanenoInfo { get; internal set; }

		public BinFileInfo BinFileInfo { get; internal set; }

		public BinFileLimitInfo LimitInfo { get; internal set; }

		public LicenseInformation LicenseInfo { get; internal set; }

		/// <summary>
		/// False when QuanenoInfo or its FileType is null, because the null-propagated comparison
		/// then yields false.
		/// </summary>
		public bool IsDebugFile => QuanenoInfo?.FileType?.FileType == FileType.DebugBinFile;

		internal OptionList Option
		{
			get => _option;
			// After the first assignment, a new list is merged: each entry is added, or it
			// overwrites the value under its key. Keys absent from the new list are kept. Example:
			// existing {A:1, B:2} merged with {B:3, C:4} gives {A:1, B:3, C:4}.
			set
			{
				if (_option == null)
				{
					_option = value;
				}
				else
				{
					if (value != null)
					{
						foreach (var entry in value)
						{
							if (!_option.ContainsKey(entry.Key))
							{
								_option.Add(entry.Key, entry.Value);
							}
							else
							{
								_option[entry.Key] = entry.Value;
							}
						}
					}
				}
			}
		}

		internal Dictionary<PinType, IOption> Pins
		{
			get => _pins;
			// Merge rules: a new key is added, and an existing key holding null is replaced.
			// Otherwise, if the incoming value is a Pin with options, each option is added to or
			// overwritten in the stored pin's Option. Incoming non-Pin values for an occupied key
			// are dropped.
			set
			{
				if (_pins == null)
				{
					_pins = value;
				}
				else
				{
					if (value != null)
					{
						foreach (var pinEntry in value)
						{
							if (!_pins.ContainsKey(pinEntry.Key))
							{
								_pins.Add(pinEntry.Key, pinEntry.Value);
							}
							else
							{
								if (_pins[pinEntry.Key] == null)
								{
									_pins[pinEntry.Key] = pinEntry.Value;
								}
								else
								{
									if (pinEntry.Value is Pin pin)
									{
										if (pin.Option != null)
										{
											foreach (var optionEntry in pin.Option)
											{
												if (!((Pin)_pins[pinEntry.Key]).Option.ContainsKey(optionEntry.Key))
												{
													((Pin)_pins[pinEntry.Key]).Option.Add(optionEntry.Key, optionEntry.Value);
												}
												else
												{
													((Pin)_pins[pinEntry.Key]).Option[optionEntry.Key] = optionEntry.Value;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		public string FileId
		{
			get
			{
				if (IsLimitWriteTime == false)
				{
					return string.Empty;
				}

				return LimitInfo.FileId;
			}
		}

		/// <summary>
		/// Source order: an unlimited file uses BinFileInfo.Checksum, else the stored value. A
		/// limited file uses LimitInfo.Checksum, else the stored value. A file without BinFileInfo
		/// counts as limited.
		/// </summary>
		public virtual string Checksum
		{
			get
			{
				if (IsLimitWriteTime == false)
				{
					if (BinFileInfo != null)
					{
						return BinFileInfo.Checksum;
					}

					return _checksum;
				}

				return LimitInfo != null ? LimitInfo.Checksum : _checksum;
			}
			internal set => _checksum = value;
		}

		public string Client
		{ 
			get { 
				if (BinFileInfo != null)
				{
					return BinFileInfo.Client;
				}
				else
				{
					return _client;
				}
			}
			internal set => _client = value;
		}

		/// <summary>
		/// A missing BinFileInfo, or a limit flag with no limit info, counts as limited, so FileId
		/// then reads LimitInfo, which can still be null; Checksum and LimitInformation check it.
		/// </summary>
		public bool IsLimitWriteTime
		{ 
			get
			{
				if (BinFileInfo == null)
				{
					return true;
				}

				if (BinFileInfo.Limit == true && LimitInfo == null)
				{
					return true;
				}

				return BinFileInfo.Limit;
			}
		}

		/// <summary>
		/// Mirrors IsLimitWriteTime: a missing BinFileInfo, or a license flag with no LicenseInfo,
		/// yields true, so LicenseInformation can then return null.
		/// </summary>
		public bool IsLicense
		{
			get
			{
				if (BinFileInfo == null)
				{
					return true;
				}

				if (BinFileInfo.License == true && LicenseInfo == null)
				{
					return true;
				}

				return BinFileInfo.License;
			}
		}

		/// <summary>
		/// 生成Bin file的軟體名稱
		/// </summary>
		public string ApplicationName
		{
			get
			{
				if (QuanenoInfo != null)
				{
					return QuanenoInfo.ToolName;
				}
				else
				{
					return _applicationName;
				}
			}
			internal set => _applicationName = value;
		}

		/// <summary>
		/// 生成Bin file的軟體版本
		/// </summary>
		public ProductVersion ApplicationVersion
		{
			get
			{
				if (QuanenoInfo != null)
				{
					return QuanenoInfo.Version;
				}
				else
				{
					return _applicationVersion;
				}
			}
			internal set => _applicationVersion = value;
		}

		public long FileSize { get; internal set; }

		public string FileName { get; internal set; }

		public Chip Chip { get; protected set; }

		public LimitInformation LimitInformation
		{
			get
			{
				if (IsLimitWriteTime == false)
				{
					return null;
				}

				// Builds a new object on each read and passes only the file-name part of
				// LimitInfo.FilePath.
				return LimitInfo == null ? null : new LimitInformation(LimitInfo.Agent, Path.GetFileName(LimitInfo.FilePath));
			}
		}

		public LicenseInformation LicenseInformation
		{
			get
			{
				if (IsLicense == false)
				{
					return null;
				}

				return LicenseInfo;
			}
		}

		/// <summary>
		/// Throws when the item is absent or was stored with a different value type, since
		/// TryGetOption fails in both cases.
		/// </summary>
		public Option<T> GetOption<T>(OptionItem optionItem)
		{
			if (TryGetOption(optionItem, out Option<T> result))
			{
				return result;
			}
			else
			{
				// Option Item 不存在。
				throw new Exception("Option Item 不存在。");
			}
		}

		public Option<T> GetOption<T>(OptionItem optionItem, OtpId id)
		{
			if (TryGetOption(optionItem, id, out Option<T> result))
			{
				return result;
			}
			else
			{
				// Option Item 不存在。
				throw new Exception("Option Item 不存在。");
			}
		}

		public bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
		{
			result = null;
			if (Option.ContainsKey(optionItem))
			{
				// The as-cast gives null for a stored option of another value type, so the method
				// returns false even though the key exists.
				result = Option[optionItem] as Option<T>;
				return result != null;
			}
			else
			{
				// ContainApplication is created on first request, built from ApplicationIds. The
				// request must ask for List<ToolId>; any other T does not create it.
				if (optionItem == OptionItem.ContainApplication && typeof(T) == typeof(List<ToolId>) && !Option.ContainsKey(optionItem))
				{
					Option.Add(optionItem, new Option<List<ToolId>>(ApplicationIds));
					result = Option[optionItem] as Option<T>;
					return result != null;
				}

				return false;
			}
		}

		/// <summary>
		/// The base version ignores the OTP id and reads the shared option list; overrides may
		/// resolve values per OTP.
		/// </summary>
		public virtual bool TryGetOption<T>(OptionItem optionItem, OtpId id, out Option<T> result)
		{
			return TryGetOption(optionItem, out result);
		}

		public IEnumerable<T> GetPins<T>()
		{
			// Only values of type T are kept, and nulls are skipped. ToList gives a separate list
			// that later Pins merges do not change.
			return Pins.Values.OfType<T>().ToList();
		}

		/// <summary>
		/// A missing key, a null buffer or a zero-length buffer all count as absent and map to a
		/// type-specific error code. Only a non-empty buffer gives an Ok result.
		/// </summary>
		public BinBufferResult GetRawData(RawDataType rawDataType)
		{
			if (RawDatas.ContainsKey(rawDataType) == false ||
				RawDatas[rawDataType] == null ||
				RawDatas[rawDataType].Length == 0)
			{
				switch (rawDataType)
				{
					case RawDataType.Otp:
						return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
					case RawDataType.NY3P010A:
						return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string>() { { "OTP_ID", "NY3P010A" } });
					case RawDataType.Ev:
						return new BinBufferResult(BinBufferErrorCode.NO_EV_DATA);
					default:
						return new BinBufferResult(BinBufferErrorCode.UNKNOWN_ERROR);
				}
			}
			return new BinBufferResult(RawDatas[rawDataType]);
		}

		/// <summary>
		/// 使用此一BIN檔的TOOLS。
		/// </summary>
		internal List<ToolId> ApplicationIds { get; private set; }

		public virtual BinBufferResult GetOtpBuffer(OtpId id, IConfigData config)
		{
			// Picks the revision of the latest body OtpManager reports for the id, then dispatches
			// to the abstract three-argument overload.
			return GetOtpBuffer(id, OtpManager.GetLatestBody(id).Revision, config);
		}

		public BinBufferResult GetEvBuffer(EvId id, IConfigData config)
		{
			// Same pattern as GetOtpBuffer, using EvManager's latest Ev revision for the id.
			return GetEvBuffer(id, EvManager.GetLatestEv(id).Revision, config);
		}

		internal void Convert(QuanenoRiffOtherConfigBlockData otherConfigBlockData)
		{
			OtherConfigBlockData.Add(otherConfigBlockData.ChipName, otherConfigBlockData.Data);
		}

		internal void Convert(QuanenoRiffCyberonVoiceRecognitionInfo cyberonVoiceRecognitionInfo)
		{
			Option.Add(OptionItem.CyberonVoiceRecognitionFileChecksum, new Option<string>(cyberonVoiceRecognitionInfo.CyberonVoiceRecognitionFileChecksum));
			Option.Add(OptionItem.CyberonVoiceRecognitionFileUser, new Option<string>(cyberonVoiceRecognitionInfo.CyberonVoiceRecognitionFileUser));
			Option.Add(OptionItem.CyberonVoiceRecognitionRAMSaving, new Option<SwitchType>(cyberonVoiceRecognitionInfo.CyberonVoiceRecognitionFileRAMSaving));
			Option.Add(OptionItem.CyberonVoiceRecognitionAdapt, new Option<SwitchType>(cyberonVoiceRecognitionInfo.CyberonVoiceRecognitionFileAdapt));
		}

		internal void Convert(QuanenoRiffSynthesisTestCodeInfo synthesisTestCodeInfo)
		{
			// The switch is stored inverted from the flag: FinalTestMode true stores Off with 1,
			// and false stores On with 0.
			Option.Add(OptionItem.FinalTestMode, synthesisTestCodeInfo.FinalTestMode ? SwitchType.Off : SwitchType.On, synthesisTestCodeInfo.FinalTestMode ? 1 : 0);
		}

		internal void Convert(QuanenoRiffQWriterInfo qWriterInfo)
		{
			// IntegratedConverter is added to ApplicationIds only once. The trim offset is then
			// stored with its converted long as the extra value.
			if (ApplicationIds.Contains(ToolId.IntegratedConverter) == false)
			{
				ApplicationIds.Add(ToolId.IntegratedConverter);
			}
			Option.Add<Options.TrimOffset>(OptionItem.QWriter_TrimOffset, qWriterInfo.TrimOffset, (long)QuanenoRiffQWriterInfo.TrimOffsetConverter.Convert(qWriterInfo.TrimOffset));
		}

		internal bool Convert(QuanenoRiffAbstractConfigBlockInfo configBlockInfo)
		{
			// Returns false instead of throwing when any step fails; entries added before the
			// failure stay in Option.
			try
			{
				Option.Add(OptionItem.Configuration_Version,
							new Option<int>(configBlockInfo.ConfigBlockInfoVer, // Option Value值
							configBlockInfo.ConfigBlockInfoVer));// File Version-調整用的數值
				// Option Id編號：474 
				if (configBlockInfo.GenerateConfigBlockConvertConfigure != null)
				{
					Option.Add(OptionItem.GenerateConfigBlockByChanginConfig,           // Option Id編號：474
							   new Option<IConfigData>(configBlockInfo.GenerateConfigBlockConvertConfigure,     // Option Value值：cff檔的內容
							   configBlockInfo.GenerateConfigBlockConvertConfigure == null ? 0 : 1));      // File Version-調整用的數值。若configBlockInfo.GenerateConfigBlockConvertConfigure無值則設為0，有值則設為1。
				}

				
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
