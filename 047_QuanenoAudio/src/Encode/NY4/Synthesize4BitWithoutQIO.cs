/*
 * Turns the per-sample 4-bit codes already held in source.TempEncodedVector into the final word
 * stream in source.EncodedVector, and copies the matching decoded samples from TempDecodedVector
 * or voiceData.PCM9bitVector into source.DecodedVector. Synthesize writes a head word first, then
 * walks the frames in order, packing five codes into two words and writing each following frame's
 * table index where one frame meets the next. Frames picked from FrameInfoArraySortedByEE are
 * written as raw 9-bit samples, and runs of mute frames are reduced to a few count words. A
 * closing sequence ending in 0x108 finishes the stream, and one shared read position,
 * tempFrameCount, ties every branch together.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Quaneno.Audio.Encode.NY4
{
    /// <summary>
    /// NYの4ビット符号化時に合成専用に使われるクラス
    /// フレーム最大値、最小値手法を使わない QIO 無し版
    /// </summary>
    class Synthesize4BitWithoutQIO : AbstractSynthesize
    {
        /// <summary>
        /// QIOなし版の編集合成
        /// </summary>
        /// <param name="source">グラフ表示用情報</param>
        /// <param name="bInterpolation">補間効果情報</param>
        /// <param name="outputStreamProvider">出力ストリームデータ</param>
        /// <param name="cancellationToken">キャンセルの監視トークン</param>
        internal override bool Synthesize(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, bool bInterpolation, IOutputStreamProvider outputStreamProvider, CancellationToken cancellationToken)
        {
            // localM is how many samples of the current frame, or of a merged run of frames, are
            // still to be written. localA is how many samples of the next frame were already
            // written while closing the current one, so the next pass subtracts them from that
            // frame's size.
            int localM, localA;
            // Table index of the frame being entered. It starts at -1 and keeps the last value set
            // in the main loop, and the closing sequence at the end writes that value again.
            int selectedTableIndex = -1;
            // Frame index of the next frame to be written as raw PCM, taken in order from the
            // sorted list built below. The start value -1 never equals fc + 1, so with no forced
            // frames that branch is never taken.
            int forcedPCMSectionTableIndex = -1;
            // Scratch words. frameHeadVec and secondWordVec are reused for whatever word is being
            // built, not only for frame heads, and next_frameHeadVec holds the code being merged
            // in.
            ushort frameHeadVec, next_frameHeadVec, secondWordVec;
            // FrameInfoIndex walks FrameInfoArraySortedByEE while the forced-PCM frames are
            // picked; FrameInfoNIndex later walks the sorted result during synthesis.
            int FrameInfoIndex = 0, FrameInfoNIndex = 0;
            // Frame indices chosen for raw PCM; they are sorted ascending before the main loop so
            // that it meets them in frame order.
            List<int> temporaryFrameIndexArray = new List<int>();

            // Cancel
            if (cancellationToken.IsCancellationRequested)
            {
                // Cancellation leaves by throwing a FaultException carrying CANCEL_ENCODING rather
                // than by returning false, and the same check repeats inside every loop below.
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }

            // PCMダンプファイルの元となるファイルを掃き出す
            if (source.OutputDumpLogFile)
            {
                OutputDumpLogFile(source, false, AbstractSynthesize.BitType.Bit4, outputStreamProvider);
            }

            temporaryFrameIndexArray.Clear();
            // 誤差の大きいフレームを記録
            for (int c = 0; c < source.ForcedToPCMFrameCount && FrameInfoIndex < source.FrameInfoArraySortedByEE.Count; FrameInfoIndex++, c++)
            {
                // Cancel
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                // Candidates are taken in list order. Each outer pass adds at most one index, so
                // no more than ForcedToPCMFrameCount indices are stored even when some passes add
                // none.
                FrameInfo frameInfo = source.FrameInfoArraySortedByEE[FrameInfoIndex];
                // Frame 0 and the last two frames are skipped: the while steps past them, so one
                // outer pass may consume several list entries. Example: with FrameCount 10 and
                // list indices 9, 0, 4, the first pass skips 9 and 0 and stops on 4.
                while (frameInfo.FrameIndex == 0 || frameInfo.FrameIndex == source.FrameCount - 1
                    || frameInfo.FrameIndex == source.FrameCount - 2)
                {
                    // Cancel
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    FrameInfoIndex++;
                    // If the list runs out while skipping, the while stops with frameInfo still
                    // holding the last entry looked at; the outer for then ends too, because
                    // FrameInfoIndex is already past the end.
                    if (FrameInfoIndex >= source.FrameInfoArraySortedByEE.Count)
                        break;
                    frameInfo = source.FrameInfoArraySortedByEE[FrameInfoIndex];
                }
                // Final filter on the entry reached: only indices below FrameCount - 1 are stored.
                if (frameInfo.FrameIndex < source.FrameCount - 1)
                    temporaryFrameIndexArray.Add(frameInfo.FrameIndex);
            }

            // 誤差の大きいフレームをソート
            if (source.ForcedToPCMFrameCount != 0 && temporaryFrameIndexArray.Count != 0)
            {
                // Ascending order matters because the main loop only ever compares fc + 1 with the
                // current list entry and then moves forward, so an entry below the current frame
                // would never match.
                temporaryFrameIndexArray.Sort(delegate (int x, int y)
                {
                    return x.CompareTo(y);
                });

                // 誤差の大きいフレームのインデックスを保存
                forcedPCMSectionTableIndex = temporaryFrameIndexArray[FrameInfoNIndex];
            }

            // フレーム先頭コードを作成、追加する
            frameHeadVec = (ushort)(source.IsDifferentialMode ? 0x100 : 0x000);  // bit8=符号=1:差分モード 符号=0:基準モード
            // Only a FrameSize of 64 sets bit6; 32 and any other value leave it clear, so they are
            // written the same way.
            switch (source.FrameSize)
            {
                case 32: break;
                case 64:
                    frameHeadVec |= 0x0040;  // bit6=フレームサイズ=1:フレームサイズ64 フレームサイズ=0:フレームサイズ32
                    break;
            }

            if (bInterpolation)
            {
                frameHeadVec |= 0x0020;   // bit5=補間処理=1:補間処理あり
            }
            // bit9=選択符号のbit0、bit4-0=選択符号のbit5-1 をセット
            int headTableIndex = source.SelectedTableIndexArray[0];
            // Packs a 6-bit table index into the head word: bit0 goes to bit9 and bits 1–5 move
            // down to bits 0–4. Example: index 13 (001101b) gives 0x200 from bit0 and (12 >> 1) =
            // 6, so 0x206 before the mode, size and interpolation bits. This single-word index
            // layout is reused below wherever a frame's index fits in one word.
            frameHeadVec |= (ushort)(((headTableIndex & 1) << 9) | ((headTableIndex & 62) >> 1));
            // EncodedVector is only appended to; nothing here clears it, so the head word follows
            // whatever it already holds.
            source.EncodedVector.Add(frameHeadVec);

            // Frame 0 starts with nothing carried over, so its full size is written by the first
            // pass.
            localA = 0;
            // Shared read position into TempEncodedVector, TempDecodedVector and
            // voiceData.PCM9bitVector. Each branch advances it by the number of samples it
            // consumed, so those three sequences are indexed by the same sample positions.
            int tempFrameCount = 0;
            // Size of the final frame, read once; the last-frame cases in the remainder-3 and
            // remainder-4 branches use it to choose padding when that frame is very short.
            int lastFrameSize = source.FrameSizeArray[source.FrameSizeArray.Count - 1];

            // 4ビットPCMデータをワードデータ配列にしていく
            // ワードデータ配列はフレーム先頭コードの次のワードから格納する
            for (int fc = 0; fc < source.FrameCount - 1; fc++)
            {
                // Cancel
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                // PCMデータのフレーム数を算出
                localM = source.FrameSizeArray[fc] - localA;

                // 5PCMデータ分をワードデータ2個にしていく
                for (int framecount = 0; framecount < localM - (localM % 5); )
                {
                    // Cancel
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    // Each group of five codes becomes two words, where code n means
                    // TempEncodedVector[tempFrameCount + n]. Codes 0 and 1 sit in bits 0–3 and 5–8
                    // of the first word, codes 2 and 3 likewise in the second, and code 4 is split
                    // two bits per word into bits 4 and 9. Example: codes 3, 5, 7, 9, 0xB give
                    // 0x2B3 and 0x327.
                    frameHeadVec = source.TempEncodedVector[tempFrameCount];
                    next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 1];
                    // The layout relies on each code fitting in four bits; a wider value shifted
                    // by 5 would overlap bit 9 or the neighbouring field.
                    frameHeadVec |= (ushort)(next_frameHeadVec << 5);

                    secondWordVec = source.TempEncodedVector[tempFrameCount + 2];
                    next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 3];
                    secondWordVec |= (ushort)(next_frameHeadVec << 5);
                    next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 4];
                    frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                    frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                    secondWordVec |= (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                    secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);   // bit3 抜き出して 6 bit 左にシフト

                    source.EncodedVector.Add(frameHeadVec);
                    source.EncodedVector.Add(secondWordVec);

                    // DecodedVector receives the same five samples in the same order, so its
                    // length follows the samples consumed from TempEncodedVector.
                    for (int c = 0; c < 5; c++)
                    {
                        source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                    }

                    // Only whole groups are written here: the loop bound drops localM % 5, and the
                    // branches below write that remainder together with samples of the next frame.
                    // Example: localM 32 gives six groups (30 samples) and a remainder of 2.
                    framecount += 5;
                    tempFrameCount += 5;
                }

                // The next frame is the current forced-PCM entry. The remainder of this frame is
                // closed with the next frame's table index and a word with bit8 set, after which
                // that frame, and any listed frames directly after it, are written as 9-bit
                // samples.
                if (source.ForcedToPCMFrameCount != 0 && forcedPCMSectionTableIndex == fc + 1)
                {
                    selectedTableIndex = source.SelectedTableIndexArray[fc + 1];

                    // 次のフレームが強制PCM区間の場合
                    // １
                    if (localM % 5 == 1)
                    {
                        // Remainder 1: the last code goes in bits 5–8 beside the full index, and
                        // the first sample of the PCM frame is written as a 4-bit code inside the
                        // 0x100 word, so two samples are consumed and localA becomes 1.
                        frameHeadVec = source.TempEncodedVector[tempFrameCount];
                        frameHeadVec <<= 5;
                        frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                        source.EncodedVector.Add(frameHeadVec);

                        // フレーム終了コード 0x100 追加
                        frameHeadVec = 0x100;
                        frameHeadVec |= source.TempEncodedVector[tempFrameCount + 1];
                        source.EncodedVector.Add(frameHeadVec);

                        for (int c = 0; c < 2; c++)
                        {
                            source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                        }

                        tempFrameCount += 2;
                        localA = 1;
                    }
                    // ２
                    else if (localM % 5 == 2)
                    {
                        // Remainder 2: with two codes in the index word there is room only for
                        // index bits 0 and 5, placed in bits 9 and 4 by the masks 1 and 32; bits
                        // 1–4 (mask 30) move to bits 0–3 of the next word. Example: index 45
                        // (101101b) gives 0x210 in the first word and 6 in the second. Code 2 and
                        // code 3 are the PCM frame's first two samples, so localA is 2.
                        frameHeadVec = source.TempEncodedVector[tempFrameCount];
                        frameHeadVec |= (ushort)(source.TempEncodedVector[tempFrameCount + 1] << 5);
                        frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 32) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                        next_frameHeadVec = (ushort)((selectedTableIndex & 30) >> 1);
                        next_frameHeadVec |= (ushort)(source.TempEncodedVector[tempFrameCount + 2] << 5);
                        source.EncodedVector.Add(next_frameHeadVec);

                        // フレーム終了コード 0x100 追加
                        frameHeadVec = 0x100;
                        frameHeadVec |= source.TempEncodedVector[tempFrameCount + 3];
                        source.EncodedVector.Add(frameHeadVec);

                        for (int c = 0; c < 4; c++)
                        {
                            source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                        }

                        tempFrameCount += 4;
                        localA = 2;
                    }
                    // ３
                    else if (localM % 5 == 3)
                    {
                        // Remainder 3: codes 0 and 1 fill one word, code 2 shares the next word
                        // with the full index, and the PCM frame's first sample goes into the
                        // 0x100 word, so four samples are consumed and localA is 1.
                        frameHeadVec = source.TempEncodedVector[tempFrameCount];
                        frameHeadVec |= (ushort)(source.TempEncodedVector[tempFrameCount + 1] << 5);
                        source.EncodedVector.Add(frameHeadVec);
                        frameHeadVec = source.TempEncodedVector[tempFrameCount + 2];
                        frameHeadVec <<= 5;
                        frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                        source.EncodedVector.Add(frameHeadVec);

                        // フレーム終了コード 0x100 追加
                        frameHeadVec = 0x100;
                        frameHeadVec |= source.TempEncodedVector[tempFrameCount + 3];
                        source.EncodedVector.Add(frameHeadVec);

                        for (int c = 0; c < 4; c++)
                        {
                            source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                        }

                        tempFrameCount += 4;
                        localA = 1;
                    }
                    // ４
                    else if (localM % 5 == 4)
                    {
                        // Remainder 4: codes 0–3 and the index take three words, with code 4 in
                        // bits 5–8 of the third word and code 5 split over bits 4 and 9 of the
                        // first and third. Codes 4, 5 and 6 belong to the PCM frame, code 6 going
                        // into the 0x100 word, so seven samples are consumed and localA is 3.
                        frameHeadVec = source.TempEncodedVector[tempFrameCount];
                        frameHeadVec |= (ushort)(source.TempEncodedVector[tempFrameCount + 1] << 5);
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 5];
                        next_frameHeadVec &= 0xF;  // 下位 4bit 抜き出し
                        frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                        frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                        source.EncodedVector.Add(frameHeadVec);
                        secondWordVec = (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                        secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);  // bit3 抜き出して 6 bit 左にシフト
                        frameHeadVec = source.TempEncodedVector[tempFrameCount + 2];
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 3];
                        frameHeadVec |= (ushort)(next_frameHeadVec << 5);
                        frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 32) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                        secondWordVec |= (ushort)((selectedTableIndex & 30) >> 1);
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 4];
                        secondWordVec |= (ushort)(next_frameHeadVec << 5);
                        source.EncodedVector.Add(secondWordVec);

                        // フレーム終了コード 0x100 追加
                        frameHeadVec = 0x100;
                        frameHeadVec |= source.TempEncodedVector[tempFrameCount + 6];
                        source.EncodedVector.Add(frameHeadVec);

                        for (int c = 0; c < 7; c++)
                        {
                            source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                        }

                        tempFrameCount += 7;
                        localA = 3;
                    }
                    // ５
                    else
                    {
                        // Remainder 0: no code of the current frame is left, so the index word
                        // carries the PCM frame's first sample and the 0x100 word its second,
                        // making localA 2.
                        frameHeadVec = source.TempEncodedVector[tempFrameCount];
                        frameHeadVec <<= 5;
                        frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                        source.EncodedVector.Add(frameHeadVec);

                        // フレーム終了コード 0x100 追加
                        frameHeadVec = 0x100;
                        frameHeadVec |= source.TempEncodedVector[tempFrameCount + 1];
                        source.EncodedVector.Add(frameHeadVec);

                        for (int c = 0; c < 2; c++)
                        {
                            source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                        }

                        tempFrameCount += 2;
                        localA = 2;
                    }

                    // Samples of the PCM frame still to write after those already placed as 4-bit
                    // codes. Example: frame size 32 with localA 2 leaves 30.
                    localM = source.FrameSizeArray[forcedPCMSectionTableIndex] - localA;

                    // fc jumps to the PCM frame so that the outer loop's fc++ resumes after it.
                    fc = forcedPCMSectionTableIndex;
                    // Listed frames that directly follow one another are merged into one PCM run
                    // by adding their sizes to localM. Example: list 5, 6, 7, 12 entered at frame
                    // 5 adds frames 6 and 7 and leaves forcedPCMSectionTableIndex at 12. When the
                    // list is already at its last entry, the index stays at a frame already
                    // passed, so this branch does not fire again.
                    if (FrameInfoNIndex < temporaryFrameIndexArray.Count - 1)
                    {
                        FrameInfoNIndex++;
                        forcedPCMSectionTableIndex = temporaryFrameIndexArray[FrameInfoNIndex];

                        while (forcedPCMSectionTableIndex == fc + 1 && FrameInfoNIndex < temporaryFrameIndexArray.Count - 1)
                        {
                            // Cancel
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            fc = forcedPCMSectionTableIndex;
                            localM = localM + source.FrameSizeArray[forcedPCMSectionTableIndex];

                            FrameInfoNIndex++;
                            forcedPCMSectionTableIndex = temporaryFrameIndexArray[FrameInfoNIndex];
                        }
                    }

                    // 強制PCM区間のPCMデータを格納する
                    for (int c = 0; c < localM - 1; c++)
                    {
                        // Each sample is shifted left one place and masked to bits 1–9, so bit0 is
                        // 0 in every word but the last one of the run, where bit0 = 1 marks the
                        // end. Example: sample 300 becomes 600 (0x258).
                        source.EncodedVector.Add((ushort)((source.voiceData.PCM9bitVector[tempFrameCount + c] << 1) & 0x3FE));  // bit9-1
                        source.DecodedVector.Add(source.voiceData.PCM9bitVector[tempFrameCount + c]);
                    }

                    // The closing sample of the run is read from TempDecodedVector, and the same
                    // value is added to DecodedVector.
                    source.EncodedVector.Add((ushort)((source.TempDecodedVector[tempFrameCount + (localM - 1)] << 1) | 1));  // bit0=1
                    source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + (localM - 1)]);

                    // The whole run, including the closing sample, is consumed from the shared
                    // position.
                    tempFrameCount += localM;

                    // fc is now the last frame of the run, so fc + 1 is the frame after it; its
                    // index is written together with its first sample, which is why localA ends as
                    // 1.
                    selectedTableIndex = source.SelectedTableIndexArray[fc + 1];

                    // 次のフレームの先頭データと選択符号を追加
                    frameHeadVec = source.TempEncodedVector[tempFrameCount];
                    frameHeadVec <<= 5;
                    frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                    source.EncodedVector.Add(frameHeadVec);
                    source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount]);

                    tempFrameCount += 1;
                    localA = 1;

                }
                // 次のフレームが無音区間の場合
                else if (source.CheckMuteFrameArray[fc + 1])
                {
                    // Next frame is mute. The remainder is closed as in the other branches, then a
                    // few samples of the mute frame are written as codes, one inside a 0x100 word
                    // and one as a 9-bit word with bit0 set, before the silent stretch is reduced
                    // to count words.
                    selectedTableIndex = source.SelectedTableIndexArray[fc + 1];

                    // １
                    if (localM % 5 == 1)
                    {
                        // Remainder 1: the index word takes the last code of this frame; then the
                        // mute frame's first two samples share one word, the third goes into the
                        // 0x100 word and the fourth is written as 9-bit PCM, so localA is 4.
                        frameHeadVec = source.TempEncodedVector[tempFrameCount];
                        frameHeadVec <<= 5;
                        frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                        source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount]);
                        tempFrameCount += 1;

                        frameHeadVec = source.TempEncodedVector[tempFrameCount];
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 1];
                        frameHeadVec |= (ushort)(next_frameHeadVec << 5);
                        source.EncodedVector.Add(frameHeadVec);

                        // フレーム終了コード 0x100 追加
                        next_frameHeadVec = 0x100;
                        next_frameHeadVec |= source.TempEncodedVector[tempFrameCount + 2];
                        source.EncodedVector.Add(next_frameHeadVec);
                        source.EncodedVector.Add((ushort)((source.voiceData.PCM9bitVector[tempFrameCount + 3] << 1) | 1));  // bit0=1

                        for (int c = 0; c < 4; c++)
                        {
                            source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                        }

                        tempFrameCount += 4;
                        localA = 4;
                    }
                    // ２
                    else if (localM % 5 == 2)
                    {
                        // Remainder 2: after the split index, codes 2 to 7 and the split code 5
                        // fill words as in the normal grouping, code 8 goes into the 0x100 word
                        // and code 9 is written as PCM. The mute frame supplies codes 2 to 9,
                        // eight samples, so localA is 8.
                        frameHeadVec = source.TempEncodedVector[tempFrameCount];
                        frameHeadVec |= (ushort)(source.TempEncodedVector[tempFrameCount + 1] << 5);
                        frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 32) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                        secondWordVec = (ushort)((selectedTableIndex & 30) >> 1);
                        secondWordVec |= (ushort)(source.TempEncodedVector[tempFrameCount + 2] << 5);
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 5];
                        secondWordVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                        secondWordVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                        source.EncodedVector.Add(secondWordVec);
                        frameHeadVec = (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                        frameHeadVec |= (ushort)((next_frameHeadVec & 8) << 6);  // bit3 抜き出して 6 bit 左にシフト
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 3];
                        frameHeadVec |= next_frameHeadVec;
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 4];
                        frameHeadVec |= (ushort)(next_frameHeadVec << 5);
                        source.EncodedVector.Add(frameHeadVec);
                        frameHeadVec = source.TempEncodedVector[tempFrameCount + 6];
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 7];
                        frameHeadVec |= (ushort)(next_frameHeadVec << 5);
                        source.EncodedVector.Add(frameHeadVec);

                        // フレーム終了コード 0x100 追加
                        frameHeadVec = 0x100;
                        frameHeadVec |= source.TempEncodedVector[tempFrameCount + 8];
                        source.EncodedVector.Add(frameHeadVec);
                        source.EncodedVector.Add((ushort)((source.voiceData.PCM9bitVector[tempFrameCount + 9] << 1) | 1));  // bit0=1

                        for (int c = 0; c < 10; c++)
                        {
                            source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                        }

                        tempFrameCount += 10;
                        localA = 8;
                    }
                    // ３
                    else if (localM % 5 == 3)
                    {
                        // Remainder 3: fifteen samples are consumed, twelve of them from the mute
                        // frame, using two five-code groups (with codes 5 and 10 as the split
                        // codes), a pair of codes 11 and 12, the 0x100 word with code 13 and a PCM
                        // word for sample 14.
                        frameHeadVec = source.TempEncodedVector[tempFrameCount];
                        frameHeadVec |= (ushort)(source.TempEncodedVector[tempFrameCount + 1] << 5);
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 5];
                        frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                        frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                        source.EncodedVector.Add(frameHeadVec);
                        secondWordVec = (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                        secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);  // bit3 抜き出して 6 bit 左にシフト
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 2];
                        frameHeadVec = (ushort)((next_frameHeadVec << 5) | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 3];
                        secondWordVec |= next_frameHeadVec;
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 4];
                        secondWordVec |= (ushort)(next_frameHeadVec << 5);
                        source.EncodedVector.Add(secondWordVec);
                        frameHeadVec = source.TempEncodedVector[tempFrameCount + 6];
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 7];
                        frameHeadVec |= (ushort)(next_frameHeadVec << 5);
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 10];
                        frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                        frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                        source.EncodedVector.Add(frameHeadVec);
                        secondWordVec = (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                        secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);  // bit3 抜き出して 6 bit 左にシフト
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 8];
                        secondWordVec |= next_frameHeadVec;
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 9];
                        secondWordVec |= (ushort)(next_frameHeadVec << 5);
                        source.EncodedVector.Add(secondWordVec);
                        frameHeadVec = source.TempEncodedVector[tempFrameCount + 11];
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 12];
                        frameHeadVec |= (ushort)(next_frameHeadVec << 5);
                        source.EncodedVector.Add(frameHeadVec);

                        // フレーム終了コード 0x100 追加
                        frameHeadVec = 0x100;
                        frameHeadVec |= source.TempEncodedVector[tempFrameCount + 13];
                        source.EncodedVector.Add(frameHeadVec);
                        source.EncodedVector.Add((ushort)((source.voiceData.PCM9bitVector[tempFrameCount + 14] << 1) | 1));  // bit0=1

                        for (int c = 0; c < 15; c++)
                        {
                            source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                        }

                        tempFrameCount += 15;
                        localA = 12;
                    }
                    // ４
                    else if (localM % 5 == 4)
                    {
                        // Remainder 4: the same three-word layout as the forced-PCM remainder-4
                        // case, then the 0x100 word with code 6 and a PCM word for sample 7; eight
                        // samples are consumed, four of them from the mute frame.
                        frameHeadVec = source.TempEncodedVector[tempFrameCount];
                        frameHeadVec |= (ushort)(source.TempEncodedVector[tempFrameCount + 1] << 5);
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 5];
                        frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                        frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                        source.EncodedVector.Add(frameHeadVec);
                        secondWordVec = (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                        secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);  // bit3 抜き出して 6 bit 左にシフト
                        frameHeadVec = source.TempEncodedVector[tempFrameCount + 2];
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 3];
                        frameHeadVec |= (ushort)(next_frameHeadVec << 5);
                        frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 32) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                        secondWordVec |= (ushort)((selectedTableIndex & 30) >> 1);
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 4];
                        secondWordVec |= (ushort)(next_frameHeadVec << 5);
                        source.EncodedVector.Add(secondWordVec);

                        // フレーム終了コード 0x100 追加
                        frameHeadVec = 0x100;
                        frameHeadVec |= source.TempEncodedVector[tempFrameCount + 6];
                        source.EncodedVector.Add(frameHeadVec);
                        source.EncodedVector.Add((ushort)((source.voiceData.PCM9bitVector[tempFrameCount + 7] << 1) | 1));  // bit0=1

                        for (int c = 0; c < 8; c++)
                        {
                            source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                        }

                        tempFrameCount += 8;
                        localA = 4;
                    }
                    // ５
                    else
                    {
                        // Remainder 0: the index word carries the mute frame's first sample, one
                        // five-code group follows for codes 1 to 5, then the 0x100 word with code
                        // 6 and the PCM word for sample 7; all eight samples belong to the mute
                        // frame.
                        frameHeadVec = source.TempEncodedVector[tempFrameCount];
                        frameHeadVec <<= 5;
                        frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                        frameHeadVec = source.TempEncodedVector[tempFrameCount + 1];
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 2];
                        frameHeadVec |= (ushort)(next_frameHeadVec << 5);
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 5];
                        frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                        frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                        source.EncodedVector.Add(frameHeadVec);
                        secondWordVec = (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                        secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);  // bit3 抜き出して 6 bit 左にシフト
                        secondWordVec |= source.TempEncodedVector[tempFrameCount + 3];
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 4];
                        secondWordVec |= (ushort)(next_frameHeadVec << 5);
                        source.EncodedVector.Add(secondWordVec);

                        // フレーム終了コード 0x100 追加
                        frameHeadVec = 0x100;
                        frameHeadVec |= source.TempEncodedVector[tempFrameCount + 6];
                        source.EncodedVector.Add(frameHeadVec);

                        source.EncodedVector.Add((ushort)((source.voiceData.PCM9bitVector[tempFrameCount + 7] << 1) | 1));  // bit0=1

                        for (int c = 0; c < 8; c++)
                        {
                            source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                        }

                        tempFrameCount += 8;
                        localA = 8;
                    }

                    // 無音区間のデータ数を算出
                    localM = source.FrameSizeArray[fc + 1] - localA;

                    // fc moves onto the mute frame. The loop below extends it over every directly
                    // following mute frame and stops only at an entry of CheckMuteFrameArray that
                    // is false, so that array needs a false entry after the run.
                    fc++;

                    // 続く無音フレームのデータ数を加算
                    for (; source.CheckMuteFrameArray[fc + 1]; fc++)
                    {
                        // Cancel
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }

                        // Example: two mute frames of 32 samples entered with localA 4 give localM
                        // 28 + 32 = 60.
                        localM += source.FrameSizeArray[fc + 1];
                    }

                    // この段階で、localM に残っているのは、PCMなし区間のデータ数
                    localA = (localM % 40) / 4;
                    // The silent samples are counted as whole blocks of 40, one 0 word each, plus
                    // the leftover in units of 4, stored as a single set bit 1 << localA with
                    // localA from 0 to 9. Leftover samples below 4 are not counted in any word.
                    // Examples: 100 gives two 0 words and 0x20; 80 gives one 0 word and 0x200; 10
                    // gives 0x4.
                    int blankWordCount = localM / 40;    // 0 を格納するワード数

                    if (blankWordCount > 0 && localA > 0)
                    {
                        for (int c = 0; c < blankWordCount; c++)
                        {
                            source.EncodedVector.Add((ushort)0);   // bit0=0
                        }

                        frameHeadVec = (ushort)(1 << localA);     // 余ビット数, bit0=0
                        source.EncodedVector.Add(frameHeadVec);
                    }
                    else if (blankWordCount > 0 && localA == 0)
                    {
                        // With no leftover, the last block of 40 is written as 0x200 instead of a
                        // 0 word, so the word count is still blankWordCount.
                        for (int c = 0; c < blankWordCount - 1; c++)
                        {
                            source.EncodedVector.Add((ushort)0);   // bit0=0
                        }

                        source.EncodedVector.Add(0x200);
                    }
                    else
                    {
                        // Fewer than 40 silent samples: only the leftover word is written, which
                        // is 1 when localA is 0.
                        frameHeadVec = (ushort)(1 << localA);     // 余ビット数, bit0=0
                        source.EncodedVector.Add(frameHeadVec);
                    }

                    // DecodedVector gets 256 for each silent sample, except that four fewer are
                    // added when localA is 0, while tempFrameCount still advances by the full
                    // localM.
                    for (int c = 0; c < localM - ((localA == 0) ? 4 : 0); c++)
                    {
                        source.DecodedVector.Add(256);
                    }

                    tempFrameCount += localM;

                    // The frame after the mute run supplies the new index, written with that
                    // frame's first sample as in the forced-PCM branch; localA 1 accounts for that
                    // sample.
                    selectedTableIndex = source.SelectedTableIndexArray[fc + 1];

                    // 次のフレームの先頭データと選択符号を追加
                    frameHeadVec = source.TempEncodedVector[tempFrameCount];
                    frameHeadVec <<= 5;
                    frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                    source.EncodedVector.Add(frameHeadVec);
                    source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount]);

                    tempFrameCount += 1;
                    localA = 1;
                }
                else
                {
                    // Next frame is ordinary 4-bit data. The remainder and the first samples of
                    // the next frame are packed so that its table index takes one code slot, and
                    // localA records how many of its samples were used: remainder 1 takes 0, 2
                    // takes 4, 3 takes 3, 4 takes 2, and 0 takes 1.
                    selectedTableIndex = source.SelectedTableIndexArray[fc + 1];

                    // フレーム検索フラグがオフの場合、次のフレームは４ビット区間
                    // １
                    if (localM % 5 == 1)
                    {
                        // Remainder 1: the last code and the full index share one word, and the
                        // next frame starts fresh, so localA is 0.
                        frameHeadVec = source.TempEncodedVector[tempFrameCount];
                        frameHeadVec <<= 5;
                        frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                        source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount]);

                        tempFrameCount += 1;
                        localA = 0;
                    }
                    // ２
                    else if (localM % 5 == 2)
                    {
                        frameHeadVec = source.TempEncodedVector[tempFrameCount];
                        frameHeadVec |= (ushort)(source.TempEncodedVector[tempFrameCount + 1] << 5);
                        frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 32) >> 1));
                        source.EncodedVector.Add(frameHeadVec);

                        // On the final pass, when fc is FrameCount - 2, only this first word is
                        // written, tempFrameCount moves past the two codes and localA is set to 0.
                        if (fc == source.FrameCount - 2)
                        {
                            tempFrameCount += 2;
                            localA = 0;
                            continue;
                        }

                        // Second word: index bits 1–4 in bits 0–3, code 2 in bits 5–8 and bits 0–1
                        // of code 5 in bits 4 and 9. The third word takes bits 2–3 of code 5 with
                        // codes 3 and 4, so codes 2 to 5 of the next frame are used and localA is
                        // 4.
                        secondWordVec = (ushort)((selectedTableIndex & 30) >> 1);
                        secondWordVec |= (ushort)(source.TempEncodedVector[tempFrameCount + 2] << 5);
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 5];
                        secondWordVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                        secondWordVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                        source.EncodedVector.Add(secondWordVec);
                        frameHeadVec = (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                        frameHeadVec |= (ushort)((next_frameHeadVec & 8) << 6);  // bit3 抜き出して 6 bit 左にシフト
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 3];
                        frameHeadVec |= next_frameHeadVec;
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 4];
                        frameHeadVec |= (ushort)(next_frameHeadVec << 5);
                        source.EncodedVector.Add(frameHeadVec);

                        for (int c = 0; c < 6; c++)
                        {
                            source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                        }

                        tempFrameCount += 6;
                        localA = 4;
                    }
                    // ３
                    else if (localM % 5 == 3)
                    {
                        // When the next frame is the last one and holds fewer than 3 samples, code
                        // 5 lies beyond it, so the split slot is filled from code 3 or 4, or with
                        // 0 in differential mode. Sizes 1 and 2 end the pass with continue; for
                        // any other size below 3 nothing is written and tempFrameCount does not
                        // move.
                        if (fc == source.FrameSizeArray.Count - 2 && lastFrameSize < 3)  // 最終フレーム
                        {
                            switch (lastFrameSize)
                            {
                                // Size 1: only code 3 belongs to the last frame. Outside
                                // differential mode it also fills the split slot and bits 5–8 of
                                // the third word; four samples are consumed and localA is 1.
                                case 1:
                                    frameHeadVec = source.TempEncodedVector[tempFrameCount];
                                    frameHeadVec |= (ushort)(source.TempEncodedVector[tempFrameCount + 1] << 5);
                                    frameHeadVec |= (ushort)(((source.IsDifferentialMode ? 0 : source.TempEncodedVector[tempFrameCount + 3]) & 1) << 4);
                                    frameHeadVec |= (ushort)(((source.IsDifferentialMode ? 0 : source.TempEncodedVector[tempFrameCount + 3]) & 2) << 8);
                                    source.EncodedVector.Add(frameHeadVec);
                                    next_frameHeadVec = (ushort)(((source.IsDifferentialMode ? 0 : source.TempEncodedVector[tempFrameCount + 3]) & 4) << 2);
                                    next_frameHeadVec |= (ushort)(((source.IsDifferentialMode ? 0 : source.TempEncodedVector[tempFrameCount + 3]) & 8) << 6);
                                    frameHeadVec = source.TempEncodedVector[tempFrameCount + 2];
                                    frameHeadVec = (ushort)(frameHeadVec << 5 | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                                    source.EncodedVector.Add(frameHeadVec);
                                    frameHeadVec = source.TempEncodedVector[tempFrameCount + 3];
                                    next_frameHeadVec |= frameHeadVec;
                                    next_frameHeadVec |= (ushort)((source.IsDifferentialMode ? 0 : source.TempEncodedVector[tempFrameCount + 3]) << 5);
                                    source.EncodedVector.Add(next_frameHeadVec);

                                    for (int c = 0; c < 4; c++)
                                    {
                                        source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                                    }

                                    tempFrameCount += 4;
                                    localA = 1;
                                    continue;

                                // Size 2: codes 3 and 4 fill the third word and code 4, or 0 in
                                // differential mode, fills the split slot; five samples are
                                // consumed and localA is 2.
                                case 2:
                                    frameHeadVec = source.TempEncodedVector[tempFrameCount];
                                    frameHeadVec |= (ushort)(source.TempEncodedVector[tempFrameCount + 1] << 5);
                                    frameHeadVec |= (ushort)(((source.IsDifferentialMode ? 0 : source.TempEncodedVector[tempFrameCount + 4]) & 1) << 4);
                                    frameHeadVec |= (ushort)(((source.IsDifferentialMode ? 0 : source.TempEncodedVector[tempFrameCount + 4]) & 2) << 8);
                                    source.EncodedVector.Add(frameHeadVec);
                                    next_frameHeadVec = (ushort)(((source.IsDifferentialMode ? 0 : source.TempEncodedVector[tempFrameCount + 4]) & 4) << 2);
                                    next_frameHeadVec |= (ushort)(((source.IsDifferentialMode ? 0 : source.TempEncodedVector[tempFrameCount + 4]) & 8) << 6);
                                    frameHeadVec = source.TempEncodedVector[tempFrameCount + 2];
                                    frameHeadVec = (ushort)(frameHeadVec << 5 | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                                    source.EncodedVector.Add(frameHeadVec);
                                    frameHeadVec = source.TempEncodedVector[tempFrameCount + 3];
                                    next_frameHeadVec |= frameHeadVec;
                                    frameHeadVec = source.TempEncodedVector[tempFrameCount + 4];
                                    next_frameHeadVec |= (ushort)(frameHeadVec << 5);
                                    source.EncodedVector.Add(next_frameHeadVec);

                                    for (int c = 0; c < 5; c++)
                                    {
                                        source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                                    }

                                    tempFrameCount += 5;
                                    localA = 2;
                                    continue;

                                default:
                                    continue;
                            }
                        }

                        // Remainder 3: codes 0–1 with the low bits of code 5, then code 2 with the
                        // full index, then codes 3–4 with the high bits of code 5. Codes 3, 4 and
                        // 5 come from the next frame, so localA is 3.
                        frameHeadVec = source.TempEncodedVector[tempFrameCount];
                        frameHeadVec |= (ushort)(source.TempEncodedVector[tempFrameCount + 1] << 5);
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 5];
                        next_frameHeadVec &= 0xF;  // 下位 4bit 抜き出し
                        frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                        frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                        source.EncodedVector.Add(frameHeadVec);
                        secondWordVec = (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                        secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);  // bit3 抜き出して 6 bit 左にシフト
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 2];
                        frameHeadVec = (ushort)((next_frameHeadVec << 5) | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 3];
                        secondWordVec |= next_frameHeadVec;
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 4];
                        secondWordVec |= (ushort)(next_frameHeadVec << 5);
                        source.EncodedVector.Add(secondWordVec);

                        for (int c = 0; c < 6; c++)
                        {
                            source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                        }

                        tempFrameCount += 6;
                        localA = 3;
                    }
                    // ４
                    else if (localM % 5 == 4)
                    {
                        // If the last frame holds fewer than 2 samples, code 5 is replaced by code
                        // 4, or by 0 in differential mode, and only five samples are consumed, one
                        // of them from the last frame.
                        if (fc == source.FrameSizeArray.Count - 2 && lastFrameSize < 2)  // 最終フレーム
                        {
                            frameHeadVec = source.TempEncodedVector[tempFrameCount];
                            frameHeadVec |= (ushort)(source.TempEncodedVector[tempFrameCount + 1] << 5);
                            next_frameHeadVec = (ushort)(source.IsDifferentialMode ? 0 : source.TempEncodedVector[tempFrameCount + 4]);
                            frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                            frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                            source.EncodedVector.Add(frameHeadVec);
                            secondWordVec = (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                            secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);  // bit3 抜き出して 6 bit 左にシフト
                            frameHeadVec = source.TempEncodedVector[tempFrameCount + 2];
                            frameHeadVec |= (ushort)(source.TempEncodedVector[tempFrameCount + 3] << 5);
                            frameHeadVec = (ushort)(frameHeadVec | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 32) >> 1));
                            source.EncodedVector.Add(frameHeadVec);
                            secondWordVec |= (ushort)((selectedTableIndex & 30) >> 1);
                            next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 4];
                            secondWordVec |= (ushort)(next_frameHeadVec << 5);
                            source.EncodedVector.Add(secondWordVec);

                            for (int c = 0; c < 5; c++)
                            {
                                source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                            }

                            tempFrameCount += 5;
                            localA = 1;
                        }
                        else
                        {
                            // Remainder 4: codes 0–1 with the low bits of code 5, codes 2–3 with
                            // index bits 0 and 5, then index bits 1–4, the high bits of code 5 and
                            // code 4. Codes 4 and 5 come from the next frame, so localA is 2.
                            frameHeadVec = source.TempEncodedVector[tempFrameCount];
                            frameHeadVec |= (ushort)(source.TempEncodedVector[tempFrameCount + 1] << 5);
                            next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 5];
                            next_frameHeadVec &= 0xF;  // 下位 4bit 抜き出し
                            frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                            frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                            source.EncodedVector.Add(frameHeadVec);
                            secondWordVec = (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                            secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);  // bit3 抜き出して 6 bit 左にシフト
                            frameHeadVec = source.TempEncodedVector[tempFrameCount + 2];
                            next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 3];
                            frameHeadVec |= (ushort)(next_frameHeadVec << 5);
                            frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 32) >> 1));
                            source.EncodedVector.Add(frameHeadVec);
                            secondWordVec |= (ushort)((selectedTableIndex & 30) >> 1);
                            next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 4];
                            secondWordVec |= (ushort)(next_frameHeadVec << 5);
                            source.EncodedVector.Add(secondWordVec);

                            for (int c = 0; c < 6; c++)
                            {
                                source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                            }

                            tempFrameCount += 6;
                            localA = 2;
                        }
                    }
                    // ５
                    else
                    {
                        // Remainder 0: the index word carries the next frame's first code, so
                        // localA is 1.
                        frameHeadVec = source.TempEncodedVector[tempFrameCount];
                        frameHeadVec <<= 5;
                        frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                        source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount]);

                        tempFrameCount += 1;
                        localA = 1;
                    }
                }
            }

            // The last frame is written after the loop with no following index: localA is
            // subtracted, whole groups are written, and localA is then reused as the count left
            // over (0–4). Example: size 32 with localA 3 gives 29, that is five groups and a
            // leftover of 4.
            localM = source.FrameSizeArray[source.FrameCount - 1] - localA;
            localA = localM % 5;
            localM -= localA;

            // localMは5の倍数のときは変換する
            for (int fc = 0; fc < localM; )
            {
                // Cancel
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                // Same five-code, two-word packing as in the main loop.
                frameHeadVec = source.TempEncodedVector[tempFrameCount];
                next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 1];
                frameHeadVec |= (ushort)(next_frameHeadVec << 5);

                secondWordVec = source.TempEncodedVector[tempFrameCount + 2];
                next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 3];
                secondWordVec |= (ushort)(next_frameHeadVec << 5);
                next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 4];
                frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                secondWordVec |= (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);   // bit3 抜き出して 6 bit 左にシフト

                source.EncodedVector.Add(frameHeadVec);
                source.EncodedVector.Add(secondWordVec);

                for (int c = 0; c < 5; c++)
                {
                    source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                }

                fc += 5;
                tempFrameCount += 5;
            }

            // EDを付加する
            if (localA == 0)
            {
                // The closing sequence depends on the leftover count and on how much shorter the
                // last frame is than FrameSize. It writes the last selectedTableIndex again, fills
                // unused code slots with 0 in differential mode or a repeated code otherwise, and
                // each path ends with the word 0x108.
                if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize)
                {
                    // No codes left: for a full frame, or one short by one, a single word carries
                    // the index with the final entry of TempEncodedVector, or 0 in differential
                    // mode, in bits 5–8. Short by two uses the two-word split index; any other
                    // size writes only 0x108.
                    frameHeadVec = source.IsDifferentialMode ? (ushort)0 : source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                    frameHeadVec <<= 5;
                    frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                    source.EncodedVector.Add(frameHeadVec);
                }
                else if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize - 1)
                {
                    frameHeadVec = source.IsDifferentialMode ? (ushort)0 : source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                    frameHeadVec <<= 5;
                    frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                    source.EncodedVector.Add(frameHeadVec);
                }
                else if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize - 2)
                {
                    frameHeadVec = source.IsDifferentialMode ? (ushort)0 : source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                    // The padding code is copied so that it fills both code slots of the first
                    // word.
                    next_frameHeadVec = frameHeadVec;
                    frameHeadVec |= (ushort)(next_frameHeadVec << 5);
                    frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 32) >> 1));
                    source.EncodedVector.Add(frameHeadVec);
                    next_frameHeadVec = source.IsDifferentialMode ? (ushort)0 : source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                    frameHeadVec = (ushort)((next_frameHeadVec << 5) | ((selectedTableIndex & 30) >> 1));
                    source.EncodedVector.Add(frameHeadVec);
                }
                // No DecodedVector entries are added on this path because no code is consumed.
                frameHeadVec = 0x108;
                source.EncodedVector.Add(frameHeadVec);
            }
            else if (localA % 2 == 0)
            {
                // Leftover 2 or 4: codes 0 and 1 are packed into one word first, and the cases
                // below decide where the index goes.
                frameHeadVec = source.TempEncodedVector[tempFrameCount];
                next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 1];
                frameHeadVec |= (ushort)(next_frameHeadVec << 5);

                // 余りは偶数
                if (localA == 2)
                {
                    // Full-size last frame: index bits 0 and 5 go into the code word, and bits 1–4
                    // into a following word with the padding code in bits 5–8.
                    if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize)
                    {
                        frameHeadVec = (ushort)(frameHeadVec | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 32) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                        frameHeadVec = source.IsDifferentialMode ? (ushort)0 : source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                        frameHeadVec = (ushort)((frameHeadVec << 5) | ((selectedTableIndex & 30) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                    }
                    else if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize - 1)
                    {
                        // Short by one: the code word is written unchanged and the full index
                        // follows in its own word with the padding code.
                        source.EncodedVector.Add(frameHeadVec);
                        frameHeadVec = source.IsDifferentialMode ? (ushort)0 : source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                        frameHeadVec = (ushort)((frameHeadVec << 5) | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                    }
                    else if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize - 2)
                    {
                        // Short by two: code 1, or 0 in differential mode, is reused as padding;
                        // it fills the split slot of the code word and both code slots of the next
                        // word, whose index bits 1–4 then go to a third word.
                        if (source.IsDifferentialMode)
                        {
                            next_frameHeadVec = 0;
                        }

                        frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                        frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト

                        source.EncodedVector.Add(frameHeadVec);

                        frameHeadVec = source.IsDifferentialMode ? (ushort)0 : next_frameHeadVec;
                        frameHeadVec |= (ushort)(frameHeadVec << 5);
                        frameHeadVec = (ushort)(frameHeadVec | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 32) >> 1));
                        source.EncodedVector.Add(frameHeadVec);

                        frameHeadVec = source.IsDifferentialMode ? (ushort)0 : next_frameHeadVec;
                        frameHeadVec = (ushort)((frameHeadVec << 5) | ((selectedTableIndex & 30) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                    }
                    else
                    {
                        // Other sizes: only the code word is written, with no index.
                        source.EncodedVector.Add(frameHeadVec);
                    }

                    frameHeadVec = 0x108;
                    source.EncodedVector.Add(frameHeadVec);

                    // Exactly the two leftover codes are copied to DecodedVector, whichever layout
                    // was chosen.
                    for (int c = 0; c < 2; c++)
                    {
                        source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                    }
                }
                else
                {
                    // Leftover 4: codes 2 and 3 form the second word, and the padding is the final
                    // entry of TempEncodedVector, or 0 in differential mode, spread into the split
                    // slots.
                    secondWordVec = source.TempEncodedVector[tempFrameCount + 2];
                    next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 3];
                    secondWordVec = (ushort)(secondWordVec | (next_frameHeadVec << 5));

                    // Full-size last frame: the padding fills only bits 4 and 9 of the first word,
                    // the second word takes index bits 0 and 5, and a third word holds index bits
                    // 1–4 with the padding in bits 5–8.
                    if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize)
                    {
                        next_frameHeadVec = (ushort)(source.IsDifferentialMode ? 0 : source.TempEncodedVector[source.TempEncodedVector.Count - 1]);
                        frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                        frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                        source.EncodedVector.Add(frameHeadVec);
                        secondWordVec = (ushort)(secondWordVec | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 32) >> 1));
                        source.EncodedVector.Add(secondWordVec);
                        next_frameHeadVec = source.IsDifferentialMode ? (ushort)0 : source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                        frameHeadVec = (ushort)((next_frameHeadVec << 5) | (selectedTableIndex & 30) >> 1);
                        source.EncodedVector.Add(frameHeadVec);
                    }
                    else if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize - 1)
                    {
                        // Short by one: the padding fills all four split bits of the pair, and the
                        // full index follows in a third word with the padding in bits 5–8.
                        next_frameHeadVec = (ushort)(source.IsDifferentialMode ? 0 : source.TempEncodedVector[source.TempEncodedVector.Count - 1]);
                        frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                        frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                        secondWordVec |= (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                        secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);   // bit3 抜き出して 6 bit 左にシフト
                        source.EncodedVector.Add(frameHeadVec);
                        source.EncodedVector.Add(secondWordVec);
                        frameHeadVec = (ushort)((next_frameHeadVec << 5) | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                    }
                    else if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize - 2)
                    {
                        // Short by two uses the same three-word layout as short by one.
                        next_frameHeadVec = (ushort)(source.IsDifferentialMode ? 0 : source.TempEncodedVector[source.TempEncodedVector.Count - 1]);
                        frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                        frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                        secondWordVec |= (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                        secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);   // bit3 抜き出して 6 bit 左にシフト
                        source.EncodedVector.Add(frameHeadVec);
                        source.EncodedVector.Add(secondWordVec);
                        frameHeadVec = (ushort)((next_frameHeadVec << 5) | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                    }
                    else if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize - 3)
                    {
                        // Short by three: after the padded pair, outside differential mode the
                        // padding fills both code slots of a word that also takes index bits 0 and
                        // 5, and a fourth word carries bits 1–4 with the padding again.
                        next_frameHeadVec = (ushort)(source.IsDifferentialMode ? 0 : source.TempEncodedVector[source.TempEncodedVector.Count - 1]);
                        frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                        frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                        secondWordVec |= (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                        secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);   // bit3 抜き出して 6 bit 左にシフト
                        source.EncodedVector.Add(frameHeadVec);
                        source.EncodedVector.Add(secondWordVec);

                        if (!source.IsDifferentialMode)
                        {
                            frameHeadVec = next_frameHeadVec;
                            frameHeadVec |= (ushort)(next_frameHeadVec << 5);
                        }
                        frameHeadVec = (ushort)(frameHeadVec | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 32) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                        frameHeadVec = (ushort)((next_frameHeadVec << 5) | ((selectedTableIndex & 30) >> 1));
                        source.EncodedVector.Add(frameHeadVec);
                    }
                    else
                    {
                        // Other sizes: outside differential mode the split slots take code 3, so
                        // the fourth leftover code also serves as padding; no index is written.
                        if (!source.IsDifferentialMode)
                        {
                            frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                            frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                            secondWordVec |= (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                            secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);   // bit3 抜き出して 6 bit 左にシフト
                        }
                        source.EncodedVector.Add(frameHeadVec);
                        source.EncodedVector.Add(secondWordVec);
                    }

                    // The four leftover samples are copied to DecodedVector before the end word.
                    for (int c = 0; c < 4; c++)
                    {
                        source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                    }

                    frameHeadVec = 0x108;
                    source.EncodedVector.Add(frameHeadVec);
                }
            }
            else if (localA == 1)
            {
                // Leftover 1: outside differential mode the single code is reused to fill empty
                // code slots, and 0 is used in its place in differential mode.
                frameHeadVec = source.TempEncodedVector[tempFrameCount];
                if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize)
                {
                    // Full size: the code goes in bits 5–8 beside the full index in one word.
                    frameHeadVec <<= 5;
                    frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                    source.EncodedVector.Add(frameHeadVec);
                }
                else if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize - 1)
                {
                    // Short by one: the index is split over two words, with the code repeated in
                    // both slots of the first word when not differential.
                    if (!source.IsDifferentialMode)
                    {
                        frameHeadVec |= (ushort)(frameHeadVec << 5);
                    }
                    frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 32) >> 1));
                    source.EncodedVector.Add(frameHeadVec);
                    frameHeadVec = source.IsDifferentialMode ? (ushort)0 : source.TempEncodedVector[tempFrameCount];
                    frameHeadVec = (ushort)((frameHeadVec << 5) | ((selectedTableIndex & 30) >> 1));
                    source.EncodedVector.Add(frameHeadVec);
                }
                else if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize - 2)
                {
                    // Short by two: the code word comes first, then the full index with the code,
                    // or 0, in bits 5–8.
                    if (!source.IsDifferentialMode)
                    {
                        frameHeadVec |= (ushort)(frameHeadVec << 5);
                    }
                    source.EncodedVector.Add(frameHeadVec);
                    frameHeadVec = source.IsDifferentialMode ? (ushort)0 : source.TempEncodedVector[tempFrameCount];
                    frameHeadVec = (ushort)((frameHeadVec << 5) | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                    source.EncodedVector.Add(frameHeadVec);
                }
                else if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize - 3)
                {
                    // Short by three: the code also fills split bits 4 and 9 of the first word,
                    // even in differential mode, and a two-word split index follows.
                    next_frameHeadVec = frameHeadVec;
                    if (!source.IsDifferentialMode)
                    {
                        frameHeadVec |= (ushort)(frameHeadVec << 5);
                    }
                    frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                    frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                    source.EncodedVector.Add(frameHeadVec);
                    if (!source.IsDifferentialMode)
                    {
                        frameHeadVec = next_frameHeadVec;
                        frameHeadVec |= (ushort)(frameHeadVec << 5);
                    }
                    else
                    {
                        frameHeadVec = 0;
                    }
                    frameHeadVec = (ushort)(frameHeadVec | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 32) >> 1));
                    source.EncodedVector.Add(frameHeadVec);
                    frameHeadVec = source.IsDifferentialMode ? (ushort)0 : next_frameHeadVec;
                    frameHeadVec = (ushort)((frameHeadVec << 5) | ((selectedTableIndex & 30) >> 1));
                    source.EncodedVector.Add(frameHeadVec);
                }
                else
                {
                    // Other sizes: just the code word, with the code repeated in bits 5–8 unless
                    // differential.
                    if (!source.IsDifferentialMode)
                    {
                        frameHeadVec |= (ushort)(frameHeadVec << 5);
                    }
                    source.EncodedVector.Add(frameHeadVec);
                }

                frameHeadVec = 0x108;
                source.EncodedVector.Add(frameHeadVec);
                // Only the one leftover sample is copied to DecodedVector.
                source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount]);
            }
            else
            {
                // Leftover 3: codes 0 and 1 form the first word, and code 2 is the third leftover
                // placed by the cases below.
                frameHeadVec = source.TempEncodedVector[tempFrameCount];
                next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 1];
                frameHeadVec |= (ushort)(next_frameHeadVec << 5);

                // Full size: code 2 sits in bits 5–8 beside the full index in a second word.
                if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize)
                {
                    source.EncodedVector.Add(frameHeadVec);

                    frameHeadVec = source.TempEncodedVector[tempFrameCount + 2];
                    frameHeadVec <<= 5;
                    frameHeadVec |= (ushort)(((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                    source.EncodedVector.Add(frameHeadVec);
                }
                else if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize - 1)
                {
                    // Short by one: outside differential mode code 2 fills both code slots of the
                    // second word and serves as padding; in differential mode it fills only bits
                    // 0–3 and the padding is 0. Index bits 0 and 5 join the second word, and a
                    // third word holds bits 1–4, the padding in bits 5–8 and its bits 2–3 in bits
                    // 4 and 9.
                    if (!source.IsDifferentialMode)
                    {
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 2];
                        secondWordVec = next_frameHeadVec;
                        secondWordVec |= (ushort)(next_frameHeadVec << 5);
                    }
                    else
                    {
                        secondWordVec = source.TempEncodedVector[tempFrameCount + 2];
                        next_frameHeadVec = 0;
                    }

                    frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                    frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                    source.EncodedVector.Add(frameHeadVec);

                    secondWordVec = (ushort)(secondWordVec | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 32) >> 1));
                    source.EncodedVector.Add(secondWordVec);

                    frameHeadVec = (ushort)((next_frameHeadVec << 5) | ((selectedTableIndex & 30) >> 1));
                    frameHeadVec |= (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                    frameHeadVec |= (ushort)((next_frameHeadVec & 8) << 6);   // bit3 抜き出して 6 bit 左にシフト
                    source.EncodedVector.Add(frameHeadVec);
                }
                else if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize - 2)
                {
                    // Short by two: same padding choice, but all four split bits go into the first
                    // two words and the full index follows in a third word.
                    if (!source.IsDifferentialMode)
                    {
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 2];
                        secondWordVec = next_frameHeadVec;
                        secondWordVec |= (ushort)(next_frameHeadVec << 5);
                    }
                    else
                    {
                        secondWordVec = source.TempEncodedVector[tempFrameCount + 2];
                        next_frameHeadVec = 0;
                    }

                    frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                    frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                    source.EncodedVector.Add(frameHeadVec);
                    secondWordVec |= (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                    secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);   // bit3 抜き出して 6 bit 左にシフト
                    source.EncodedVector.Add(secondWordVec);

                    frameHeadVec = (ushort)((next_frameHeadVec << 5) | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                    source.EncodedVector.Add(frameHeadVec);
                }
                else if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize - 3)
                {
                    // Short by three is laid out exactly as short by two.
                    if (!source.IsDifferentialMode)
                    {
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 2];
                        secondWordVec = next_frameHeadVec;
                        secondWordVec |= (ushort)(next_frameHeadVec << 5);
                    }
                    else
                    {
                        secondWordVec = source.TempEncodedVector[tempFrameCount + 2];
                        next_frameHeadVec = 0;
                    }

                    frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                    frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                    source.EncodedVector.Add(frameHeadVec);
                    secondWordVec |= (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                    secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);   // bit3 抜き出して 6 bit 左にシフト
                    source.EncodedVector.Add(secondWordVec);

                    frameHeadVec = (ushort)((next_frameHeadVec << 5) | ((selectedTableIndex & 1) << 9) | ((selectedTableIndex & 62) >> 1));
                    source.EncodedVector.Add(frameHeadVec);
                }
                else
                {
                    // Other sizes: two words only, with code 2 as padding outside differential
                    // mode and no index.
                    if (!source.IsDifferentialMode)
                    {
                        next_frameHeadVec = source.TempEncodedVector[tempFrameCount + 2];
                        secondWordVec = next_frameHeadVec;
                        secondWordVec |= (ushort)(next_frameHeadVec << 5);
                        frameHeadVec |= (ushort)((next_frameHeadVec & 1) << 4);  // bit0 抜き出して 4 bit 左にシフト
                        frameHeadVec |= (ushort)((next_frameHeadVec & 2) << 8);  // bit1 抜き出して 8 bit 左にシフト
                        secondWordVec |= (ushort)((next_frameHeadVec & 4) << 2);   // bit2 抜き出して 2 bit 左にシフト
                        secondWordVec |= (ushort)((next_frameHeadVec & 8) << 6);   // bit3 抜き出して 6 bit 左にシフト
                    }
                    else
                    {
                        secondWordVec = source.TempEncodedVector[tempFrameCount + 2];
                    }

                    source.EncodedVector.Add(frameHeadVec);
                    source.EncodedVector.Add(secondWordVec);
                }

                // The three leftover samples are copied to DecodedVector before the end word.
                for (int c = 0; c < 3; c++)
                {
                    source.DecodedVector.Add(source.TempDecodedVector[tempFrameCount + c]);
                }

                frameHeadVec = 0x108;
                source.EncodedVector.Add(frameHeadVec);
            }

            // The method only returns true; cancellation leaves by exception instead, possibly
            // after part of EncodedVector and DecodedVector has already been written.
            return true;
        }
    }
}
