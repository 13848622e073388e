/*
 * Packs a frame sequence of 9-bit PCM samples into 16-bit words in source.EncodedVector, and
 * appends the matching decoded values to source.DecodedVector. A stream header goes first, then
 * the first frame's packed words, then each frame's samples, then a closing word. A run of
 * consecutive mute frames is replaced by a short skip code. nWriteIndex indexes PCM9bitVector,
 * TempEncodedVector and TempDecodedVector alike. nFrameSize and nHeadFrameSize carry the current
 * frame's sample count, and how many of those samples were already written as header words, from
 * one iteration to the next.
 */
using Quaneno.Util;
using System.Diagnostics;
using System.Threading;

namespace Quaneno.Audio.Encode.NY4
{
	class SynthesizePCMWithoutQIO : AbstractSynthesize
	{
		/// <summary>
		/// Never returns false: it either returns true or throws FaultException with
		/// CANCEL_ENCODING when cancellation is requested at one of its checks.
		/// </summary>
		internal override bool Synthesize(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, bool bInterpolation,
				Quaneno.Core.IOutputStreamProvider outputStreamProvider, CancellationToken cancellationToken)
		{
			// ダンプ情報の出力
			if (source.OutputDumpLogFile)
			{
				OutputDumpLogFile(source, false, BitType.PCM, outputStreamProvider);
			}

			// モノラルヘッダの設定
			ushort header = (ushort)(source.IsDifferentialMode ? 0x180 : 0x080);
			// 1バイトヘッダがモノラルの場合
			if (source.FrameSize == 32)
			{
				// 何もしない
			}
			// 2バイトヘッダがモノラルの場合
			else if (source.FrameSize == 64)
			{
				// 2バイトヘッダ情報の付加
				header |= 0x040;
			}
			// その他の場合
			else
			{
				// Any other frame size fails only in debug builds; otherwise the header is written
				// without 0x040.
				Debug.Assert(false);
			}
			// 補完の指定
			if (bInterpolation)
			{
				header |= 0x020;
			}
			else
			{
				// 補完情報の付加(何もしない)
			}

			// 最初のフレームで使用する補完フィルタ
			int i = 0;
			int nFilterIndex = source.SelectedTableIndexArray[i];
			// Only the low 5 bits of the filter index fit, so for example index 33 is stored as 1.
			header |= (ushort)(nFilterIndex & 0x1F);
			source.EncodedVector.Add(header);

			// 最初のフレームの書き込み位置
			int nWriteIndex = 0;
			int nFrameSize = source.FrameSizeArray[i];
			// 先頭フレームの符号化済みデータを出力先に書き込み
			ushort data = source.TempEncodedVector[0];
			// The first frame uses three sample positions: two values share one word, and the
			// third word also sets bit 9 (0x200).
			data |= (ushort)(source.TempEncodedVector[1] << 5);
			source.EncodedVector.Add(data);
			data = source.TempEncodedVector[2];
			// EQINFの書き込み
			data |= 0x200;
			source.EncodedVector.Add(data);
			// 先頭フレームの復号済みデータを記憶
			for (int j = 0; j < 3; j++)
			{
				source.DecodedVector.Add(source.TempDecodedVector[nWriteIndex + j]);
			}

			// 最初のフレームの書き込み位置を進める
			nWriteIndex += 3;
			// フレームサイズを取得
			int nHeadFrameSize = 3;

			// データ書きだし
			for (; i< source.FrameCount - 1; ++i)
			{
				// Cancellation is checked once per frame here, and again inside each per-sample
				// loop below.
				if (cancellationToken.IsCancellationRequested)
				{
					throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
				}

				// 次フレームで使用する補完フィルタ
				int nNextFilterIndex = source.SelectedTableIndexArray[i + 1];
				// 現在フレーム + 次フレームが無音区間かどうか
				if (source.CheckMuteFrameArray[i + 1])
				{
					// 無音区間の長さを取得
					int nMuteLength = source.FrameSizeArray[i + 1];
					i++;
					// Sums every directly following mute frame into nMuteLength and leaves i on
					// the last one, so the outer ++i moves past the whole run.
					while (source.CheckMuteFrameArray[i + 1])
					{
						if (cancellationToken.IsCancellationRequested)
						{
							throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
						}

						nMuteLength += source.FrameSizeArray[i + 1];
						i++;
					}

					// 持ち越しているフレームサイズをデータ数分だけ書き込む
					for (int k = 0; k < (nFrameSize - nHeadFrameSize - 2); ++k)
					{
						if (cancellationToken.IsCancellationRequested)
						{
							throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
						}
						// A plain sample is 9 bits shifted into bits 1–9 with bit 0 clear; a word
						// with bit 0 set marks the last sample before header words, which is why
						// this loop stops 2 short.
						source.EncodedVector.Add((ushort)(((source.voiceData.PCM9bitVector[nWriteIndex] & 0x1FF) << 1) & 0x3FE));
						source.DecodedVector.Add(source.voiceData.PCM9bitVector[nWriteIndex]);
						nWriteIndex++;
					}

					// 現在フレームの復号済みデータを上位5ビットに格納して書き込み
					source.EncodedVector.Add((ushort)((source.TempDecodedVector[nWriteIndex] << 1) | 0x0001));
					source.DecodedVector.Add(source.TempDecodedVector[nWriteIndex]);
					// 書き込んだ分だけフレームサイズを調整
					nWriteIndex++;

					// 現在フレームの符号化済みデータを出力先に書き込み
					header = source.TempEncodedVector[nWriteIndex];
					// Header word: the encoded value sits above bit 5, with the next frame's
					// filter index in the low 5 bits.
					header <<= 5;
					header |= (ushort)(nNextFilterIndex & 0x1F);
					source.EncodedVector.Add(header);
					// 現在フレームの復号済みデータを記憶
					source.DecodedVector.Add(source.TempDecodedVector[nWriteIndex]);
					// 現在フレームの書き込み位置を進める
					nWriteIndex++;

					// 無音区間のヘッダと補完フィルタを書き込み
					header = source.TempEncodedVector[nWriteIndex];
					header |= (ushort)(source.TempEncodedVector[nWriteIndex + 1] << 5);
					source.EncodedVector.Add(header);
					header = 0x200;
					header |= source.TempEncodedVector[nWriteIndex + 2];
					source.EncodedVector.Add(header);
					// EQINFの写し込み
					source.EncodedVector.Add((ushort)((source.voiceData.PCM9bitVector[nWriteIndex + 3] << 1) | 0x0001));
					// 現在フレームの書き込み位置を進める
					for (int l = 0; l < 4; l++)
					{
						source.DecodedVector.Add(source.TempDecodedVector[nWriteIndex + l]);
					}
					// These four positions belong to the mute run, so nMuteLength is reduced by 4
					// below.
					nWriteIndex += 4;
					// 無音区間のヘッダ情報を記録
					nHeadFrameSize = 4;

					// 書き込んだ分だけ無音区間の長さを減らす
					nMuteLength -= nHeadFrameSize;

					// 特殊コードの書き込み
					int nSkipFrames = nMuteLength / 40;
					// Examples: 100 gives 2 zero words then 1<<5; 80 gives one zero word then
					// 1<<9; 12 gives 1<<3 alone; 2 gives 1<<0.
					int nBitPos = ((nMuteLength % 40) / 4);
					if (nSkipFrames > 0 && nBitPos > 0)
					{
						for (int m = 0; m < nSkipFrames; ++m)
						{
							source.EncodedVector.Add((ushort)0);
						}
						header = (ushort)(1 << nBitPos);
						source.EncodedVector.Add(header);
					}
					else if (nSkipFrames > 0 && nBitPos == 0)
					{
						for (int m = 0; m < (nSkipFrames - 1); ++m)
						{
							source.EncodedVector.Add((ushort)0);
						}
						// On an exact multiple of 40, the last zero word becomes 0x200.
						source.EncodedVector.Add((ushort)(1 << 9));
					}
					else
					{
						header = (ushort)(1 << nBitPos);
						source.EncodedVector.Add(header);
					}
					// 特殊コードを復号
					for (int m = 0; m < (nMuteLength - (nBitPos == 0 ? 4 : 0)); ++m)
					{
						// Silence decodes as 256. For 80 this adds 76 entries and for 100 it adds
						// 100, while nWriteIndex still advances by the whole nMuteLength.
						source.DecodedVector.Add(256);
					}
					// 現在フレームの書き込み位置を進める
					nWriteIndex += nMuteLength;

					// 次フレームのヘッダを書き込み
					nNextFilterIndex = source.SelectedTableIndexArray[i + 1];
					// Writes the first two positions of the frame after the run as header words;
					// setting nHeadFrameSize to 2 makes that frame's sample loop write two fewer
					// samples.
					header = source.TempEncodedVector[nWriteIndex];
					header <<= 5;
					header |= (ushort)(nNextFilterIndex & 0x1F);
					source.EncodedVector.Add(header);
					source.DecodedVector.Add(source.TempDecodedVector[nWriteIndex]);
					header = source.TempEncodedVector[nWriteIndex + 1];
					header |= 0x200;
					source.EncodedVector.Add(header);
					source.DecodedVector.Add(source.TempDecodedVector[nWriteIndex + 1]);
					nWriteIndex += 2;

					// 無音区間を考慮しないフレームサイズを記録
					nHeadFrameSize = 2;
					// 次フレームのフレームサイズを記録
					nFrameSize = source.FrameSizeArray[i + 1];
				}
				else
				{
					// 現在フレームのデータを9bit表現からそのまま下位9ビットに格納してヘッダ部分を挿入して出力
					for (int k = 0; k < (nFrameSize - nHeadFrameSize); ++k)
					{
						if (cancellationToken.IsCancellationRequested)
						{
							throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
						}
						// Writes the rest of the current frame. The nHeadFrameSize positions were
						// already written as header words: 3 for the first frame, 2 after a mute
						// run, 0 otherwise.
						source.EncodedVector.Add((ushort)(((source.voiceData.PCM9bitVector[nWriteIndex] & 0x1FF) << 1) & 0x3FE));
						source.DecodedVector.Add(source.voiceData.PCM9bitVector[nWriteIndex]);
						nWriteIndex++;
					}

					// 次フレームのフレームサイズを記録
					nFrameSize = source.FrameSizeArray[i + 1];
					// 無音区間を考慮しないフレームサイズを記録
					nHeadFrameSize = 0;
				}
			}

			// 最終フレームで使用した補完フィルタ
			nFilterIndex = source.SelectedTableIndexArray[i];

			// 現在フレームを考慮しないフレームオーバーしているフレームサイズを処理
			nFrameSize -= nHeadFrameSize;
			// The final count is rounded down to even. For 7 this gives 6, so 4 plain words, then
			// the marked word, then the header word.
			int residue = nFrameSize % 2;
			int evenFrameSizeOfResidue = nFrameSize - residue;

			// 最終フレームのフレームサイズを書き込み
			for (int i2 = 0; i2 < (evenFrameSizeOfResidue - 2); ++i2)
			{
				if (cancellationToken.IsCancellationRequested)
				{
					throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
				}
				source.EncodedVector.Add((ushort)(((source.voiceData.PCM9bitVector[nWriteIndex] & 0x1FF) << 1) & 0x3FE));
				source.DecodedVector.Add(source.voiceData.PCM9bitVector[nWriteIndex]);
				nWriteIndex++;
			}
			// 最終フレームのフレームサイズを書き込み
			source.EncodedVector.Add((ushort)((source.voiceData.PCM9bitVector[nWriteIndex] << 1) | 0x001));
			source.DecodedVector.Add(source.voiceData.PCM9bitVector[nWriteIndex]);
			nWriteIndex++;

			// The closing header takes its filter index from frame i as the loop left it, which
			// can be past FrameCount - 1 after a trailing mute run.
			header = source.TempEncodedVector[nWriteIndex];
			header <<= 5;
			header |= (ushort)(nFilterIndex & 0x1F);
			source.EncodedVector.Add(header);
			source.DecodedVector.Add(source.TempDecodedVector[nWriteIndex]);

			// 最終フレームのEQINFを書き込み
			source.EncodedVector.Add((ushort)(0x200 | 0x010));

			// Never reached on cancellation, since that case throws instead.
			return true;
		}
	}
}
