/*
 * Turns project sections into encoded chip data. Voice audio files, MIDI files and three layouts
 * of T2X file are each checked and encoded on a background task. A continuation on that task then
 * either reports failures through the project's message event or pads the results and hands them
 * to the sender's encode rule. Each encoder first cancels the section's previous Configure, waits
 * while the section is still encoding, and returns early for virtual paths. It then stores a new
 * Configure whose token governs both the task and its continuation. Task bodies turn exceptions
 * into result data, and audio sources already parsed are kept by path in a shared static log.
 */
using Quaneno.Audio;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Bin.Core.Options;
using Quaneno.MIDIConverter.NY2;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.NY3;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Rules;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Quaneno.QTone.Core.Factory
{
	/// <summary>
	/// 音楽オブジェクトの変換クラス
	/// </summary>
	internal class EncodeFactory
	{
		#region const

		/// <summary>
		/// 読み込み済み音源の記録
		/// </summary>
		private static readonly ResourceLog<IRawAudioSource> AudioSourceRecord = new ResourceLog<IRawAudioSource>(500);

		#endregion const

		#region converter

		/// <summary>
		/// チャンネルモードとチャンネル数の変換
		/// </summary>
		private static class ChannelModeTypeConverter
		{
			/// <summary>
			/// Fallback used by both Convert overloads when the input has no entry in the table.
			/// </summary>
			private static ChannelModeType DEFAULT_VALUE
			{
				get { return ChannelModeType.MONAURAL; }
			}

			/// <summary>
			/// Maps each channel mode to its channel count; the reverse lookup scans these pairs
			/// for the first key with the requested count.
			/// </summary>
			private static readonly Dictionary<ChannelModeType, int> COLLECTION = new Dictionary<ChannelModeType, int>
			{
				{ ChannelModeType.MONAURAL, 1 },
				{ ChannelModeType.STEREO, 2 }
			};

			/// <summary>
			/// Unknown modes fall back to MONAURAL, so any mode other than STEREO yields 1.
			/// </summary>
			internal static int Convert(ChannelModeType value)
			{
				return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
			}

			/// <summary>
			/// Reverse lookup: 2 gives STEREO, 1 gives MONAURAL, and an unlisted count such as 0 or
			/// 3 also gives MONAURAL. EncodeRiffT2XFile uses it to name a file's channel mode in
			/// the E0001 message.
			/// </summary>
			internal static ChannelModeType Convert(int value)
			{
				if (COLLECTION.ContainsValue(value))
				{
					foreach (var item in COLLECTION)
					{
						if (item.Value == value)
						{
							return item.Key;
						}
					}
				}
				return DEFAULT_VALUE;
			}
		}

		/// <summary>
		/// エンコードフォーマットと表示名の変換
		/// </summary>
		private static class EncodeFormatConverter
		{
			/// <summary>
			/// Format number used when a lookup misses; it selects the NY2A/NY2B label.
			/// </summary>
			private static int DEFAULT_VALUE
			{
				get { return 0; }
			}

			/// <summary>
			/// Display names keyed by the format numbers that EncodeSeriesConverter.FormatConvert
			/// produces and that RIFF T2X files store as EncodeFormat.
			/// </summary>
			private static readonly Dictionary<int, string> COLLECTION = new Dictionary<int, string>
			{
				{ 0, "NY2A/NY2B" },
				{ 1, "NY2C" },
				{ 2, "NY2D" }
			};

			/// <summary>
			/// Returns the label for a format number: 2 gives NY2D, while an unknown number such as
			/// 7 gives the label for 0.
			/// </summary>
			internal static string Convert(int value)
			{
				return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
			}
		}

		/// <summary>
		/// チップシリーズと本体・エンコードフォーマットの変換
		/// </summary>
		private static class EncodeSeriesConverter
		{
			/// <summary>
			/// Series used when the project's chip has no entry in the table.
			/// </summary>
			private static ChipSeries DEFAULT_VALUE
			{
				get { return ChipSeries.NY2A; }
			}

			/// <summary>
			/// NY2A and NY2B share the NY2AB body and format 0; NY2C and NY2D each have their own
			/// body and formats 1 and 2.
			/// </summary>
			private static readonly Dictionary<ChipSeries, Tuple<NY2Body, int>> COLLECTION = new Dictionary<ChipSeries, Tuple<NY2Body, int>>
			{
				{ ChipSeries.NY2A, Tuple.Create(NY2Body.NY2AB, 0) },
				{ ChipSeries.NY2B, Tuple.Create(NY2Body.NY2AB, 0) },
				{ ChipSeries.NY2C, Tuple.Create(NY2Body.NY2C, 1) },
				{ ChipSeries.NY2D, Tuple.Create(NY2Body.NY2D, 2) }
			};

			/// <summary>
			/// Supplies the body passed to MelodyEncodingConfigure; unlisted series map to NY2AB.
			/// </summary>
			internal static NY2Body BodyConvert(ChipSeries value)
			{
				return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE].Item1;
			}

			/// <summary>
			/// Supplies the number compared with a RIFF T2X file's EncodeFormat; unlisted series
			/// give 0.
			/// </summary>
			internal static int FormatConvert(ChipSeries value)
			{
				return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE].Item2;
			}
		}

		#endregion converter

		#region method

		/// <summary>
		/// 音源パスからRawAudioSourceを特定する
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		private static IRawAudioSource AudioSourceSearch(string filePath)
		{
			// The record is searched first. Item1 of the search result is the key later used to
			// add a new entry, and Item2 is the stored entry when one exists.
			IRawAudioSource source;
			var read = AudioSourceRecord.Search(filePath);
			if (read.Item2 != null)
			{
				source = read.Item2.Source;
			}
			else
			{
				// On a miss the file is read. If the result is not an IRawAudioSource, the cast
				// yields null, nothing is recorded, and callers fall back to a path-based config.
				source = AudioManager.Read(filePath, new AudioReadConfigure()).AudioSource as IRawAudioSource;
				if (source != null)
				{
					AudioSourceRecord.Add(read.Item1, source);
				}
			}
			return source;
		}

		/// <summary>
		/// 当該拡張子のファイルが変換可能か判断
		/// </summary>
		/// <param name="filePath">ファイルパス</param>
		/// <returns>可能ならtrue</returns>
		public static bool IsSupportMidiFile(string filePath)
		{
			// The comparison uses the lower-cased path, so .MID and .mid both pass. The method
			// never returns false: an unsupported extension throws with E0101 instead.
			if (!filePath.ToLower().EndsWith("." + FileType.MIDI.GetFileTypeExtension())
				&& !filePath.ToLower().EndsWith("." + FileType.TONE2x.GetFileTypeExtension()))
			{
				throw new Exception(MessageFactory.GetMessage(ErrorCode.E0101, filePath));
			}
			return true;
		}

		/// <summary>
		/// 楽音ファイル判断
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public static bool IsSupportVoiceFile(string filePath)
		{
			// Prefers the cached or freshly read audio source; when none is available, the support
			// check is built from the path alone.
			var source = AudioSourceSearch(filePath);
			return VoiceEncodeManager.IsFileSupport(source != null
				  ? new NY2FileConfig(source)
				  : new NY2FileConfig(filePath)
			);
		}

		/// <summary>
		/// 楽音ファイルをエンコードする
		/// </summary>
		/// <param name="config">ファイルパス</param>
		/// <param name="sender">呼び元のオーナー</param>
		/// <param name="isChangePlaySpeed">曲再生速度を変更して大丈夫かどうか</param>
		public static void EncodeVoiceFile(EncodeVoiceSectionConfig config, object sender, bool isChangePlaySpeed = true)
		{
			//今動いているのはキャンセル
			config.VoiceSection.Configure?.Cancel();

			//今動いているのを待つ(古いエンコードと新規エンコードが干渉する可能性がある)
			if (!string.IsNullOrEmpty(config.VoiceSection.Path.Value))
			{
				// Only waits when a path is set, so a section whose path was cleared by an earlier
				// failure is not waited on. SpinUntil without a timeout blocks the caller for as
				// long as IsEncodeing stays true.
				SpinWait.SpinUntil(() => !config.VoiceSection.IsEncodeing);
			}


			//ユーザーが何か触っても変化する必要ない場合抜ける
			if (config.VoiceSection.IsVirtualPath)
			{
				// Returning after the cancel means a virtual path stops any running encode but
				// starts none.
				return;
			}

			// The new Configure is stored on the section before the task is built, because the
			// task body, the continuation and the token arguments all read it from there.
			var source = AudioSourceSearch(config.VoiceSection.Path.Value);
			config.VoiceSection.Configure = source != null
			? new NY2EncodingConfigure(source, config.VoiceSection.Factor.Value, true)
			: new NY2EncodingConfigure(config.VoiceSection.Path.Value, config.VoiceSection.Factor.Value, true);

			// Captured on the calling thread and reapplied inside the task and the continuation,
			// which run on pool threads, so culture-dependent work such as message lookup matches
			// the caller.
			var culture = Thread.CurrentThread.CurrentCulture;
			// The task result pairs the encoding result with any exception thrown, so exactly one
			// of the two items is meant to be set.
			var originTask = new Task<Tuple<IEncodingResult, Exception>>(() =>
			{
				Thread.CurrentThread.CurrentCulture = culture;
				Thread.CurrentThread.CurrentUICulture = culture;
				try
				{
					// Any exception is returned as Item2 instead of faulting the task. A faulted
					// task would skip the OnlyOnRanToCompletion continuation, and nothing would be
					// reported.
					return Tuple.Create<IEncodingResult, Exception>(VoiceEncodeManager.Encode(config.VoiceSection.Configure), default(Exception));
				}
				catch (Exception ex)
				{
					return Tuple.Create<IEncodingResult, Exception>(null, ex);
				}
			}
			, config.VoiceSection.Configure.Token);
			// エンコード小分類
			config.Section.EncodeTask = originTask.ContinueWith(task =>
			{
				Thread.CurrentThread.CurrentCulture = culture;
				Thread.CurrentThread.CurrentUICulture = culture;
				// Checks run in order: a thrown exception, then VirtualComposition, which ends
				// silently, then any other non-OK code, which is shown as an error and clears the
				// path.
				if (task.Result.Item2 != null)
				{
					config.Project.RunMessageChanged(sender,
						new MessageEventArgs<string>(
							MessageFactory.GetMessage(ErrorCode.E0102, config.VoiceSection.FileName, task.Result.Item2.Message),
							true));
					// Clearing the path leaves the section without a file, so later calls skip the
					// wait on it.
					config.VoiceSection.Path.Value = string.Empty;
					return;
				}
				if (task.Result.Item1.Code == EncodingResultCode.VirtualComposition)
				{
					return;
				}
				if (task.Result.Item1.Code != EncodingResultCode.OK)
				{
					config.Project.RunMessageChanged(sender,
						new MessageEventArgs<string>(task.Result.Item1.Message, true));
					config.VoiceSection.Path.Value = string.Empty;
					return;
				}

				// A result that is not an NY3EncodingResult reaches EncodeFinally as null; a
				// sender that does not implement IVoiceEncodeRule receives nothing.
				var result = task.Result.Item1 as NY3EncodingResult;
				(sender as IVoiceEncodeRule)?.EncodeFinally(config.VoiceSection, result, isChangePlaySpeed);

			}, config.VoiceSection.Configure.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
			// The task starts only after the continuation is attached. The section's EncodeTask is
			// that continuation, tied to the same token, so a Cancel from a later call suppresses
			// its reporting if it has not started yet.
			originTask.Start();
		}

		/// <summary>
		/// MIDI/T2Xファイルをエンコードする
		/// </summary>
		/// <param name="config">エンコードに必要なビルド情報</param>
		/// <param name="sender">呼び元のオーナー</param>
		internal static void EncodeMidFile(EncodeMidiSectionConfig config, object sender, bool isChangePlayTempo = true)
		{
			// T2Xファイルの場合
			if (config.MidiSection.Path.Value.ToLower().EndsWith("." + FileType.TONE2x.GetFileTypeExtension()))
			{
				// Routing uses the lower-cased extension: the T2X extension goes to the T2X
				// dispatcher and everything else to the MIDI encoder. Only STEREO selects two
				// channels.
				EncodeT2XFile(config, isChangePlayTempo, config.Channel == ChannelModeType.STEREO, sender);
			}
			else
			{
				// Resolves to the private four-argument overload below.
				EncodeMidFile(config, isChangePlayTempo, config.Channel == ChannelModeType.STEREO, sender);
			}
		}

		/// <summary>
		/// MIDIファイルをエンコードする
		/// </summary>
		/// <param name="config"></param>
		/// <param name="isChangePlayTempo"></param>
		private static void EncodeMidFile(EncodeMidiSectionConfig config, bool isChangePlayTempo, bool isTowChannel, object sender)
		{
			//今動いているのはキャンセル
			config.MidiSection.Configure?.Cancel();

			//対象アイテムは動いている場合待つ(新規エンコードと前回エンコードが干渉して、たまにうまく行かない可能性がある)
			if (!string.IsNullOrEmpty(config.MidiSection.Path.Value))
			{
				SpinWait.SpinUntil(() => !config.MidiSection.IsEncodeing);
			}

			//ユーザーが何か触っても変化する必要ない場合抜ける
			if (config.MidiSection.IsVirtualPath)
			{
				return;
			}

			// Without NY2 options the method returns after cancelling the old encode and builds no
			// new Configure, so no task starts.
			var option = config.Project.Option as NY2Option;
			if (option == null)
			{
				return;
			}

			//変換ファイル
			config.MidiSection.Configure = new MelodyEncodingConfigure(
				config.MidiSection.Path.Value,                                                              //パス
				EncodeSeriesConverter.BodyConvert(config.Project.Chip.ICSeries),                            //本体
				config.Project.Tone1Patch.PatchSetting.Value,                                               //トーン1
				option.Tone2PatchAsTone1.Value == SwitchType.OFF ? config.Project.Tone1Patch.PatchSetting.Value : config.Project.Tone2Patch.PatchSetting.Value,    //トーン2
				false,  //アーカイブモード(切り詰め)
				false,  //モノラルトラック指定
				isTowChannel ? 2 : 1); //チャンネル数
			// A separate file config with the same path, body and tones feeds the support check
			// made before encoding. Tone 2 takes the Tone 1 patch when Tone2PatchAsTone1 is OFF,
			// and the Tone 2 patch otherwise.
			var fileConfigure = new ToneMelodyFileConfig(
				config.MidiSection.Path.Value, //パス
				EncodeSeriesConverter.BodyConvert(config.Project.Chip.ICSeries), //本体
				config.Project.Tone1Patch.PatchSetting.Value, //トーン1
				option.Tone2PatchAsTone1.Value == SwitchType.OFF ? config.Project.Tone1Patch.PatchSetting.Value : config.Project.Tone2Patch.PatchSetting.Value //トーン2
				);
			var culture = Thread.CurrentThread.CurrentCulture;
			var originTask = new Task<MIDIEncodeResult>(() =>
			{
				Thread.CurrentThread.CurrentCulture = culture;
				Thread.CurrentThread.CurrentUICulture = culture;
				try
				{
					var result = new MIDIEncodeResult();
					//サポート判断
					result.SupportResult = ToneMelodyEncodeManager.IsFileSupportResult(fileConfigure);
					if (result.SupportResult.Code != MessageCode.OK)
					{
						// NOTQUANTIZE and WarningMsgs only record a warning and let encoding
						// continue. Any other non-OK code stops here with ErrorMessage set, before
						// the encoder runs.
						switch (result.SupportResult.Code)
						{
							case MessageCode.NOTQUANTIZE:
							{
								result.WarningMessage = result.SupportResult.Message;
								break;
							}
							case MessageCode.WarningMsgs:
							{
								// Builds a header line from W0100 and the file name, then adds
								// each warning-type entry indented by two spaces. A newline
								// follows every entry but the last, whether or not that entry was
								// a warning.
								var mesBuilder = new StringBuilder();
								mesBuilder.Append(MessageFactory.GetMessage(ErrorCode.W0100, config.MidiSection.FileName) + Environment.NewLine);
								for (var i = 0; i < result.SupportResult.Messages.Count; i++)
								{
									if (result.SupportResult.Messages[i].MessageType == NY2MessageTypes.Warning)
									{
										mesBuilder.Append("  " + result.SupportResult.Messages[i].Message);
									}
									if (i != result.SupportResult.Messages.Count - 1)
									{
										mesBuilder.Append(Environment.NewLine);
									}
								}
								result.WarningMessage = mesBuilder.ToString();
								break;
							}
							default:
							{
								result.ErrorMessage = result.SupportResult.Message;
								return result;
							}
						}
					}
					//エンコード処理実行
					var source = ToneMelodyEncodeManager.Encode(config.MidiSection.Configure);
					result.Result = source;

					return result;
				}
				catch (Exception ex)
				{
					// Exceptions become an ErrorMessage, so the task still completes and the
					// continuation can report them.
					return new MIDIEncodeResult { ErrorMessage = ex.Message };
				}
			}
			, config.MidiSection.Configure.Token);
			// エンコード小分類
			config.Section.EncodeTask = originTask.ContinueWith(task =>
			{
				Thread.CurrentThread.CurrentCulture = culture;
				Thread.CurrentThread.CurrentUICulture = culture;
				//エラー表示処理
				if (!string.IsNullOrEmpty(task.Result.ErrorMessage))
				{
					// The task has already placed the raw exception text or support message in
					// ErrorMessage; here it is wrapped in E0102 with the file name.
					config.Project.RunMessageChanged(sender, new MessageEventArgs<string>(MessageFactory.GetMessage(ErrorCode.E0102, config.MidiSection.FileName, task.Result.ErrorMessage), true));
					config.MidiSection.Path.Value = string.Empty;
					return;
				}
				//エンコード戻り値判断
				if (task.Result.Result.Code == MessageCode.CANCEL_ENCODING)
				{
					// A cancelled encode returns without a message and leaves the path as it is.
					return;
				}
				if (task.Result.Result.Code != MessageCode.OK)
				{
					// A warning from the encode result replaces any warning the support check set
					// earlier, and uses the W0101 header instead of W0100.
					switch (task.Result.Result.Code)
					{
						case MessageCode.NOTQUANTIZE:
						{
							task.Result.WarningMessage = task.Result.Result.Message;
							break;
						}
						case MessageCode.WarningMsgs:
						{
							var mesBuilder = new StringBuilder();
							mesBuilder.Append(MessageFactory.GetMessage(ErrorCode.W0101, config.MidiSection.FileName) + Environment.NewLine);
							for (var i = 0; i < task.Result.Result.Messages.Count; i++)
							{
								if (task.Result.Result.Messages[i].MessageType == NY2MessageTypes.Warning)
								{
									mesBuilder.Append("  " + task.Result.Result.Messages[i].Message);
								}
								if (i != task.Result.Result.Messages.Count - 1)
								{
									mesBuilder.Append(Environment.NewLine);
								}
							}
							task.Result.WarningMessage = mesBuilder.ToString();
							break;
						}
						default:
						{
							config.Project.RunMessageChanged(sender,new MessageEventArgs<string>(task.Result.Result.Message, true));
							config.MidiSection.Path.Value = string.Empty;
							return;
						}
					}
				}
				//データが正しく取れてるか
				if (task.Result.Result.EvData == null || task.Result.Result.EvData.Count == 0)
				{
					// A result without event data counts as a failure even after the code checks
					// above: E0103 is shown and the path is cleared.
					config.Project.RunMessageChanged(sender,new MessageEventArgs<string>(MessageFactory.GetMessage(ErrorCode.E0103, config.MidiSection.FileName),true));
					config.MidiSection.Path.Value = string.Empty;
					return;
				}
				//データ取得処理
				var smfSource = File.ReadAllBytes(config.MidiSection.Configure.FilePath).Select(data => (short)data).ToArray();
				// The copies keep the padding below from touching the encode result's own
				// collections. smfSource above is the raw file bytes widened to short, passed on
				// as the source data.
				var evDataList = task.Result.Result.EvData.ToList();
				var OTPDataList = task.Result.Result.OtpData.ToList();
				//イベントデータ用の配置情報
				var divCount = config.Project.Chip.ICSeries != ChipSeries.NY2D ? 16 : 8;
				// paddingSize is twice the number of filler bytes, computed from the unpadded
				// length with the same divCount. For example, 21 events on NY2C give divCount 16,
				// paddingSize (16-5)*2 = 22 and 11 bytes of 255 added; on NY2D, divCount 8 gives 6
				// and 3 bytes.
				var paddingSize = evDataList.Count % divCount == 0 ? 0 : (divCount - evDataList.Count % divCount) * 2;
				//イベントデータの補填
				while (evDataList.Count % divCount != 0)
				{
					evDataList.Add(255);
				}
				//OTPデータ用の配置情報
				while (OTPDataList.Count % 16 != 0)
				{
					OTPDataList.Add(255);
				}

				// Only a sender implementing IMidiEncodeRule receives the data. Tempo and play
				// time come from the support check's FileInfo, and a missing OutputSignalMessage
				// is replaced by an empty dictionary.
				var encodeRule = sender as IMidiEncodeRule;
				if (encodeRule != null)
				{
					//最終解析処理を実行
					encodeRule.EncodeFinally(
						config.MidiSection,
						evDataList,
						OTPDataList,
						smfSource,
						task.Result.SupportResult.FileInfo.Tempo,
						(long)task.Result.SupportResult.FileInfo.PlayTime,
						paddingSize,
						task.Result.Result?.OutputSignalMessage ?? new Dictionary<byte, List<NY2ConverterMessage>>(),
						isChangePlayTempo
						);
				}

				//警告がある場合表示
				if (!string.IsNullOrEmpty(task.Result.WarningMessage))
				{
					// Warnings are shown only after EncodeFinally has run, flagged as non-errors
					// with false.
					config.Project.RunMessageChanged(sender,
						new MessageEventArgs<string>(
							task.Result.WarningMessage, false));
				}
			}
			, config.MidiSection.Configure.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
			originTask.Start();
		}


		#region T2X Encode

		/// <summary>
		/// Sorts T2X files into three layouts. A file that AudioManager reads as TONE2x goes to
		/// EncodeRiffT2XFile. A file longer than 16 bytes whose last four bytes, read as a
		/// little-endian UInt32, equal the marker goes to EncodeNewT2XFile, and anything else to
		/// EncodeOldT2XFile; each of those repeats the cancel-and-wait steps done here.
		/// </summary>
		internal static void EncodeT2XFile(EncodeMidiSectionConfig config, bool isChangePlayTempo, bool isTowChannel, object sender)
		{
			//今動いているのはキャンセル
			config.MidiSection.Configure?.Cancel();

			//今動いているのを待つ(古いエンコードと新規エンコードが干渉する可能性がある)
			if (!string.IsNullOrEmpty(config.MidiSection.Path.Value))
			{
				SpinWait.SpinUntil(() => !config.MidiSection.IsEncodeing);
			}

			//ユーザーが何か触っても変化する必要ない場合抜ける
			if (config.MidiSection.IsVirtualPath)
			{
				return;
			}

			try
			{
				// The read and the marker check run on the calling thread, so failures here are
				// caught below rather than inside a task.
				var source = AudioManager.Read(config.MidiSection.Path.Value, new AudioReadConfigure());
				if (source.IsReadOk == false ||
					source.Code != EncodingResultCode.OK ||
					source.AudioSource == null ||
					source.AudioSource.FileType != FileType.TONE2x)
				{
					var isNewFile = false;
					var bytes = File.ReadAllBytes(config.MidiSection.Path.Value);
					// Files of 16 bytes or fewer are never treated as the new layout and go to the
					// old-layout path.
					if (bytes.Length > 16)
					{
						var reader = new BinaryReader(new MemoryStream(bytes));
						reader.BaseStream.Position = reader.BaseStream.Length - 4;
						if (reader.ReadUInt32() == 0x3F1D4C2AU)
						{
							isNewFile = true;
							EncodeNewT2XFile(config, sender, isChangePlayTempo, isTowChannel);
						}
					}
					if (!isNewFile)
					{
						EncodeOldT2XFile(config, sender, isChangePlayTempo, isTowChannel);
					}
				}
				else
				{
					EncodeRiffT2XFile(config, sender, isChangePlayTempo, isTowChannel);
				}
			}
			catch (Exception ex)
			{
				// The message names the file with its extension changed to the T2X one, and the
				// path is cleared as in the task-level failures.
				config.Project.RunMessageChanged(sender,
					new MessageEventArgs<string>(
						MessageFactory.GetMessage(ErrorCode.E0102, Path.ChangeExtension(config.MidiSection.FileName, FileType.TONE2x.GetFileTypeExtension()), ex.Message),
						true));
				config.MidiSection.Path.Value = string.Empty;
			}
		}

		/// <summary>
		/// T2Xファイルをエンコードする
		/// </summary>
		/// <param name="config"></param>
		/// <param name="isChangePlayTempo"></param>
		/// <param name="isTowChannel"></param>
		private static void EncodeNewT2XFile(EncodeMidiSectionConfig config, object sender, bool isChangePlayTempo = true, bool isTowChannel = true)
		{
			//今動いているのはキャンセル
			config.MidiSection.Configure?.Cancel();

			//今動いているのを待つ(古いエンコードと新規エンコードが干渉する可能性がある)
			if (!string.IsNullOrEmpty(config.MidiSection.Path.Value))
			{
				SpinWait.SpinUntil(() => !config.MidiSection.IsEncodeing);
			}

			//ユーザーが何か触っても変化する必要ない場合抜ける
			if (config.MidiSection.IsVirtualPath)
			{
				return;
			}

			// As in the MIDI path, NY2 options are required and the tone patches and channel count
			// come from the project, but no separate support check is made.
			var option = config.Project.Option as NY2Option;
			if (option == null)
			{
				return;
			}

			//変換ファイル
			config.MidiSection.Configure = new MelodyEncodingConfigure(
				config.MidiSection.Path.Value,                                                              //パス
				EncodeSeriesConverter.BodyConvert(config.Project.Chip.ICSeries),                            //本体
				config.Project.Tone1Patch.PatchSetting.Value,                                               //トーン1
				option.Tone2PatchAsTone1.Value == SwitchType.OFF ? config.Project.Tone1Patch.PatchSetting.Value : config.Project.Tone2Patch.PatchSetting.Value,    //トーン2
				false,  //アーカイブモード(切り詰め)
				false,  //モノラルトラック指定
				isTowChannel ? 2 : 1); //チャンネル数
			var culture = Thread.CurrentThread.CurrentCulture;
			var originTask = new Task<MIDIEncodeResult>(() =>
			{
				Thread.CurrentThread.CurrentCulture = culture;
				Thread.CurrentThread.CurrentUICulture = culture;
				try
				{
					var result = new MIDIEncodeResult();
					// Cancellation is checked between each slow step (read, copy, decrypt,
					// hand-off) and reported through IsCancel, which the continuation treats as a
					// silent exit.
					if (config.MidiSection.Configure.Token.IsCancellationRequested)
					{
						return new MIDIEncodeResult {IsCancel = true};
					}
					//サポート判断
					var bytes = File.ReadAllBytes(config.MidiSection.Path.Value);

					if (config.MidiSection.Configure.Token.IsCancellationRequested)
					{
						return new MIDIEncodeResult { IsCancel = true };
					}

					var ms = new BinaryReader(new MemoryStream(bytes));
					// buf receives every byte except the 16-byte trailer. It is a separate array
					// from the one the stream wraps, so decryption touches only the body and the
					// trailer is read from the file's original bytes.
					var buf = new byte[ms.BaseStream.Length - 16];
					ms.Read(buf, 0, buf.Length);

					if (config.MidiSection.Configure.Token.IsCancellationRequested)
					{
						return new MIDIEncodeResult { IsCancel = true };
					}

					Cryptor.Decrypt(buf);
					if (config.MidiSection.Configure.Token.IsCancellationRequested)
					{
						return new MIDIEncodeResult { IsCancel = true };
					}

					// After the copy the stream sits at Length-16. Skipping 4 bytes puts play time
					// at Length-12 (4 bytes), tempo at Length-8 (2 bytes) and format at Length-6
					// (1 byte), then one skipped byte and the marker in the last 4 bytes.
					ms.BaseStream.Position += 4;
					result.FileInfo = new T2xFileInfo
					{
						PlayTime = (uint)ms.ReadInt32(),
						Tempo = (ushort)ms.ReadInt16(),
						EncodeFormat = ms.ReadByte()
					};
					ms.BaseStream.Position += 1;
					// Repeats the dispatcher's marker check on the bytes just parsed; a mismatch
					// reports E0106.
					if (ms.ReadUInt32() != 0x3F1D4C2AU)
					{
						//フォーマットが合わない
						var error = new MIDIEncodeResult();
						error.ErrorMessage = MessageFactory.GetMessage(ErrorCode.E0106, config.MidiSection.FileName);
						return error;
					}

					// SourceData keeps the decrypted body widened to short. The encoder reads
					// those same bytes from memory through the Stream set on the Configure, not
					// from the file path.
					result.SourceData = buf.Select(data => (short)data).ToArray();
					var fileSource = new EncodeFileMemoryStream(buf, config.MidiSection.Path.Value);
					if (config.MidiSection.Configure.Token.IsCancellationRequested)
					{
						return new MIDIEncodeResult { IsCancel = true };
					}
					config.MidiSection.Configure.Stream = fileSource;
					var source = ToneMelodyEncodeManager.Encode(config.MidiSection.Configure);
					result.Result = source;

					return result;
				}
				catch (Exception ex)
				{
					return new MIDIEncodeResult { ErrorMessage = ex.Message };
				}

			}
			, config.MidiSection.Configure.Token);
			//エンコード小分類
			config.Section.EncodeTask = originTask.ContinueWith(task =>
			{
				Thread.CurrentThread.CurrentCulture = culture;
				Thread.CurrentThread.CurrentUICulture = culture;
				//エラー表示処理
				if (!string.IsNullOrEmpty(task.Result.ErrorMessage))
				{
					config.Project.RunMessageChanged(sender, new MessageEventArgs<string>(MessageFactory.GetMessage(ErrorCode.E0102, config.MidiSection.FileName, task.Result.ErrorMessage), true));
					config.MidiSection.Path.Value = string.Empty;
					return;
				}
				//エンコード戻り値判断
				if (task.Result.IsCancel)
				{
					return;
				}
				if (task.Result.Result.Code == MessageCode.CANCEL_ENCODING)
				{
					return;
				}
				if (task.Result.Result.Code != MessageCode.OK)
				{
					switch (task.Result.Result.Code)
					{
						case MessageCode.NOTQUANTIZE:
							{
								task.Result.WarningMessage = task.Result.Result.Message;
								break;
							}
						case MessageCode.WarningMsgs:
							{
								var mesBuilder = new StringBuilder();
								mesBuilder.Append(MessageFactory.GetMessage(ErrorCode.W0101, config.MidiSection.FileName) + Environment.NewLine);
								for (var i = 0; i < task.Result.Result.Messages.Count; i++)
								{
									if (task.Result.Result.Messages[i].MessageType == NY2MessageTypes.Warning)
									{
										mesBuilder.Append("  " + task.Result.Result.Messages[i].Message);
									}
									if (i != task.Result.Result.Messages.Count - 1)
									{
										mesBuilder.Append(Environment.NewLine);
									}
								}
								task.Result.WarningMessage = mesBuilder.ToString();
								break;
							}
						default:
							{
								config.Project.RunMessageChanged(sender,new MessageEventArgs<string>(task.Result.Result.Message, true));
								config.MidiSection.Path.Value = string.Empty;
								return;
							}
					}
				}
				//データが正しく取れてるか
				if (task.Result.Result.EvData == null || task.Result.Result.EvData.Count == 0)
				{
					config.Project.RunMessageChanged(sender,new MessageEventArgs<string>(MessageFactory.GetMessage(ErrorCode.E0103, config.MidiSection.FileName),true));
					config.MidiSection.Path.Value = string.Empty;
					return;
				}
				//データ取得処理
				var evDataList = task.Result.Result.EvData.ToList();
				var OTPDataList = task.Result.Result.OtpData.ToList();
				// paddingSize is derived with 16 for every chip, while the padding below uses
				// divCount. For example, 21 events give 22 here, and padding adds 11 bytes on NY2C
				// or 3 on NY2D.
				var paddingSize = evDataList.Count % 16 == 0 ? 0 : (16 - evDataList.Count % 16) * 2;
				//イベントデータ用の配置情報
				var divCount = config.Project.Chip.ICSeries != ChipSeries.NY2D ? 16 : 8;
				while (evDataList.Count % divCount != 0)
				{
					evDataList.Add(255);
				}

				while (OTPDataList.Count % 16 != 0)
				{
					OTPDataList.Add(255);
				}

				// Tempo and play time passed on here come from the file's own trailer rather than
				// from a support check.
				var encodeRule = sender as IMidiEncodeRule;
				if (encodeRule != null)
				{
					//最終解析処理を実行
					encodeRule.EncodeFinally(
						config.MidiSection,
						evDataList,
						OTPDataList,
						task.Result.SourceData,
						task.Result.FileInfo.Tempo,
						(long)task.Result.FileInfo.PlayTime,
						paddingSize,
						task.Result.Result?.OutputSignalMessage ?? new Dictionary<byte, List<NY2ConverterMessage>>(),
						isChangePlayTempo
						);
				}

				//警告がある場合表示
				if (!string.IsNullOrEmpty(task.Result.WarningMessage))
				{
					config.Project.RunMessageChanged(sender,
						new MessageEventArgs<string>(
							task.Result.WarningMessage, false));
				}
			}
			, config.MidiSection.Configure.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
			originTask.Start();
		}

		/// <summary>
		/// Handles the old T2X layout. The whole file is decrypted to a temporary file, a tempo and
		/// optional play-time trailer are stripped into a second temporary file, and the remaining
		/// bytes go to EncodeFinally without the melody encoder. Tone patches are NoneSetting and
		/// two channels are always set, so isTowChannel has no effect here.
		/// </summary>
		internal static void EncodeOldT2XFile(EncodeMidiSectionConfig config, object sender, bool isChangePlayTempo = true, bool isTowChannel = true)
		{
			//今動いているのはキャンセル
			config.MidiSection.Configure?.Cancel();

			//今動いているのを待つ(古いエンコードと新規エンコードが干渉する可能性がある)
			if (!string.IsNullOrEmpty(config.MidiSection.Path.Value))
			{
				SpinWait.SpinUntil(() => !config.MidiSection.IsEncodeing);
			}

			//ユーザーが何か触っても変化する必要ない場合抜ける
			if (config.MidiSection.IsVirtualPath)
			{
				return;
			}
			//変換ファイル
			config.MidiSection.Configure = new MelodyEncodingConfigure(
				config.MidiSection.Path.Value,                                                              //パス
				EncodeSeriesConverter.BodyConvert(config.Project.Chip.ICSeries),                            //本体
				PatchSettingType.NoneSetting,                                               //トーン1
				PatchSettingType.NoneSetting,    //トーン2
				false,  //アーカイブモード(切り詰め)
				false,  //モノラルトラック指定
				2); //チャンネル数
			var culture = Thread.CurrentThread.CurrentCulture;
			var originTask = new Task<MIDIEncodeResult>(() =>
			{
				Thread.CurrentThread.CurrentCulture = culture;
				Thread.CurrentThread.CurrentUICulture = culture;
				// Both temporary paths are requested before the try, so the finally block deletes
				// them on success, error or cancellation.
				var decryptPath = TempFileManager.RequestTempFilePath("tmp");
				var dataPath = TempFileManager.RequestTempFilePath("tmp");
				try
				{
					var result = new MIDIEncodeResult();
					if (config.MidiSection.Configure.Token.IsCancellationRequested)
					{
						return new MIDIEncodeResult { IsCancel = true };
					}
					//旧形式はNY2A/NY2B/NY2Cのみ対応
					if (new[] { ChipSeries.NY2A, ChipSeries.NY2B, ChipSeries.NY2C }.All(item => item != config.Project.Chip.ICSeries))
					{
						// Old files are accepted only for NY2A, NY2B and NY2C; an NY2D project
						// gets E0000 naming those three.
						result.ErrorMessage = MessageFactory.GetMessage(ErrorCode.E0000, config.MidiSection.FileName, "NY2A/NY2B/NY2C");
						return result;
					}
					if (config.MidiSection.Configure.Token.IsCancellationRequested)
					{
						return new MIDIEncodeResult { IsCancel = true };
					}
					Cryptor.DecryptFile(config.MidiSection.Path.Value, decryptPath);
					if (config.MidiSection.Configure.Token.IsCancellationRequested)
					{
						return new MIDIEncodeResult { IsCancel = true };
					}

					// These defaults stay in place when the trailer carries no play time.
					result.FileInfo = new T2xFileInfo { Tempo = 0, PlayTime = 0 };
					using (var reader = new BinaryReader(new FileStream(decryptPath, FileMode.Open, FileAccess.Read)))
					{
						using (var writer = new BinaryWriter(new FileStream(dataPath, FileMode.Create, FileAccess.Write)))
						{
							var buffer = new byte[reader.BaseStream.Length];
							reader.Read(buffer, 0, buffer.Length);
							//末尾2バイトはテンポ
							var tempo = BitConverter.ToUInt16(buffer, buffer.Length - 2);
							// A tempo above 234 is replaced by 117, and the last two bytes are
							// then kept as data; otherwise the tempo is used and those two bytes
							// are dropped. For example, a 100-byte file ending in tempo 120 keeps
							// 98 bytes.
							result.FileInfo.Tempo = (ushort)(tempo <= 234 ? tempo : 117);
							var dataLength = tempo > 234 ? buffer.Length : buffer.Length - 2;
							//再生時間情報がある場合
							if (BitConverter.ToUInt16(buffer, buffer.Length - 9) == 0xFFFF)
							{
								// When the two bytes at Length-9 are 0xFFFF, the UInt32 at
								// Length-6 divided by 1000 becomes the play time. The byte at
								// Length-7 picks the cut: type 0 keeps Length-7 bytes (93 of 100)
								// and type 1 keeps Length-9 (91); any other type keeps the
								// tempo-based length.
								result.FileInfo.PlayTime = BitConverter.ToUInt32(buffer, buffer.Length - 6) / 1000;
								var infoType = buffer[buffer.Length - 7];
								if (infoType == 0)
								{
									dataLength = buffer.Length - 7;
								}
								else if (infoType == 1)
								{
									dataLength = buffer.Length - 9;
								}
							}
							for (var i = 0; i < dataLength; i++)
							{
								writer.Write(buffer[i]);
							}
						}
					}

					// SourceData is the whole decrypted file, trailer included, while DataBuffer
					// holds only the kept bytes. Both are read before the finally block deletes
					// the files.
					result.SourceData = File.ReadAllBytes(decryptPath).Select(data => (short)data).ToArray();
					result.DataBuffer = File.ReadAllBytes(dataPath).ToList();
					return result;
				}
				catch (Exception ex)
				{
					var error = new MIDIEncodeResult();
					// Errors are already formatted with E0102 here, so the continuation shows
					// ErrorMessage as it is.
					error.ErrorMessage = MessageFactory.GetMessage(ErrorCode.E0102, config.MidiSection.FileName, ex.Message);
					return error;
				}
				finally
				{
					if (File.Exists(decryptPath))
					{
						File.Delete(decryptPath);
					}
					if (File.Exists(dataPath))
					{
						File.Delete(dataPath);
					}
				}
			}
			, config.MidiSection.Configure.Token);
			// エンコード小分類
			config.Section.EncodeTask = originTask.ContinueWith(task =>
			{
				Thread.CurrentThread.CurrentCulture = culture;
				Thread.CurrentThread.CurrentUICulture = culture;

				//エラー表示処理
				if (!string.IsNullOrEmpty(task.Result.ErrorMessage))
				{
					config.Project.RunMessageChanged(sender,new MessageEventArgs<string>(task.Result.ErrorMessage,true));
					config.MidiSection.Path.Value = string.Empty;
					return;
				}
				//エンコード戻り値判断
				if (task.Result.IsCancel)
				{
					return;
				}
				//データ取得処理
				var OTPDataList = task.Result.DataBuffer.ToList();
				// OTPDataList above is a copy of the unpadded data, so the two lists are padded
				// separately: the data to divCount and the OTP copy to 16. paddingSize is taken
				// with 16 before any padding.
				var paddingSize = task.Result.DataBuffer.Count % 16 == 0 ? 0 : (16 - task.Result.DataBuffer.Count % 16) * 2;
				var divCount = config.Project.Chip.ICSeries != ChipSeries.NY2D ? 16 : 8;

				while (task.Result.DataBuffer.Count % divCount != 0)
				{
					task.Result.DataBuffer.Add(255);
				}
				//OTPデータ用の配置情報
				while (OTPDataList.Count % 16 != 0)
				{
					OTPDataList.Add(255);
				}

				// Without an IMidiEncodeRule sender, the decoded data is dropped and nothing is
				// shown.
				if (!(sender is IMidiEncodeRule encodeRule))
				{
					return;
				}
				//最終解析処理を実行
				encodeRule.EncodeFinally(
					config.MidiSection,
					task.Result.DataBuffer,
					OTPDataList,
					task.Result.SourceData,
					task.Result.FileInfo.Tempo,
					(long)task.Result.FileInfo.PlayTime,
					paddingSize,
					task.Result.Result?.OutputSignalMessage ?? new Dictionary<byte, List<NY2ConverterMessage>>(),
					isChangePlayTempo
					);
			}
			, config.MidiSection.Configure.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
			originTask.Start();
		}


		/// <summary>
		/// Handles T2X files that AudioManager recognises. Instead of encoding, it checks the
		/// file's stored format, channel count and tone patches against the project, then passes
		/// the file's own data and OTP data to EncodeFinally. As with the old layout, it sets
		/// NoneSetting tones and two channels on the Configure.
		/// </summary>
		internal static void EncodeRiffT2XFile(EncodeMidiSectionConfig config, object sender, bool isChangePlayTempo = true, bool isTowChannel = true)
		{
			//今動いているのはキャンセル
			config.MidiSection.Configure?.Cancel();

			//今動いているのを待つ(古いエンコードと新規エンコードが干渉する可能性がある)
			if (!string.IsNullOrEmpty(config.MidiSection.Path.Value))
			{
				SpinWait.SpinUntil(() => !config.MidiSection.IsEncodeing);
			}

			//ユーザーが何か触っても変化する必要ない場合抜ける
			if (config.MidiSection.IsVirtualPath)
			{
				return;
			}
			//変換ファイル
			config.MidiSection.Configure = new MelodyEncodingConfigure(
				config.MidiSection.Path.Value,                                                              //パス
				EncodeSeriesConverter.BodyConvert(config.Project.Chip.ICSeries),                            //本体
				PatchSettingType.NoneSetting,                                               //トーン1
				PatchSettingType.NoneSetting,    //トーン2
				false,  //アーカイブモード(切り詰め)
				false,  //モノラルトラック指定
				2); //チャンネル数
			var culture = Thread.CurrentThread.CurrentCulture;
			var originTask = new Task<MIDIEncodeResult>(() =>
			{
				Thread.CurrentThread.CurrentCulture = culture;
				Thread.CurrentThread.CurrentUICulture = culture;
				try
				{
					MIDIEncodeResult res = new MIDIEncodeResult();
					if (config.MidiSection.Configure.Token.IsCancellationRequested)
					{
						return new MIDIEncodeResult { IsCancel = true };
					}
					// The file is read again inside the task; the dispatcher's earlier read result
					// is not passed in.
					var source = AudioManager.Read(config.MidiSection.Path.Value, new AudioReadConfigure());
					var fileSource = source.AudioSource as T2xFile;
					if (source.IsReadOk == false || source.Code != EncodingResultCode.OK || fileSource == null)
					{
						res.ErrorMessage = MessageFactory.GetMessage(ErrorCode.E0106, config.MidiSection.FileName);
						return res;
					}

					// The file's format number must equal the chip's. For example, an NY2C project
					// (format 1) rejects a format-0 file with E0000 naming NY2A/NY2B.
					if (fileSource.FileInfo.EncodeFormat != EncodeSeriesConverter.FormatConvert(config.Project.Chip.ICSeries))
					{
						res.ErrorMessage = MessageFactory.GetMessage(ErrorCode.E0000, config.MidiSection.FileName, EncodeFormatConverter.Convert(fileSource.FileInfo.EncodeFormat));
						return res;
					}

					// Channel count is compared only on NY2D. E0001 names the file's channel mode,
					// so a count of 1 yields the MONAURAL description.
					if (config.Project.Chip.ICSeries == ChipSeries.NY2D)
					{
						if (fileSource.FileInfo.ChannelCount != ChannelModeTypeConverter.Convert(isTowChannel ? ChannelModeType.STEREO : ChannelModeType.MONAURAL))
						{
							res.ErrorMessage = MessageFactory.GetMessage(ErrorCode.E0001, config.MidiSection.FileName, ChannelModeTypeConverter.Convert(fileSource.FileInfo.ChannelCount).GetDescription().ToLower());
							return res;
						}
					}

					// Patches are compared only when NY2 options exist. Patch 0 must equal Tone 1,
					// and patch 1 is checked against the effective Tone 2 only for files whose
					// channel count is not 1.
					var option = config.Project.Option as NY2Option;
					if (option != null)
					{
						var apply1 = config.Project.Tone1Patch.PatchSetting.Value;
						var apply2 = option.Tone2PatchAsTone1.Value == SwitchType.OFF ? config.Project.Tone1Patch.PatchSetting.Value : config.Project.Tone2Patch.PatchSetting.Value;
						if (fileSource.FileInfo.EncodeNodePatch[0] != apply1)
						{
							res.ErrorMessage = MessageFactory.GetMessage(ErrorCode.E0003, config.MidiSection.FileName, fileSource.FileInfo.EncodeNodePatch[0].GetDescription().ToLower(), "1");
							return res;
						}
						if (fileSource.FileInfo.ChannelCount != 1 && fileSource.FileInfo.EncodeNodePatch[1] != apply2)
						{
							res.ErrorMessage = MessageFactory.GetMessage(ErrorCode.E0003, config.MidiSection.FileName, fileSource.FileInfo.EncodeNodePatch[1].GetDescription().ToLower(), "2");
							return res;
						}
					}

					// SourceData is taken from DataBuffer before the continuation pads it, so it
					// holds only the file's own bytes.
					res.DataBuffer = ((AbstractEncodedSource)fileSource).GetData().ToList();
					res.SourceData = res.DataBuffer.Select(data => (short)data).ToArray();
					res.OTPData = fileSource.GetOTPData().ToList();
					res.FileInfo = fileSource.FileInfo;

					return res;
				}
				catch (Exception ex)
				{
					return new MIDIEncodeResult { ErrorMessage = ex.Message };
				}

			}
			, config.MidiSection.Configure.Token);
			// エンコード小分類
			config.Section.EncodeTask = originTask.ContinueWith(task =>
			{
				Thread.CurrentThread.CurrentCulture = culture;
				Thread.CurrentThread.CurrentUICulture = culture;
				//エラー表示処理
				if (!string.IsNullOrEmpty(task.Result.ErrorMessage))
				{
					config.Project.RunMessageChanged(sender,new MessageEventArgs<string>(task.Result.ErrorMessage,true));
					config.MidiSection.Path.Value = string.Empty;
					return;
				}
				//エンコード戻り値判断
				if (task.Result.IsCancel)
				{
					return;
				}
				//データ取得処理
				var paddingSize = task.Result.DataBuffer.Count % 16 == 0 ? 0 : (16 - task.Result.DataBuffer.Count % 16) * 2;

				//イベントデータ用の配置情報
				var divCount = config.Project.Chip.ICSeries != ChipSeries.NY2D ? 16 : 8;

				while (task.Result.DataBuffer.Count % divCount != 0)
				{
					task.Result.DataBuffer.Add(255);
				}
				// Here the OTP list is the result's own list and is padded in place, while the
				// other paths pad copies.
				var OTPDataList = task.Result.OTPData;
				while (OTPDataList.Count % 16 != 0)
				{
					OTPDataList.Add(255);
				}

				var encodeRule = sender as IMidiEncodeRule;
				if (encodeRule == null)
				{
					return;
				}
				//最終解析処理を実行
				encodeRule.EncodeFinally(
					config.MidiSection,
					task.Result.DataBuffer,
					OTPDataList,
					task.Result.SourceData,
					task.Result.FileInfo.Tempo,
					(long)task.Result.FileInfo.PlayTime,
					paddingSize,
					task.Result.Result?.OutputSignalMessage ?? new Dictionary<byte, List<NY2ConverterMessage>>(),
					isChangePlayTempo
					);
			}
			, config.MidiSection.Configure.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
			originTask.Start();
		}

		#endregion T2X Encode

		/// <summary>
		/// ミュートをエンコードする
		/// </summary>
		/// <param name="mute">ミュートデータ</param>
		/// <param name="isTowChannel">2チャンネルかのTrue or False</param>
		/// <returns>エンコード結果</returns>
		public static MuteEncodeResult EncodeMute(int mute, bool isTowChannel = true)
		{
			//長さごとのミュートコード（大きい順）
			Dictionary<int, List<byte>> eMuteList = new Dictionary<int, List<byte>>();

			// Entries are added from longest to shortest. The loop below walks them in enumeration
			// order, taking each length as many times as it fits. Lengths 2 to 64 share a first
			// byte of 127, while length 1 uses 0x8F.
			eMuteList.Add(64, new List<byte>{127, 0xF5});
			eMuteList.Add(32, new List<byte>{127 , 0xF6});
			eMuteList.Add(16, new List<byte>{127 , 0xF0});
			eMuteList.Add(8, new List<byte>{127 ,0xF1});
			eMuteList.Add(4, new List<byte>{127 , 0xF2});
			eMuteList.Add(2, new List<byte>{127 , 0xF3});
			eMuteList.Add(1, new List<byte>{0x8F , 0xF4});

			// This is the remaining length. Zero or a negative value leaves both buffers empty,
			// with no terminator and no padding.
			int target = mute;

			List<byte> buffer = new List<byte>();
			List<byte> iOTPBuffer = new List<byte>();
			// Worked example, mute 100 with two channels: 64, 32 and 4 are taken, and each pair is
			// written twice to buffer (12 bytes) and twice to the OTP buffer (12 bytes). After FF
			// FF both hold 14 bytes and are padded to 16. With one channel, buffer gets 6 + 2 = 8
			// bytes and needs no padding.
			foreach (var item in eMuteList)
			{
				while (target >= item.Key)
				{
					target -= item.Key;
					buffer.AddRange(item.Value);
					if (isTowChannel)
					{
						buffer.AddRange(item.Value);
					}
					// The OTP buffer always receives each code twice, whatever isTowChannel says.
					iOTPBuffer.AddRange(item.Value);
					iOTPBuffer.AddRange(item.Value);
				}
			}
			//データの終わりは(FF FF)で終わる。
			if (buffer.Count != 0)
			{
				// The FF FF terminator is written only when at least one code was emitted.
				buffer.AddRange(new List<byte> { 0xFF, 0xFF });
				iOTPBuffer.AddRange(new List<byte> { 0xFF, 0xFF });
			}
			// The main data is padded with 0xFF to a multiple of 8, and the OTP data to a multiple
			// of 16.
			while (buffer.Count % 8 != 0)
			{
				buffer.Add(0xFF);
			}
			while (iOTPBuffer.Count % 16 != 0)
			{
				iOTPBuffer.Add(0xFF);
			}
			return new MuteEncodeResult(buffer.ToArray(), iOTPBuffer.ToArray());
		}

		#endregion
	}
}
