/*
 * Turns the per-sample codes, decoded values, QIO flags and frame tables held in source into
 * ushort words appended to source.EncodedVector, and appends the reconstructed samples to
 * source.DecodedVector. It first picks frames to be written straight from PCM9bitVector, walking
 * FrameInfoArraySortedByEE under a per-frame QIO budget. It then writes one header word and walks
 * the frames before the last: four-sample steps pack two five-bit fields per word, and frame
 * boundaries emit a word carrying the next frame's table index, in a mute-run, forced-PCM or
 * ordinary layout. qio_Count carries pending QIO markers across steps and frames, and Encodedcount
 * tells the next frame how many of its samples the boundary already wrote. The final frame is
 * handled after the loop and closed with 0x0210, and the return value reports whether qio_Count
 * ended at zero.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Encode.NY4
{
    /// <summary>
    /// Declares no fields of its own: all working state of a call lives in the locals of Synthesize
    /// and in the lists of the source object passed in, so the order of calls on one instance does
    /// not matter to this class.
    /// </summary>
    class Synthesize5BitWithQIO : AbstractSynthesize
    {
        /// <summary>
        /// This method only appends to source.EncodedVector and source.DecodedVector, so anything
        /// they already held stays ahead of the header word. It returns true when qio_Count ends at
        /// exactly zero and false for any other value, positive or negative.
        /// </summary>
        internal override bool Synthesize(
            CNY4CBR_4BitDND_5BitDND_Mute_PCM source,
            bool bInterpolation,
            IOutputStreamProvider outputStreamProvider,
            CancellationToken cancellationToken)
        {
            // Samples of the current frame still to be written, that is its size minus
            // Encodedcount. The mute-run and forced-PCM paths reuse it as the length of the run or
            // block they write, and the tail reuses it for the final frame.
            int count;
            // Set at each boundary from SelectedTableIndexArray[dwFrameIndex + 1]; only its low
            // five bits are ever written. The tail after the main loop reuses whatever value the
            // last boundary left here, so it belongs to the final frame.
            int nextTableIndex = -1;
            // Frame index the forced-PCM branch waits for. While it is -1 that branch can never
            // match, because it is compared with dwFrameIndex + 1, which is at least 1.
            int forcedToPCMNextTableIndex = -1;
            ushort temp;
            // Cursor into FrameInfoArraySortedByEE. The for header and both inner skip loops
            // advance it, so one outer pass can consume several sorted entries while selecting at
            // most one frame.
            int FrameInfoArraySortedByEEcount = 0;
            // Counts outer selection passes. It caps how many passes run, not how many frames end
            // up in the list, because a pass can end without adding one.
            int encodeFrameCount;
            int QIOCountMax;
            int forcedToPCMNum = 0;
            // QIOs above QIOCountMax, carried from one sorted entry to the next during selection.
            // It only becomes nonzero when a frame's count plus the carry exceeds the budget, and
            // it blocks the next candidate even if that one has no QIOs.
            short QIOCountOver = 0;
            // Offset inside the current frame, advanced by the samples each four-sample step
            // consumed. After the step loop, count - dwPos is what the boundary still has to
            // write.
            int dwPos;
            // Frame indices chosen for the forced-PCM branch. The selection loop fills it and it
            // is sorted before the main loop reads it through forcedToPCMNum.
            List<int> forcedToPCMFrameIndexList = new List<int>();

            // The dump is produced before any word is written, so it sees source exactly as the
            // caller passed it in.
            if (source.OutputDumpLogFile)
            {
                OutputDumpLogFile(
                    source,
                    true,
                    BitType.Bit5,
                    outputStreamProvider);
            }

            forcedToPCMFrameIndexList.Clear();
            // QIO 分均等（フレームの QIO 数の合計がフレームのサンプル数の 33% を超えたらダメ。）
            QIOCountMax = (short)(source.FrameSize / 3);

            // Selection takes candidates in the order of FrameInfoArraySortedByEE and ends after
            // ForcedToPCMFrameCount passes or when the array runs out. A frame is kept only when
            // its QIOCountInFrameArray entry is zero and no overflow is being carried, so this
            // loop never chooses a frame that has QIOs.
            for (encodeFrameCount = 0; encodeFrameCount < source.ForcedToPCMFrameCount
                && FrameInfoArraySortedByEEcount < source.FrameInfoArraySortedByEE.Count;
                FrameInfoArraySortedByEEcount++, encodeFrameCount++)
            {
                // Cancellation is polled in most loops of the method, down to per-sample ones, and
                // always surfaces as a FaultException carrying CANCEL_ENCODING. Words and samples
                // already added to EncodedVector and DecodedVector stay there when it is thrown.
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                FrameInfo info = source.FrameInfoArraySortedByEE[FrameInfoArraySortedByEEcount];

                // Frames 0, FrameCount - 1 and FrameCount - 2 are passed over. The loop steps
                // through consecutive sorted entries until it reaches another frame or the array
                // ends.
                while (info.FrameIndex == 0
                    || info.FrameIndex == source.FrameCount - 1
                    || info.FrameIndex == source.FrameCount - 2)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    FrameInfoArraySortedByEEcount++;

                    // Running off the end only leaves this inner loop; the check right after it
                    // then ends the whole selection.
                    if (FrameInfoArraySortedByEEcount >= source.FrameInfoArraySortedByEE.Count)
                    {
                        break;
                    }

                    info = source.FrameInfoArraySortedByEE[FrameInfoArraySortedByEEcount];
                }

                if (FrameInfoArraySortedByEEcount >= source.FrameInfoArraySortedByEE.Count)
                {
                    break;
                }

                // Looked up by the candidate's FrameIndex, not by its sorted position, because
                // QIOCountInFrameArray is indexed by frame.
                short nextDecodeQIOshuru = source.QIOCountInFrameArray[info.FrameIndex];

                // QIOの数がすでに合格してたらloopから出る
                while (nextDecodeQIOshuru != 0 || QIOCountOver != 0)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    // 前のフレームからオーバーフローした QIO カウントを、今処理しているフレームの QIO カウントと置換する。
                    if ((nextDecodeQIOshuru + QIOCountOver) - QIOCountMax > 0)
                    {
                        // Only the excess is carried. A frame with 4 QIOs on a carry of 9, against
                        // a budget of 10, gives 4 + 9 - 10 = 3.
                        QIOCountOver = (short)((nextDecodeQIOshuru + QIOCountOver) - QIOCountMax);
                    }
                    else
                    {
                        QIOCountOver = 0;
                    }

                    // Each skipped candidate is consumed here; the for header consumes the one
                    // that is finally kept.
                    FrameInfoArraySortedByEEcount++;

                    if (FrameInfoArraySortedByEEcount >= source.FrameInfoArraySortedByEE.Count)
                    {
                        break;
                    }

                    info = source.FrameInfoArraySortedByEE[FrameInfoArraySortedByEEcount];

                    nextDecodeQIOshuru = source.QIOCountInFrameArray[info.FrameIndex];
                }

                // The skip loop ran out of entries, so no candidate is left and selection stops
                // without adding one.
                if (FrameInfoArraySortedByEEcount >= source.FrameInfoArraySortedByEE.Count)
                {
                    break;
                }

                // The first and last frames are left out here again, because the skip loop above
                // may stop on them.
                if (info.FrameIndex != 0 && info.FrameIndex < source.FrameCount - 1)
                {
                    // 最終フレームではない
                    // リストに追加
                    forcedToPCMFrameIndexList.Add(info.FrameIndex);
                }
            }

            // ソート
            if (0 != source.ForcedToPCMFrameCount)
            {
                // Ascending order lets the main loop, which visits frames by increasing index,
                // match forced frames with a single forward cursor instead of searching the list.
                if (forcedToPCMFrameIndexList.Count != 0)
                {
                    forcedToPCMFrameIndexList.Sort((x, y) =>
                    {
                        return x.CompareTo(y);
                    });
                    // The cursor starts on the smallest chosen frame. If no frame was chosen it
                    // stays -1, and the forced-PCM branch never runs.
                    forcedToPCMNextTableIndex = forcedToPCMFrameIndexList[forcedToPCMNum];
                }
            }

            // 1バイト目を作る
            temp = (ushort)((source.IsDifferentialMode) ? 0x180U : 0x80U);

            // Header word: 0x180 in differential mode or 0x80 otherwise, plus 0x40 for 64-sample
            // frames, 0x20 for interpolation, and the first frame's table index in the low five
            // bits. A frame size of 0x20, or any other value, adds nothing here. Example:
            // differential mode, 64-sample frames, interpolation on and index 7 give 0x180 | 0x40
            // | 0x20 | 7 = 0x1E7.
            switch (source.FrameSize)
            {
                case 0x20:
                    break;
                case 0x40:
                {
                    temp |= 0x40;
                    break;
                }
            }
            // 3: bInterpolation
            if (bInterpolation)
            {
                temp |= 0x20;
            }

            // Only the low five bits of the first frame's index fit in the header; an index of 35
            // would be written as 3.
            int index = source.SelectedTableIndexArray[0];
            // 4
            temp |= (ushort)(index & 31);
            // 書き込む
            source.EncodedVector.Add(temp);

            // Absolute sample position, used for TempEncodedVector, TempDecodedVector, QIOVector
            // and PCM9bitVector alike. The main loop's branches advance it by the number of
            // samples they consumed, so all four sequences stay aligned.
            int dwPosition = 0;
            // Samples of the current frame that the previous boundary already wrote. A boundary
            // sets it to the samples it consumed minus those left in its own frame. For example,
            // consuming 4 with 1 left gives 3, so the next frame's count starts 3 lower.
            int Encodedcount = 0;
            // Size of the last frame. The ordinary boundary in front of the final frame uses it to
            // write exactly that frame's samples when the frame is short, and the tail reads the
            // size again itself.
            int lastFrameSize = source.FrameSizeArray[source.FrameSizeArray.Count - 1];

            // レジスタ bit6 和音フラグ
            bool bDifferentialRegister_6 = false;

            // レジスタ bit7 ミュートフラグ
            bool bDifferentialRegister_7 = false;

            // 前回のレジスタ bit7 ミュートフラグ
            bool bDifferentialRegister_7_Next = false;

            // QIOカウンタ
            int qio_Count = 0;

            // encode 時はすべてのフレームが対象だから、全てのフレームをループしていく
            // 計算量が大きなループ
            for (int dwFrameIndex = 0; dwFrameIndex < source.FrameCount - 1; dwFrameIndex++)
            {
                // Frames are visited in index order, but the mute-run and forced-PCM branches can
                // move dwFrameIndex forward inside the body. The frames they cover are never
                // visited as the current frame.
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                // full sample の書くフレームの残りのサンプル数を取得する。
                // COUNT = FRAME_SIZE - COUNT
                count = source.FrameSizeArray[dwFrameIndex] - Encodedcount;

                // 1フレームあたりのサンプル数がある限りループ
                dwPos = 0;
                // Each pass writes two words, each with a low field and a field shifted up five
                // bits. A field holding the marker 0x10 carries no sample, so a pass consumes 2 to
                // 4 samples, counted in diff. Passes run only while four samples remain, which
                // leaves 0 to 3 for the boundary.
                while (dwPos + 4 <= count)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    // Scans the step's first three samples. Each QIO raises qio_Count and picks a
                    // word for the marker. Offsets 0 and 1 set register 6 (first word) unless the
                    // previous step ended with register 7. Offset 2 sets register 7 (second word)
                    // unless register 6 is already set.
                    for (int m = 0; m < 3; m++)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }

                        if (source.voiceData.QIOVector[dwPosition + dwPos + m])
                        {
                            // QIO である
                            qio_Count++;

                            // 現在のサンプルがミュートフラグの場合、現在のサンプルをミュートにする
                            // 現在のサンプルが和音フラグの場合、現在のサンプルを和音にする
                            if (m == 0 || m == 1)
                            {
                                // When register 7 is carried over from the previous step, register
                                // 6 stays clear, so the fallback below steers the marker to the
                                // second word again.
                                bDifferentialRegister_6 = !bDifferentialRegister_7_Next;
                            }
                            else if (m == 2)
                            {
                                bDifferentialRegister_7 = !bDifferentialRegister_6;
                            }
                        }
                    }

                    // サンプルは ”QIO” であり、
                    // 現在のフラグが和音でもミュートでもなくて、
                    // 前サンプルも和音でもミュートでもなかったら、和音にするので、bDifferentialRegister_6 を true にし、bDifferentialRegister_7 を false にする
                    if (qio_Count > 0
                        && !bDifferentialRegister_6
                        && !bDifferentialRegister_7
                        && !bDifferentialRegister_7_Next)
                    {
                        bDifferentialRegister_6 = true;
                        bDifferentialRegister_7 = false;
                    }
                    // サンプルは”QIO”であり、
                    // 現在のフラグが和音でもミュートでもなくて、
                    // 前サンプルがミュートだったら、和音にするので、bDifferentialRegister_6 を false にし、bDifferentialRegister_7 を true にする
                    else if ((qio_Count > 0
                        && !bDifferentialRegister_6
                        && !bDifferentialRegister_7)
                        && bDifferentialRegister_7_Next)
                    {
                        bDifferentialRegister_6 = false;
                        bDifferentialRegister_7 = true;
                    }

                    // diff counts the samples this step consumes and is also the offset of the
                    // next code to read.
                    int diff = 0;

                    // The marker spends one pending QIO and takes the first field. The code at
                    // offset 0 is not skipped; it moves into the second field instead.
                    if (qio_Count > 0 && bDifferentialRegister_6)
                    {
                        // 和音
                        temp = 0x0010;
                        qio_Count--;
                    }
                    else
                    {
                        // Before the code is written, a QIO at offset 3, just past the three
                        // scanned above, is counted ahead, unless register 7 has already claimed a
                        // marker for this step.
                        if (!bDifferentialRegister_7
                            && source.voiceData.QIOVector[dwPosition + dwPos + diff + 3])
                        {
                            // 現在のサンプルの QIO データが正でミュートまたは正であり、
                            // 現在のサンプルが QIO であるので、QIO カウンタをインクリメントする。
                            qio_Count++;
                        }

                        // Without a marker the code at offset 0 fills the first field and diff
                        // becomes 1, so the second field reads offset 1.
                        temp = source.TempEncodedVector[dwPosition + dwPos + diff];
                        diff++;
                    }

                    // Shifted into bits 5 to 9, next to the first field.
                    temp |= (ushort)(source.TempEncodedVector[dwPosition + dwPos + diff] << 5);
                    diff++;

                    source.EncodedVector.Add(temp);

                    // The second word takes the marker only when register 7 chose it and register
                    // 6 did not already place one in the first word of this step.
                    if (qio_Count > 0 && !bDifferentialRegister_6 && bDifferentialRegister_7)
                    {
                        // 和音
                        temp = 0x0010;
                        qio_Count--;
                    }
                    else
                    {
                        temp = source.TempEncodedVector[dwPosition + dwPos + diff];
                        diff++;
                    }

                    temp |= (ushort)(source.TempEncodedVector[dwPosition + dwPos + diff] << 5);
                    diff++;

                    source.EncodedVector.Add(temp);

                    // One decoded value for each consumed sample, copied from TempDecodedVector in
                    // order, so DecodedVector advances in step with dwPos.
                    for (int j = 0; j < diff; j++)
                    {
                        source.DecodedVector.Add(source.TempDecodedVector[dwPosition + dwPos + j]);
                    }

                    dwPos += diff;

                    // Register 6 lasts for one step only. Register 7 moves into
                    // bDifferentialRegister_7_Next so the next step can see that this one used the
                    // second word.
                    bDifferentialRegister_6 = false;
                    bDifferentialRegister_7_Next = bDifferentialRegister_7;
                    bDifferentialRegister_7 = false;
                }

                // dwPosition now points at the first of the 0 to 3 samples left for the boundary.
                dwPosition += dwPos;

                // Choosing the boundary layout: a next frame flagged in CheckMuteFrameArray with
                // no QIOs takes priority over a forced-PCM next frame, and every other case uses
                // the ordinary layouts. The layouts write the leftover samples, a word with
                // nextTableIndex in its low five bits and some samples of the next frame, and they
                // record how many of those samples were written in Encodedcount.
                if (source.CheckMuteFrameArray[dwFrameIndex + 1] && source.QIOCountInFrameArray[dwFrameIndex + 1] == 0)
                {
                    // 次のフレームがミュートかつ QIO カウントが 0 だったら...
                    bool bIs4Loop = true;

                    // 現フレーム・次フレームの count が３以下の場合の u_char タイプテーブルインデックス
                    nextTableIndex = source.SelectedTableIndexArray[dwFrameIndex + 1];
                    // Between 0 and 3 after the step loop. Values 1, 2 and 3 each have their own
                    // layout below, and 0 falls to the final else.
                    int countRemain = count - dwPos;

                    if (countRemain == 1)
                    {
                        // The leftover sample's flag is counted first, so a marker owed for it can
                        // be placed inside this boundary.
                        if (source.voiceData.QIOVector[dwPosition + 0])
                        {
                            qio_Count++;
                        }

                        // サンプルが 1 の時
                        if (qio_Count > 0)
                        {
                            // 0.1+5bit
                            temp = source.TempEncodedVector[dwPosition + 0];
                            // Pending QIO: the table word carries the leftover code in its high
                            // field, then a marker word carries the next code, then a code pair
                            // follows. That is four samples and Encodedcount 3, and the mute run
                            // is not written.
                            temp <<= 5;
                            temp |= (ushort)(nextTableIndex & 0x1F);
                            source.EncodedVector.Add(temp);

                            // 1.3 bit
                            temp = 0x0010;
                            qio_Count--;
                            // 1.4&2.1~2.4 5bit
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                            source.EncodedVector.Add(temp);

                            // 2.8&3.1~3.3 5bit
                            temp = source.TempEncodedVector[dwPosition + 2];
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 3] << 5);
                            source.EncodedVector.Add(temp);

                            for (int j = 0; j < 4; j++)
                            {
                                source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                            }

                            dwPosition += 4;
                            // One sample of this frame and three of the next were consumed, hence
                            // 3.
                            Encodedcount = 3;
                            bIs4Loop = false;
                        }
                        else
                        {
                            // 0.1+5bit
                            temp = source.TempEncodedVector[dwPosition + 0];
                            // No pending QIO: a table word, a code pair, 0x0200 with sample 3's
                            // code, and a word from PCM9bitVector shifted left with bit 0 set.
                            // That is five samples and Encodedcount 4, and bIs4Loop stays true, so
                            // the mute run follows.
                            temp <<= 5;
                            temp |= (ushort)(nextTableIndex & 0x1F);
                            source.EncodedVector.Add(temp);

                            // 1.3&1.4&2.1~2.4 5bit
                            temp = source.TempEncodedVector[dwPosition + 1];
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                            source.EncodedVector.Add(temp);

                            // 2.5~2.7 1bit; 2.8+9&3.1 2bit; 3.2 1bit(1)
                            temp = 0x0200;
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 3]);
                            source.EncodedVector.Add(temp);

                            // 3.3 2bit; index: 0~4
                            source.EncodedVector.Add((ushort)((source.voiceData.PCM9bitVector[dwPosition + 4] << 1) | 0x01));

                            // Five decoded values for five consumed samples, even though the fifth
                            // was written from PCM9bitVector and not from TempEncodedVector.
                            for (int j = 0; j < 5; j++)
                            {
                                source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                            }

                            dwPosition += 5;
                            Encodedcount = 4;
                        }
                    }
                    else if (countRemain == 2)
                    {
                        // Both leftover flags join the pending count before the layout is chosen.
                        for (int n = 0; n < countRemain; n++)
                        {
                            if (source.voiceData.QIOVector[dwPosition + n])
                            {
                                qio_Count++;
                            }
                        }

                        if (qio_Count > 0)
                        {
                            // Two or more pending: markers open the words before and after the
                            // table word, so three samples are consumed, Encodedcount is 1 and
                            // there is no mute run. Any surplus above two stays in qio_Count for
                            // later steps; with 4 pending, 2 remain.
                            if (qio_Count - 2 >= 0)
                            {
                                // 0.1 1bit
                                temp = 0x0010;
                                qio_Count--;
                                // 0.2~0.4&1.1 4bit
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                source.EncodedVector.Add(temp);

                                // 1.2+1.3+1.4+2.1+2.2 5bit
                                temp = source.TempEncodedVector[dwPosition + 1];
                                temp <<= 5;
                                temp |= (ushort)(nextTableIndex & 0x1F);
                                source.EncodedVector.Add(temp);

                                // 2.3 bit(1)
                                temp = 0x0010;
                                qio_Count--;
                                // 2.4+2.5+2.6+2.7+2.8 5bit
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                source.EncodedVector.Add(temp);

                                for (int j = 0; j < 3; j++)
                                {
                                    source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                }

                                dwPosition += 3;
                                Encodedcount = 1;
                                bIs4Loop = false;
                            }
                            else
                            {
                                // Exactly one pending, the only value that reaches here: a marker
                                // word, the table word, a code pair, 0x0200 with sample 4, and a
                                // PCM word from sample 5 with bit 0 set. That is six samples and
                                // Encodedcount 4, and the mute run follows.
                                if (qio_Count - 1 == 0)
                                {
                                    // 0.1 1bit
                                    temp = 0x0010;
                                    qio_Count--;
                                    // 0.2~0.4&1.1 4bit
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                    source.EncodedVector.Add(temp);

                                    // 1.2+1.3+1.4+2.1+2.2 5bit
                                    temp = source.TempEncodedVector[dwPosition + 1];
                                    temp <<= 5;
                                    temp |= (ushort)(nextTableIndex & 0x1F);
                                    source.EncodedVector.Add(temp);

                                    // 2.3~2.7 1bit; 2.8+9&3.1 2bit; 3.2 1bit(1)
                                    temp = source.TempEncodedVector[dwPosition + 2];
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 3] << 5);
                                    source.EncodedVector.Add(temp);

                                    temp = 0x0200;
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 4]);
                                    source.EncodedVector.Add(temp);

                                    // 3.3 2bit; index: 0~4
                                    source.EncodedVector.Add((ushort)((source.voiceData.PCM9bitVector[dwPosition + 5] << 1) | 0x01));

                                    for (int j = 0; j < 6; j++)
                                    {
                                        source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                    }

                                    dwPosition += 6;
                                    Encodedcount = 4;
                                }
                            }
                        }
                        else
                        {
                            // No pending QIO: a code pair and the table word carry three samples,
                            // one of them from the next frame. Encodedcount is 1 and no mute run
                            // is written.
                            temp = source.TempEncodedVector[dwPosition + 0];
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                            source.EncodedVector.Add(temp);

                            // 0.1 1bit; 0.2~0.4&1.1 4bit
                            temp = source.TempEncodedVector[dwPosition + 2];
                            temp <<= 5;
                            temp |= (ushort)(nextTableIndex & 0x1F);
                            source.EncodedVector.Add(temp);

                            for (int j = 0; j < 3; j++)
                            {
                                source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                            }

                            dwPosition += 3;
                            Encodedcount = 1;
                            bIs4Loop = false;
                        }
                    }
                    else if (countRemain == 3)
                    {
                        // Flags of all three leftover samples are counted first.
                        for (int n = 0; n < countRemain; n++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            if (source.voiceData.QIOVector[dwPosition + n])
                            {
                                qio_Count++;
                            }
                        }

                        if (qio_Count > 0)
                        {
                            // Three or more pending: markers open words one, four and six, and the
                            // table word is third, so seven words carry ten samples. Encodedcount
                            // is 7 and no mute run is written.
                            if (qio_Count - 3 >= 0)
                            {
                                // 0.1 1bit
                                temp = 0x0010;
                                qio_Count--;
                                // 0.2~0.4&1.1 4bit
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                source.EncodedVector.Add(temp);

                                // 1.2+1.3+1.4&2.1 4bit
                                temp = source.TempEncodedVector[dwPosition + 1];
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                source.EncodedVector.Add(temp);

                                // 2.2+2.3+2.4+2.5+2.6 5bit
                                temp = source.TempEncodedVector[dwPosition + 3];
                                temp <<= 5;
                                temp |= (ushort)(nextTableIndex & 0x1F);
                                source.EncodedVector.Add(temp);

                                // 2.7 bit(1)
                                temp = 0x0010;
                                qio_Count--;
                                // 2.8+2.9&3.1~3.3 4bit
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 4] << 5);
                                source.EncodedVector.Add(temp);

                                // 3.4+3.5+3.6+3.7+3.8 5bit
                                temp = source.TempEncodedVector[dwPosition + 5];
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 6] << 5);
                                source.EncodedVector.Add(temp);

                                // 3.9 bit(1)
                                temp = 0x0010;
                                qio_Count--;
                                // 4.1+4.2&4.3 4bit
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 7] << 5);
                                source.EncodedVector.Add(temp);

                                // 4.4+4.5+4.6+4.7+4.8 5bit
                                temp = source.TempEncodedVector[dwPosition + 8];
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 9] << 5);
                                source.EncodedVector.Add(temp);

                                for (int j = 0; j < 10; j++)
                                {
                                    source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                }

                                dwPosition += 10;
                                Encodedcount = 7;
                                bIs4Loop = false;
                            }
                            else
                            {
                                // Exactly two pending: the same first four words as above, then
                                // 0x0200 with sample 5 and a PCM word from sample 6 with bit 0
                                // set. That is seven samples and Encodedcount 4, and the mute run
                                // follows.
                                if ((qio_Count - 2) == 0)
                                {
                                    // 0.1 1bit
                                    temp = 0x0010;
                                    qio_Count--;
                                    // 0.2~0.4&1.1 4bit
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                    source.EncodedVector.Add(temp);

                                    // 1.2+1.3+1.4&2.1 4bit
                                    temp = source.TempEncodedVector[dwPosition + 1];
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                    source.EncodedVector.Add(temp);

                                    // 2.2+2.3+2.4+2.5+2.6 5bit
                                    temp = source.TempEncodedVector[dwPosition + 3];
                                    temp <<= 5;
                                    temp |= (ushort)(nextTableIndex & 0x1F);
                                    source.EncodedVector.Add(temp);

                                    // 2.7 bit(1)
                                    temp = 0x0010;
                                    qio_Count--;
                                    // 2.8+2.9&3.1~3.3 4bit
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 4] << 5);
                                    source.EncodedVector.Add(temp);

                                    // 3.4+3.5&3.6+3.7+3.8 5bit
                                    temp = 0x0200;
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 5]);
                                    source.EncodedVector.Add(temp);

                                    // 3.9 2bit; index: 0~4
                                    source.EncodedVector.Add((ushort)((source.voiceData.PCM9bitVector[dwPosition + 6] << 1) | 0x01));

                                    for (int j = 0; j < 7; j++)
                                    {
                                        source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                    }

                                    dwPosition += 7;
                                    Encodedcount = 4;
                                }
                                else if ((qio_Count - 1) == 0)
                                {
                                    // 0.1 1bit
                                    temp = 0x0010;
                                    qio_Count--;
                                    // 0.2~0.4&1.1 4bit
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                    source.EncodedVector.Add(temp);

                                    // 1.2+1.3+1.4&2.1 4bit
                                    temp = source.TempEncodedVector[dwPosition + 1];
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                    source.EncodedVector.Add(temp);

                                    // 2.2+2.3+2.4+2.5+2.6 5bit
                                    temp = source.TempEncodedVector[dwPosition + 3];
                                    temp <<= 5;
                                    temp |= (ushort)(nextTableIndex & 0x1F);
                                    source.EncodedVector.Add(temp);

                                    for (int j = 0; j < 4; j++)
                                    {
                                        source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                    }

                                    dwPosition += 4;
                                    Encodedcount = 1;
                                    bIs4Loop = false;
                                }
                            }
                        }
                        else
                        {
                            // No pending QIO: a code pair, the table word, a code pair, 0x0200
                            // with sample 5, and a PCM word from sample 6. That is seven samples
                            // and Encodedcount 4, and the mute run follows.
                            temp = source.TempEncodedVector[dwPosition + 0];
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                            source.EncodedVector.Add(temp);

                            // 0.1 1bit; 0.2~0.4&1.1 4bit
                            temp = source.TempEncodedVector[dwPosition + 2];
                            temp <<= 5;
                            temp |= (ushort)(nextTableIndex & 0x1F);
                            source.EncodedVector.Add(temp);

                            // 1.2 1bit; 1.3+1.4&2.1 5bit
                            temp = source.TempEncodedVector[dwPosition + 3];
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 4] << 5);
                            source.EncodedVector.Add(temp);

                            // qio と ifPCMBit が入る
                            temp = 0x0200;
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 5]);
                            source.EncodedVector.Add(temp);

                            source.EncodedVector.Add((ushort)((source.voiceData.PCM9bitVector[dwPosition + 6] << 1) | 0x01));

                            for (int j = 0; j < 7; j++)
                            {
                                source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                            }

                            dwPosition += 7;
                            Encodedcount = 4;
                        }
                    }
                    else
                    {
                        // Nothing left in this frame: the table word carries only the next frame's
                        // first sample. Encodedcount is 1 and no mute run is written.
                        temp = source.TempEncodedVector[dwPosition + 0];
                        temp <<= 5;
                        temp |= (ushort)(nextTableIndex & 0x1F);
                        source.EncodedVector.Add(temp);

                        source.DecodedVector.Add(source.TempDecodedVector[dwPosition + 0]);

                        dwPosition += 1;
                        Encodedcount = 1;
                        bIs4Loop = false;
                    }

                    if (bIs4Loop)
                    {
                        // The run starts with the next frame's samples that the boundary did not
                        // write. Following frames that are flagged mute and have no QIOs are then
                        // added whole.
                        count = source.FrameSizeArray[dwFrameIndex + 1] - Encodedcount;

                        // dwFrameIndex moves onto the mute frame, so the for increment later lands
                        // on the frame after the run.
                        dwFrameIndex++;

                        // Mute, QIO-free frames that follow are joined into one run. This stops
                        // before the final frame, which the tail code after the main loop encodes.
                        while (dwFrameIndex + 1 < source.FrameCount - 1
                            && source.CheckMuteFrameArray[dwFrameIndex + 1] && source.QIOCountInFrameArray[dwFrameIndex + 1] == 0)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            count += source.FrameSizeArray[dwFrameIndex + 1];
                            dwFrameIndex++;
                        }

                        // loop counts whole 40-sample blocks and left counts the remaining groups
                        // of four; up to three samples past the last group add nothing to the
                        // words. Examples: count 100 gives loop 2 and left 5, written as two zero
                        // words then 0x20. Count 12 gives loop 0 and left 3, written as 0x08.
                        int left = (count % 40) / 4;
                        int loop = count / 40;

                        if (loop > 0 && left > 0)
                        {
                            for (int j = 0; j < loop; j++)
                            {
                                source.EncodedVector.Add(0);
                            }

                            temp = (ushort)(1 << left);
                            source.EncodedVector.Add(temp);
                        }
                        else if (loop > 0 && left == 0)
                        {
                            // With no remainder, the last whole block is written as 0x0200 in
                            // place of a zero word: count 80 gives one zero word, then 0x0200.
                            for (int j = 0; j < loop - 1; j++)
                            {
                                source.EncodedVector.Add(0);
                            }

                            source.EncodedVector.Add(0x0200);
                        }
                        else
                        {
                            // No whole block: a single word with bit left set. Counts under 4 give
                            // left 0, so the word is 1.
                            temp = (ushort)(1 << left);
                            source.EncodedVector.Add(temp);
                        }

                        // The run decodes as one 0x0100 value per sample, four fewer when left is
                        // 0: count 80 appends 76 values and count 100 appends 100.
                        for (int j = 0; j < count - ((left == 0) ? 4 : 0); j++)
                        {
                            source.DecodedVector.Add(0x0100);
                        }

                        // dwPosition skips the whole run, however many values went to
                        // DecodedVector.
                        dwPosition += count;

                        // The frame after the run opens with its own table word, which carries
                        // that frame's first sample in the high field; the sample's flag then
                        // becomes pending.
                        nextTableIndex = source.SelectedTableIndexArray[dwFrameIndex + 1];
                        // 0.1 1bit 1つ previous tableIndex
                        temp = source.TempEncodedVector[dwPosition];
                        temp <<= 5;
                        // 0.2~0.4&1.1+1.2&1.3 8bit 和音ビット、ミュート複合; PCMデータ 現tableIndex
                        temp |= (ushort)(nextTableIndex & 0x1F);
                        source.EncodedVector.Add(temp);

                        source.DecodedVector.Add(source.TempDecodedVector[dwPosition]);

                        if (source.voiceData.QIOVector[dwPosition])
                        {
                            qio_Count++;
                        }

                        dwPosition++;
                        // That first sample is already written, so Encodedcount is 1, and the for
                        // increment then moves onto that frame.
                        Encodedcount = 1;
                    }

                    // Clears the carried register so the next step does not inherit a second-word
                    // marker across this boundary.
                    bDifferentialRegister_7_Next = false;
                }
                else if (0 != source.ForcedToPCMFrameCount
                    && forcedToPCMNextTableIndex == dwFrameIndex + 1)
                {
                    // 次のフレームが強制的に、
                    // full sampleでつくられるフレーム

                    bool bIs4LoopFrom64 = true;

                    // Same leftover cases as in the mute branch. Here, after writing, the QIO
                    // flags of the next-frame samples just consumed are added to qio_Count.
                    nextTableIndex = source.SelectedTableIndexArray[dwFrameIndex + 1];
                    int countRemain = count - dwPos;

                    if (countRemain == 1)
                    {
                        if (source.voiceData.QIOVector[dwPosition + 0])
                        {
                            qio_Count++;
                        }

                        if (qio_Count > 0)
                        {
                            // More than one pending: the table word, a marker word and a code pair
                            // carry four samples. Encodedcount is 3, the flags of samples 1 to 3
                            // are added, and the PCM block is not written.
                            if (qio_Count - 1 > 0)
                            {
                                // 0.1 1bit
                                temp = source.TempEncodedVector[dwPosition + 0];
                                temp <<= 5;
                                temp |= (ushort)(nextTableIndex & 0x1F);
                                source.EncodedVector.Add(temp);

                                // 1.3 1bit(1)
                                temp = 0x0010;
                                qio_Count--;
                                // 1.4&2.1~2.4 4bit
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                                source.EncodedVector.Add(temp);

                                // 2.8,3.1~3.3 5bit
                                temp = source.TempEncodedVector[dwPosition + 2];
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 3] << 5);
                                source.EncodedVector.Add(temp);

                                for (int j = 0; j < 4; j++)
                                {
                                    source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                }

                                for (int m = 1; m < 4; m++)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    if (source.voiceData.QIOVector[dwPosition + m])
                                    {
                                        qio_Count++;
                                    }
                                }

                                dwPosition += 4;
                                Encodedcount = 3;
                                bIs4LoopFrom64 = false;
                            }
                            else
                            {
                                // 0.1 1bit
                                temp = source.TempEncodedVector[dwPosition + 0];
                                // Exactly one pending: the table word, a marker word and 0x0200
                                // with sample 2, so three samples and Encodedcount 2. The flags of
                                // samples 1 and 2 are added and the PCM block follows.
                                temp <<= 5;
                                temp |= (ushort)(nextTableIndex & 0x1F);
                                source.EncodedVector.Add(temp);

                                // 1.3 1bit(1)
                                temp = 0x0010;
                                qio_Count--;
                                // 1.4&2.1~2.4 4bit
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                                source.EncodedVector.Add(temp);

                                temp = 0x0200;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 2]);
                                source.EncodedVector.Add(temp);

                                for (int j = 0; j < 3; j++)
                                {
                                    source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                }

                                for (int m = 1; m < 3; m++)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    if (source.voiceData.QIOVector[dwPosition + m])
                                    {
                                        qio_Count++;
                                    }
                                }

                                dwPosition += 3;
                                Encodedcount = 2;
                            }
                        }
                        else
                        {
                            // No pending QIO: the table word and 0x0200 with sample 1, so two
                            // samples and Encodedcount 1. Sample 1's flag is added and the PCM
                            // block follows.
                            temp = source.TempEncodedVector[dwPosition + 0];
                            temp <<= 5;
                            temp |= (ushort)(nextTableIndex & 0x1F);
                            source.EncodedVector.Add(temp);

                            temp = 0x0200;
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 1]);
                            source.EncodedVector.Add(temp);

                            for (int j = 0; j < 2; j++)
                            {
                                source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                            }

                            if (source.voiceData.QIOVector[dwPosition + 1])
                            {
                                qio_Count++;
                            }

                            dwPosition += 2;
                            Encodedcount = 1;
                        }
                    }
                    else if (countRemain == 2)
                    {
                        for (int n = 0; n < countRemain; n++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            if (source.voiceData.QIOVector[dwPosition + n])
                            {
                                qio_Count++;
                            }
                        }

                        if (qio_Count > 0)
                        {
                            // More than two pending: markers open the words before and after the
                            // table word, so three samples and Encodedcount 1. Sample 2's flag is
                            // added and no PCM block is written.
                            if ((qio_Count - 2) > 0)
                            {
                                // 0.1 1bit
                                temp = 0x0010;
                                qio_Count--;
                                // 0.2~0.4 & 1.1 4bit
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                source.EncodedVector.Add(temp);

                                // 1.2+1.3+1.4&2.1+2.2 5bit
                                temp = source.TempEncodedVector[dwPosition + 1];
                                temp <<= 5;
                                temp |= (ushort)(nextTableIndex & 0x1F);
                                source.EncodedVector.Add(temp);

                                // 2.3 1bit(1)
                                temp = 0x0010;
                                qio_Count--;
                                // 2.4+2.5+2.6+2.7&2.8 4bit
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                source.EncodedVector.Add(temp);

                                for (int j = 0; j < 3; j++)
                                {
                                    source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                }

                                if (source.voiceData.QIOVector[dwPosition + 2])
                                {
                                    qio_Count++;
                                }

                                dwPosition += 3;
                                Encodedcount = 1;
                                bIs4LoopFrom64 = false;
                            }
                            else if ((qio_Count - 2) == 0)
                            {
                                // 0.1 1bit
                                temp = 0x0010;
                                // Exactly two pending: the same three words plus 0x0200 with
                                // sample 3, so four samples and Encodedcount 2; the PCM block
                                // follows.
                                qio_Count--;
                                // 0.2~0.4 & 1.1 4bit
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                source.EncodedVector.Add(temp);

                                // 1.2+1.3+1.4+2.1+2.2 5bit
                                temp = source.TempEncodedVector[dwPosition + 1];
                                temp <<= 5;
                                temp |= (ushort)(nextTableIndex & 0x1F);
                                source.EncodedVector.Add(temp);

                                // 2.3 1bit(1)
                                temp = 0x0010;
                                qio_Count--;
                                // 2.4+2.5+2.6+2.7+2.8 4bit
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                source.EncodedVector.Add(temp);

                                temp = 0x0200;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 3]);
                                source.EncodedVector.Add(temp);

                                for (int j = 0; j < 4; j++)
                                {
                                    source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                }

                                for (int m = 2; m < 4; m++)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    if (source.voiceData.QIOVector[dwPosition + m])
                                    {
                                        qio_Count++;
                                    }
                                }

                                dwPosition += 4;
                                Encodedcount = 2;
                            }
                            else if ((qio_Count - 1) == 0)
                            {
                                // 0.1 1bit
                                temp = 0x0010;
                                // Exactly one pending: a marker word, the table word and 0x0200
                                // with sample 2, so three samples and Encodedcount 1; the PCM
                                // block follows.
                                qio_Count--;
                                // 0.2~0.4 & 1.1 4bit
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                source.EncodedVector.Add(temp);

                                // 1.2+1.3+1.4+2.1+2.2 5bit
                                temp = source.TempEncodedVector[dwPosition + 1];
                                temp <<= 5;
                                temp |= (ushort)(nextTableIndex & 0x1F);
                                source.EncodedVector.Add(temp);

                                temp = 0x0200;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 2]);
                                source.EncodedVector.Add(temp);

                                for (int j = 0; j < 3; j++)
                                {
                                    source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                }

                                if (source.voiceData.QIOVector[dwPosition + 2])
                                {
                                    qio_Count++;
                                }

                                dwPosition += 3;
                                Encodedcount = 1;
                            }
                        }
                        else
                        {
                            // 0.1~0.4 4bit
                            temp = source.TempEncodedVector[dwPosition + 0];
                            // No pending QIO: a code pair, the table word and 0x0200 with sample
                            // 3, so four samples and Encodedcount 2. The flags of samples 2 and 3
                            // are added.
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                            source.EncodedVector.Add(temp);

                            // 1.1 1bit; 1.2+1.3+1.4+2.1+2.2 5bit
                            temp = source.TempEncodedVector[dwPosition + 2];
                            temp <<= 5;
                            temp |= (ushort)(nextTableIndex & 0x1F);
                            source.EncodedVector.Add(temp);

                            temp = 0x0200;
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 3]);
                            source.EncodedVector.Add(temp);

                            for (int j = 0; j < 4; j++)
                            {
                                source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                            }

                            for (int m = 2; m < 4; m++)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                if (source.voiceData.QIOVector[dwPosition + m])
                                {
                                    qio_Count++;
                                }
                            }

                            dwPosition += 4;
                            Encodedcount = 2;
                        }
                    }
                    else if (countRemain == 3)
                    {
                        for (int n = 0; n < countRemain; n++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            if (source.voiceData.QIOVector[dwPosition + n])
                            {
                                qio_Count++;
                            }
                        }

                        if (qio_Count > 0)
                        {
                            // More than three pending: seven words with markers in words one, four
                            // and six carry ten samples. Encodedcount is 7, the flags of samples 3
                            // to 9 are added, and no PCM block is written.
                            if ((qio_Count - 3) > 0)
                            {
                                temp = 0x0010;
                                qio_Count--;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                source.EncodedVector.Add(temp);

                                temp = source.TempEncodedVector[dwPosition + 1];
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                source.EncodedVector.Add(temp);

                                temp = source.TempEncodedVector[dwPosition + 3];
                                temp <<= 5;
                                temp |= (ushort)(nextTableIndex & 0x1F);
                                source.EncodedVector.Add(temp);

                                temp = 0x0010;
                                qio_Count--;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 4] << 5);
                                source.EncodedVector.Add(temp);

                                temp = source.TempEncodedVector[dwPosition + 5];
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 6] << 5);
                                source.EncodedVector.Add(temp);

                                temp = 0x0010;
                                qio_Count--;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 7] << 5);
                                source.EncodedVector.Add(temp);

                                temp = source.TempEncodedVector[dwPosition + 8];
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 9] << 5);
                                source.EncodedVector.Add(temp);

                                for (int j = 0; j < 10; j++)
                                {
                                    source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                }

                                for (int m = 3; m < 10; m++)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    if (source.voiceData.QIOVector[dwPosition + m])
                                    {
                                        qio_Count++;
                                    }
                                }

                                dwPosition += 10;
                                Encodedcount = 7;
                                bIs4LoopFrom64 = false;
                            }
                            else if ((qio_Count - 3) == 0)
                            {
                                // Exactly three pending: three markers as above, then 0x0200 with
                                // sample 8, so nine samples and Encodedcount 6; the PCM block
                                // follows.
                                temp = 0x0010;
                                qio_Count--;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                source.EncodedVector.Add(temp);

                                temp = source.TempEncodedVector[dwPosition + 1];
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                source.EncodedVector.Add(temp);

                                temp = source.TempEncodedVector[dwPosition + 3];
                                temp <<= 5;
                                temp |= (ushort)(nextTableIndex & 0x1F);
                                source.EncodedVector.Add(temp);

                                temp = 0x0010;
                                qio_Count--;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 4] << 5);
                                source.EncodedVector.Add(temp);

                                temp = source.TempEncodedVector[dwPosition + 5];
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 6] << 5);
                                source.EncodedVector.Add(temp);

                                temp = 0x0010;
                                qio_Count--;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 7] << 5);
                                source.EncodedVector.Add(temp);

                                temp = 0x0200;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 8]);
                                source.EncodedVector.Add(temp);

                                for (int j = 0; j < 9; j++)
                                {
                                    source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                }

                                for (int m = 3; m < 9; m++)
                                {
                                    if (source.voiceData.QIOVector[dwPosition + m])
                                    {
                                        qio_Count++;
                                    }
                                }

                                dwPosition += 9;
                                Encodedcount = 6;
                            }
                            else if ((qio_Count - 2) == 0)
                            {
                                // Exactly two pending: two markers, then 0x0200 with sample 5, so
                                // six samples and Encodedcount 3.
                                temp = 0x0010;
                                qio_Count--;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                source.EncodedVector.Add(temp);

                                temp = source.TempEncodedVector[dwPosition + 1];
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                source.EncodedVector.Add(temp);

                                temp = source.TempEncodedVector[dwPosition + 3];
                                temp <<= 5;
                                temp |= (ushort)(nextTableIndex & 0x1F);
                                source.EncodedVector.Add(temp);

                                temp = 0x0010;
                                qio_Count--;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 4] << 5);
                                source.EncodedVector.Add(temp);

                                temp = 0x0200;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 5]);
                                source.EncodedVector.Add(temp);

                                for (int j = 0; j < 6; j++)
                                {
                                    source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                }

                                for (int m = 3; m < 6; m++)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    if (source.voiceData.QIOVector[dwPosition + m])
                                    {
                                        qio_Count++;
                                    }
                                }

                                dwPosition += 6;
                                Encodedcount = 3;
                            }
                            else if ((qio_Count - 1) == 0)
                            {
                                // Exactly one pending: one marker, then 0x0200 with sample 4, so
                                // five samples and Encodedcount 2.
                                temp = 0x0010;
                                qio_Count--;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                source.EncodedVector.Add(temp);

                                temp = source.TempEncodedVector[dwPosition + 1];
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                source.EncodedVector.Add(temp);

                                temp = source.TempEncodedVector[dwPosition + 3];
                                temp <<= 5;
                                temp |= (ushort)(nextTableIndex & 0x1F);
                                source.EncodedVector.Add(temp);

                                temp = 0x0200;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 4]);
                                source.EncodedVector.Add(temp);

                                for (int j = 0; j < 5; j++)
                                {
                                    source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                }

                                for (int m = 3; m < 5; m++)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    if (source.voiceData.QIOVector[dwPosition + m])
                                    {
                                        qio_Count++;
                                    }
                                }

                                dwPosition += 5;
                                Encodedcount = 2;
                            }
                        }
                        else
                        {
                            // No pending QIO: a code pair, the table word and 0x0200 with sample
                            // 3, so four samples and Encodedcount 1. Only sample 3's flag is
                            // added.
                            temp = source.TempEncodedVector[dwPosition + 0];
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                            source.EncodedVector.Add(temp);

                            temp = source.TempEncodedVector[dwPosition + 2];
                            temp <<= 5;
                            temp |= (ushort)(nextTableIndex & 0x1F);
                            source.EncodedVector.Add(temp);

                            temp = 0x0200;
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 3]);
                            source.EncodedVector.Add(temp);

                            for (int j = 0; j < 4; j++)
                            {
                                source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                            }

                            if (source.voiceData.QIOVector[dwPosition + 3])
                            {
                                qio_Count++;
                            }

                            dwPosition += 4;
                            Encodedcount = 1;
                        }
                    }
                    else
                    {
                        // Nothing left in this frame. With a QIO pending, only the table word is
                        // written and the PCM block is skipped. Otherwise 0x0200 with sample 1
                        // follows, Encodedcount becomes 2, and the block is written.
                        if (qio_Count > 0)
                        {
                            // 0.1 1bit
                            temp = source.TempEncodedVector[dwPosition + 0];
                            temp <<= 5;
                            temp |= (ushort)(nextTableIndex & 0x1F);
                            source.EncodedVector.Add(temp);

                            // 0.2~0.4 & 1.1 4bit
                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + 0]);
                            if (source.voiceData.QIOVector[dwPosition + 0])
                            {
                                qio_Count++;
                            }

                            dwPosition += 1;
                            Encodedcount = 1;
                            bIs4LoopFrom64 = false;
                        }
                        else
                        {
                            // 0.1 1bit
                            temp = source.TempEncodedVector[dwPosition + 0];
                            temp <<= 5;
                            temp |= (ushort)(nextTableIndex & 0x1F);
                            source.EncodedVector.Add(temp);

                            temp = 0x0200;
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 1]);
                            source.EncodedVector.Add(temp);

                            for (int j = 0; j < 2; j++)
                            {
                                source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                            }

                            for (int m = 0; m < 2; m++)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                if (source.voiceData.QIOVector[dwPosition + m])
                                {
                                    qio_Count++;
                                }
                            }
                            dwPosition += 2;
                            Encodedcount = 2;
                        }
                    }

                    if (bIs4LoopFrom64)
                    {
                        // The block starts with the forced frame's samples that are not yet
                        // written, and dwFrameIndex jumps to that frame.
                        count = source.FrameSizeArray[forcedToPCMNextTableIndex] - Encodedcount;
                        dwFrameIndex = forcedToPCMNextTableIndex;

                        // Advances the cursor and merges directly following forced frames into the
                        // same block. The merge never absorbs the list's last entry. When the
                        // frame just taken is itself the last entry, the cursor stays on it, and
                        // later frames can no longer match it.
                        if (forcedToPCMNum < forcedToPCMFrameIndexList.Count - 1)
                        {
                            forcedToPCMNum++;
                            forcedToPCMNextTableIndex = forcedToPCMFrameIndexList[forcedToPCMNum];

                            while (forcedToPCMNextTableIndex == dwFrameIndex + 1
                               && forcedToPCMNum < forcedToPCMFrameIndexList.Count - 1)
                            {
                                count += source.FrameSizeArray[forcedToPCMNextTableIndex];
                                dwFrameIndex = forcedToPCMNextTableIndex;
                                forcedToPCMNum++;
                                forcedToPCMNextTableIndex = forcedToPCMFrameIndexList[forcedToPCMNum];
                            }
                        }

                        // All but the last value are written as PCM9bitVector << 1 with bit 0
                        // clear, and the PCM9bitVector value itself goes to DecodedVector; a value
                        // of 5 becomes 0x000A.
                        for (int j = 0; j < (count - 1); j++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            // latest 9bit には LSB を持ってきます
                            source.EncodedVector.Add((ushort)((source.voiceData.PCM9bitVector[dwPosition + j] << 1) & 0x03FE));
                            source.DecodedVector.Add(source.voiceData.PCM9bitVector[dwPosition + j]);
                        }

                        // The block's final word comes from TempDecodedVector rather than
                        // PCM9bitVector, and it is the only word of the block with bit 0 set.
                        source.EncodedVector.Add((ushort)((source.TempDecodedVector[dwPosition + (count - 1)] << 1) | 1));
                        source.DecodedVector.Add(source.TempDecodedVector[dwPosition + (count - 1)]);

                        dwPosition += count;

                        // The frame after the block opens with its table word carrying its first
                        // sample, as after a mute run.
                        nextTableIndex = source.SelectedTableIndexArray[dwFrameIndex + 1];
                        temp = source.TempEncodedVector[dwPosition];
                        temp <<= 5;
                        temp |= (ushort)(nextTableIndex & 0x1F);
                        source.EncodedVector.Add(temp);

                        source.DecodedVector.Add(source.TempDecodedVector[dwPosition]);

                        if (source.voiceData.QIOVector[dwPosition])
                        {
                            qio_Count++;
                        }

                        dwPosition++;
                        Encodedcount = 1;
                    }
                    else if (forcedToPCMNum < forcedToPCMFrameIndexList.Count - 1)
                    {
                        // The block is not written, but the cursor still moves on, and the forced
                        // frame is then encoded by the ordinary steps of the next iteration.
                        forcedToPCMNum++;
                        forcedToPCMNextTableIndex = forcedToPCMFrameIndexList[forcedToPCMNum];
                    }

                    // Cleared for the same reason as after a mute boundary: the step chain
                    // restarts in the next frame.
                    bDifferentialRegister_7_Next = false;
                }
                else
                {
                    // 次の nextTableIndex タイプは いずれかのフレームの最終回だった。

                    nextTableIndex = source.SelectedTableIndexArray[dwFrameIndex + 1];
                    // Ordinary boundary. Remain is 0 to 3, with the same meaning as countRemain in
                    // the other two branches.
                    int Remain = count - dwPos;

                    if (Remain == 1)
                    {
                        // sample が 1
                        if (source.voiceData.QIOVector[dwPosition + 0])
                        {
                            qio_Count++;
                        }

                        if (qio_Count > 0)
                        {
                            // When the next frame is the final one and holds one or two samples,
                            // only those samples are written and pending QIOs are closed with
                            // marker words. Encodedcount then equals lastFrameSize, so the tail
                            // finds nothing left to write.
                            if (dwFrameIndex == source.FrameSizeArray.Count - 2 && lastFrameSize < 3)
                            {
                                if (lastFrameSize == 1)
                                {
                                    temp = source.TempEncodedVector[dwPosition + 0];
                                    temp <<= 5;
                                    temp |= (ushort)(nextTableIndex & 0x1F);
                                    source.EncodedVector.Add(temp);

                                    temp = 0x10;
                                    qio_Count--;
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                                    source.EncodedVector.Add(temp);

                                    // Sample 1 is the final frame's only sample, so its flag is
                                    // counted before deciding on a closing marker.
                                    if (source.voiceData.QIOVector[dwPosition + 1])
                                    {
                                        qio_Count++;
                                    }

                                    // High field of a closing marker: 0 in differential mode,
                                    // otherwise the final sample's code repeated.
                                    int tempTemp;

                                    if (source.IsDifferentialMode)
                                    {
                                        tempTemp = 0;
                                    }
                                    else
                                    {
                                        tempTemp = source.TempEncodedVector[dwPosition + 1];
                                    }

                                    // A QIO still pending gets one closing marker; at most one is
                                    // written here.
                                    if (qio_Count > 0)
                                    {
                                        temp = 0x0010;
                                        qio_Count--;

                                        temp |= (ushort)(tempTemp << 5);
                                        source.EncodedVector.Add(temp);

                                        for (int j = 0; j < 2; j++)
                                        {
                                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                        }

                                        dwPosition += 2;
                                        Encodedcount = 1;
                                    }
                                    else
                                    {
                                        // No closing marker: nothing more is written, but both
                                        // samples still reach DecodedVector.
                                        for (int j = 0; j < 2; j++)
                                        {
                                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                        }

                                        dwPosition += 2;
                                        Encodedcount = 1;
                                    }
                                }
                                else if (lastFrameSize == 2)
                                {
                                    temp = source.TempEncodedVector[dwPosition + 0];
                                    temp <<= 5;
                                    temp |= (ushort)(nextTableIndex & 0x1F);
                                    source.EncodedVector.Add(temp);

                                    temp = 0x0010;
                                    qio_Count--;
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                                    source.EncodedVector.Add(temp);

                                    // Flags of the final frame's two samples, at offsets 1 and 2.
                                    for (int m = 1; m < 3; m++)
                                    {
                                        if (cancellationToken.IsCancellationRequested)
                                        {
                                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                        }

                                        if (source.voiceData.QIOVector[dwPosition + m])
                                        {
                                            qio_Count++;
                                        }
                                    }

                                    // With a QIO pending, the last sample shares a word with a
                                    // marker. Otherwise it fills the low field and tempTemp fills
                                    // the high one.
                                    if (qio_Count > 0)
                                    {
                                        temp = 0x0010;
                                        qio_Count--;
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                        source.EncodedVector.Add(temp);
                                        for (int j = 0; j < 3; j++)
                                        {
                                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                        }

                                        dwPosition += 3;
                                        Encodedcount = 2;
                                    }
                                    else
                                    {
                                        temp = source.TempEncodedVector[dwPosition + 2];

                                        int tempTemp;

                                        if (source.IsDifferentialMode)
                                        {
                                            tempTemp = 0;
                                        }
                                        else
                                        {
                                            tempTemp = source.TempEncodedVector[dwPosition + 2];
                                        }

                                        temp |= (ushort)(tempTemp << 5);
                                        source.EncodedVector.Add(temp);

                                        for (int j = 0; j < 3; j++)
                                        {
                                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                        }

                                        dwPosition += 3;
                                        Encodedcount = 2;
                                    }
                                }
                            }
                            else
                            {
                                // qio1 bit + nextTableIndex 5bit
                                temp = source.TempEncodedVector[dwPosition + 0];
                                // Ordinary case: the table word, a marker word and a code pair
                                // carry four samples. Encodedcount is 3, and the flags of the
                                // three next-frame samples join qio_Count.
                                temp <<= 5;
                                temp |= (ushort)(nextTableIndex & 0x1F);
                                source.EncodedVector.Add(temp);

                                temp = 0x0010;
                                qio_Count--;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                                source.EncodedVector.Add(temp);

                                temp = source.TempEncodedVector[dwPosition + 2];
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 3] << 5);
                                source.EncodedVector.Add(temp);

                                // Clears the carried register; the next frame's steps start a new
                                // chain.
                                bDifferentialRegister_7_Next = false;

                                for (int j = 0; j < 4; j++)
                                {
                                    source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                }

                                for (int m = 1; m < 4; m++)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    if (source.voiceData.QIOVector[dwPosition + m])
                                    {
                                        qio_Count++;
                                    }
                                }

                                dwPosition += 4;
                                Encodedcount = 3;
                            }
                        }
                        else
                        {
                            // 和音でも mute でもない Normal な sample だったら、このblockに入ります。
                            temp = source.TempEncodedVector[dwPosition + 0];
                            // No pending QIO: only the table word, holding this frame's last
                            // sample. Encodedcount is 0, so the next frame starts with its own
                            // first sample.
                            temp <<= 5;
                            temp |= (ushort)(nextTableIndex & 0x1F);
                            source.EncodedVector.Add(temp);

                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + 0]);

                            dwPosition += 1;
                            Encodedcount = 0;

                            bDifferentialRegister_7_Next = false;
                        }
                    }
                    else if (Remain == 2)
                    {
                        // sample = 2 の時、このblockに入ります。
                        for (int n = 0; n < Remain; n++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            if (source.voiceData.QIOVector[dwPosition + n])
                            {
                                qio_Count++;
                            }
                        }

                        if (qio_Count > 0)
                        {
                            // Two or more pending: markers open the words before and after the
                            // table word.
                            if ((qio_Count - 2) >= 0)
                            {
                                // Final-frame case for last sizes 1 and 2. Its while loops keep
                                // writing marker words until qio_Count reaches zero, so no QIO is
                                // left pending for the tail.
                                if (dwFrameIndex == source.FrameSizeArray.Count - 2 && lastFrameSize < 3)
                                {
                                    if (lastFrameSize == 1)
                                    {
                                        // qio 1bit
                                        temp = 0x0010;
                                        qio_Count--;
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                        source.EncodedVector.Add(temp);

                                        //  nextTableIndex 5Bit
                                        temp = source.TempEncodedVector[dwPosition + 1];
                                        temp <<= 5;
                                        temp |= (ushort)(nextTableIndex & 0x1F);
                                        source.EncodedVector.Add(temp);

                                        // qio 1bit
                                        temp = 0x0010;
                                        qio_Count--;
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                        source.EncodedVector.Add(temp);

                                        // Sample 2 belongs to the final frame, so its flag is
                                        // counted before the drain.
                                        if (source.voiceData.QIOVector[dwPosition + 2])
                                        {
                                            qio_Count++;
                                        }

                                        // Drains every remaining QIO: with 3 pending, three more
                                        // marker words follow, each with tempTemp in its high
                                        // field.
                                        while (qio_Count > 0)
                                        {
                                            if (cancellationToken.IsCancellationRequested)
                                            {
                                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                            }

                                            temp = 0x0010;
                                            qio_Count--;

                                            int tempTemp;

                                            if (source.IsDifferentialMode)
                                            {
                                                // bit が差分で立っているので None 値
                                                tempTemp = 0;
                                            }
                                            else
                                            {
                                                // Last PCM に差し中
                                                tempTemp = source.TempEncodedVector[dwPosition + 2];
                                            }

                                            temp |= (ushort)(tempTemp << 5);
                                            source.EncodedVector.Add(temp);
                                        }

                                        for (int j = 0; j < 3; j++)
                                        {
                                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                        }

                                        dwPosition += 3;
                                        // Two samples of this frame and the final frame's one, so
                                        // Encodedcount 1 equals the final frame's size.
                                        Encodedcount = 1;
                                    }
                                    else if (lastFrameSize == 2)
                                    {
                                        // qio 1bit
                                        temp = 0x0010;
                                        qio_Count--;
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                        source.EncodedVector.Add(temp);

                                        //  nextTableIndex 5Bit
                                        temp = source.TempEncodedVector[dwPosition + 1];
                                        temp <<= 5;
                                        temp |= (ushort)(nextTableIndex & 0x1F);
                                        source.EncodedVector.Add(temp);

                                        // qio 1bit
                                        temp = 0x0010;
                                        qio_Count--;
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                        source.EncodedVector.Add(temp);

                                        // Flags of the final frame's two samples are counted. A
                                        // marker then carries sample 3, and the loop below writes
                                        // any that remain.
                                        for (int m = 2; m < 4; m++)
                                        {
                                            if (cancellationToken.IsCancellationRequested)
                                            {
                                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                            }

                                            if (source.voiceData.QIOVector[dwPosition + m])
                                            {
                                                qio_Count++;
                                            }
                                        }

                                        if (qio_Count > 0)
                                        {
                                            temp = 0x0010;
                                            qio_Count--;
                                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 3] << 5);
                                            source.EncodedVector.Add(temp);
                                        }

                                        while (qio_Count > 0)
                                        {
                                            if (cancellationToken.IsCancellationRequested)
                                            {
                                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                            }

                                            temp = 0x0010;
                                            qio_Count--;

                                            int tempTemp;

                                            if (source.IsDifferentialMode)
                                            {
                                                // bit が差分で立っているので None 値
                                                tempTemp = 0;
                                            }
                                            else
                                            {
                                                // Last PCM に差し中
                                                tempTemp = source.TempEncodedVector[dwPosition + 3];
                                            }

                                            temp |= (ushort)(tempTemp << 5);
                                            source.EncodedVector.Add(temp);
                                        }

                                        for (int j = 0; j < 4; j++)
                                        {
                                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                        }

                                        dwPosition += 4;
                                        // Encodedcount 2 equals the final frame's size, so the
                                        // tail writes nothing more for it.
                                        Encodedcount = 2;
                                    }
                                }
                                else
                                {
                                    // QIO 1 bit
                                    temp = 0x0010;
                                    // Not in front of a short final frame: four words carry five
                                    // samples. Encodedcount is 3 and the flags of samples 2 to 4
                                    // are added.
                                    qio_Count--;
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                    source.EncodedVector.Add(temp);

                                    // NextTableIndex 4Bit
                                    temp = source.TempEncodedVector[dwPosition + 1];
                                    temp <<= 5;
                                    temp |= (ushort)(nextTableIndex & 0x1F);
                                    source.EncodedVector.Add(temp);

                                    // QIO 1 bit
                                    temp = 0x0010;
                                    qio_Count--;
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                    source.EncodedVector.Add(temp);

                                    // LAST 1Bit + 4BitPCMvalue
                                    temp = source.TempEncodedVector[dwPosition + 3];
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 4] << 5);
                                    source.EncodedVector.Add(temp);

                                    bDifferentialRegister_7_Next = false;

                                    for (int j = 0; j < 5; j++)
                                    {
                                        source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                    }

                                    for (int m = 2; m < 5; m++)
                                    {
                                        if (source.voiceData.QIOVector[dwPosition + m])
                                        {
                                            qio_Count++;
                                        }
                                    }

                                    dwPosition += 5;
                                    Encodedcount = 3;
                                }
                            }
                            else
                            {
                                // Exactly one pending: a marker word and the table word carry two
                                // samples. Encodedcount is 0 because both belong to this frame.
                                if ((qio_Count - 1) == 0)
                                {
                                    // QIO 1 bit
                                    temp = 0x0010;
                                    qio_Count--;
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                    source.EncodedVector.Add(temp);

                                    // NextTableIndex 4Bit
                                    temp = source.TempEncodedVector[dwPosition + 1];
                                    temp <<= 5;
                                    temp |= (ushort)(nextTableIndex & 0x1F);
                                    source.EncodedVector.Add(temp);

                                    bDifferentialRegister_7_Next = false;

                                    for (int j = 0; j < 2; j++)
                                    {
                                        source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                    }

                                    dwPosition += 2;
                                    Encodedcount = 0;
                                }
                            }
                        }
                        else
                        {
                            // RLE 0 bit
                            temp = source.TempEncodedVector[dwPosition + 0];
                            // No pending QIO: a code pair and the table word carry three samples.
                            // Encodedcount is 1, and the flag of the sample in the table word
                            // becomes pending.
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                            source.EncodedVector.Add(temp);

                            // NextTableIndex 4bit
                            temp = source.TempEncodedVector[dwPosition + 2];
                            temp <<= 5;
                            temp |= (ushort)(nextTableIndex & 0x1F);
                            source.EncodedVector.Add(temp);

                            bDifferentialRegister_7_Next = false;

                            for (int j = 0; j < 3; j++)
                            {
                                source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                            }

                            if (source.voiceData.QIOVector[dwPosition + 2])
                            {
                                qio_Count++;
                            }

                            dwPosition += 3;
                            Encodedcount = 1;
                        }
                    }
                    else if (Remain == 3)
                    {
                        // sample = 3 の時、このblockに入ります。
                        for (int n = 0; n < Remain; n++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            if (source.voiceData.QIOVector[dwPosition + n])
                            {
                                qio_Count++;
                            }
                        }

                        if (qio_Count > 0)
                        {
                            if ((qio_Count - 3) >= 0)
                            {
                                // Final-frame case for last sizes 1 to 6. Every size writes a
                                // marker with sample 0, a code pair, and the table word with
                                // sample 3. It then consumes 3 + lastFrameSize samples and sets
                                // Encodedcount to lastFrameSize, so the tail finds nothing left.
                                if (dwFrameIndex == source.FrameSizeArray.Count - 2 && lastFrameSize < 7)
                                {
                                    if (lastFrameSize == 1)
                                    {
                                        // qio 1bit
                                        temp = 0x0010;
                                        qio_Count--;
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                        source.EncodedVector.Add(temp);

                                        temp = source.TempEncodedVector[dwPosition + 1];
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                        source.EncodedVector.Add(temp);

                                        //  nextTableIndex 5Bit
                                        temp = source.TempEncodedVector[dwPosition + 3];
                                        temp <<= 5;
                                        temp |= (ushort)(nextTableIndex & 0x1F);
                                        source.EncodedVector.Add(temp);

                                        temp = 0x0010;
                                        qio_Count--;

                                        int tempTemp;

                                        if (source.IsDifferentialMode)
                                        {
                                            // bit が差分で立っているので None 値
                                            tempTemp = 0;
                                        }
                                        else
                                        {
                                            // Last PCM に差し中
                                            tempTemp = source.TempEncodedVector[dwPosition + 3];
                                        }

                                        temp |= (ushort)(tempTemp << 5);
                                        source.EncodedVector.Add(temp);

                                        // Sample 3's flag is counted after its closing marker, and
                                        // the loop then writes one more marker, with the same
                                        // tempTemp, for each pending QIO.
                                        if (source.voiceData.QIOVector[dwPosition + 3])
                                        {
                                            qio_Count++;
                                        }

                                        while (qio_Count > 0)
                                        {
                                            if (cancellationToken.IsCancellationRequested)
                                            {
                                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                            }

                                            temp = 0x0010;
                                            qio_Count--;
                                            temp |= (ushort)(tempTemp << 5);
                                            source.EncodedVector.Add(temp);
                                        }

                                        for (int j = 0; j < 4; j++)
                                        {
                                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                        }

                                        dwPosition += 4;
                                        Encodedcount = 1;
                                    }
                                    else if (lastFrameSize == 2)

                                    {
                                        // qio 1bit
                                        temp = 0x0010;
                                        // Last size 2: a marker follows with sample 4, then the
                                        // flags of samples 3 and 4 are counted and drained as
                                        // tempTemp words.
                                        qio_Count--;
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                        source.EncodedVector.Add(temp);

                                        temp = source.TempEncodedVector[dwPosition + 1];
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                        source.EncodedVector.Add(temp);

                                        //  nextTableIndex 5Bit
                                        temp = source.TempEncodedVector[dwPosition + 3];
                                        temp <<= 5;
                                        temp |= (ushort)(nextTableIndex & 0x1F);
                                        source.EncodedVector.Add(temp);

                                        temp = 0x0010;
                                        qio_Count--;

                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 4] << 5);
                                        source.EncodedVector.Add(temp);

                                        for (int m = 3; m < 5; m++)
                                        {
                                            if (cancellationToken.IsCancellationRequested)
                                            {
                                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                            }

                                            if (source.voiceData.QIOVector[dwPosition + m])
                                            {
                                                qio_Count++;
                                            }
                                        }

                                        while (qio_Count > 0)
                                        {
                                            if (cancellationToken.IsCancellationRequested)
                                            {
                                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                            }

                                            temp = 0x0010;
                                            qio_Count--;

                                            int tempTemp;

                                            if (source.IsDifferentialMode)
                                            {
                                                // bit が差分で立っているので None 値
                                                tempTemp = 0;
                                            }
                                            else
                                            {
                                                // Last PCM に差し中
                                                tempTemp = source.TempEncodedVector[dwPosition + 4];
                                            }

                                            temp |= (ushort)(tempTemp << 5);
                                            source.EncodedVector.Add(temp);
                                        }

                                        for (int j = 0; j < 5; j++)
                                        {
                                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                        }

                                        dwPosition += 5;
                                        Encodedcount = 2;
                                    }
                                    else if (lastFrameSize == 3)
                                    {
                                        // qio 1bit
                                        temp = 0x0010;
                                        // Last size 3: markers carry samples 4 and 5, then the
                                        // flags of samples 3 to 5 are counted and drained.
                                        qio_Count--;
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                        source.EncodedVector.Add(temp);

                                        temp = source.TempEncodedVector[dwPosition + 1];
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                        source.EncodedVector.Add(temp);

                                        //  nextTableIndex 5Bit
                                        temp = source.TempEncodedVector[dwPosition + 3];
                                        temp <<= 5;
                                        temp |= (ushort)(nextTableIndex & 0x1F);
                                        source.EncodedVector.Add(temp);

                                        temp = 0x0010;
                                        qio_Count--;

                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 4] << 5);
                                        source.EncodedVector.Add(temp);

                                        temp = 0x0010;
                                        qio_Count--;

                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 5] << 5);
                                        source.EncodedVector.Add(temp);

                                        for (int m = 3; m < 6; m++)
                                        {
                                            if (cancellationToken.IsCancellationRequested)
                                            {
                                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                            }

                                            if (source.voiceData.QIOVector[dwPosition + m])
                                            {
                                                qio_Count++;
                                            }
                                        }

                                        while (qio_Count > 0)
                                        {
                                            if (cancellationToken.IsCancellationRequested)
                                            {
                                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                            }

                                            temp = 0x0010;
                                            qio_Count--;

                                            int tempTemp;

                                            if (source.IsDifferentialMode)
                                            {
                                                // bit が差分で立っているので None 値
                                                tempTemp = 0;
                                            }
                                            else
                                            {
                                                // Last PCM に差し中
                                                tempTemp = source.TempEncodedVector[dwPosition + 5];
                                            }

                                            temp |= (ushort)(tempTemp << 5);
                                            source.EncodedVector.Add(temp);
                                        }

                                        for (int j = 0; j < 6; j++)
                                        {
                                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                        }

                                        dwPosition += 6;
                                        Encodedcount = 3;
                                    }
                                    else if (lastFrameSize == 4)
                                    {
                                        // qio 1bit
                                        temp = 0x0010;
                                        // Last size 4: markers carry samples 4 and 5, and the
                                        // flags of samples 3 to 6 decide how sample 6 is written.
                                        qio_Count--;
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                        source.EncodedVector.Add(temp);

                                        temp = source.TempEncodedVector[dwPosition + 1];
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                        source.EncodedVector.Add(temp);

                                        //  nextTableIndex 5Bit
                                        temp = source.TempEncodedVector[dwPosition + 3];
                                        temp <<= 5;
                                        temp |= (ushort)(nextTableIndex & 0x1F);
                                        source.EncodedVector.Add(temp);

                                        temp = 0x0010;
                                        qio_Count--;

                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 4] << 5);
                                        source.EncodedVector.Add(temp);

                                        temp = 0x0010;
                                        qio_Count--;

                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 5] << 5);
                                        source.EncodedVector.Add(temp);

                                        for (int m = 3; m < 7; m++)
                                        {
                                            if (cancellationToken.IsCancellationRequested)
                                            {
                                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                            }

                                            if (source.voiceData.QIOVector[dwPosition + m])
                                            {
                                                qio_Count++;
                                            }
                                        }

                                        // Pending QIO: sample 6 rides with a marker and the rest
                                        // are drained. Otherwise sample 6 fills the low field and
                                        // tempTemp the high one.
                                        if (qio_Count > 0)
                                        {
                                            temp = 0x0010;
                                            qio_Count--;

                                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 6] << 5);
                                            source.EncodedVector.Add(temp);

                                            while (qio_Count > 0)
                                            {
                                                if (cancellationToken.IsCancellationRequested)
                                                {
                                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                                }

                                                temp = 0x0010;
                                                qio_Count--;

                                                int tempTemp;

                                                if (source.IsDifferentialMode)
                                                {
                                                    // bit が差分で立っているので None 値
                                                    tempTemp = 0;
                                                }
                                                else
                                                {
                                                    // Last PCM に差し中
                                                    tempTemp = source.TempEncodedVector[dwPosition + 6];
                                                }

                                                temp |= (ushort)(tempTemp << 5);
                                                source.EncodedVector.Add(temp);
                                            }
                                        }
                                        else
                                        {
                                            temp = source.TempEncodedVector[dwPosition + 6];

                                            int tempTemp;

                                            if (source.IsDifferentialMode)
                                            {
                                                // bit が差分で立っているので None 値
                                                tempTemp = 0;
                                            }
                                            else
                                            {
                                                // Last PCM に差し中
                                                tempTemp = source.TempEncodedVector[dwPosition + 6];
                                            }

                                            temp |= (ushort)(tempTemp << 5);
                                            source.EncodedVector.Add(temp);
                                        }

                                        for (int j = 0; j < 7; j++)
                                        {
                                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                        }

                                        dwPosition += 7;
                                        Encodedcount = 4;
                                    }
                                    else if (lastFrameSize == 5)
                                    {
                                        // qio 1bit
                                        temp = 0x0010;
                                        // Last size 5: markers carry samples 4 and 5, the flags of
                                        // samples 3 to 7 are counted, and samples 6 and 7 follow.
                                        qio_Count--;
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                        source.EncodedVector.Add(temp);

                                        temp = source.TempEncodedVector[dwPosition + 1];
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                        source.EncodedVector.Add(temp);

                                        //  nextTableIndex 5Bit
                                        temp = source.TempEncodedVector[dwPosition + 3];
                                        temp <<= 5;
                                        temp |= (ushort)(nextTableIndex & 0x1F);
                                        source.EncodedVector.Add(temp);

                                        temp = 0x0010;
                                        qio_Count--;

                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 4] << 5);
                                        source.EncodedVector.Add(temp);

                                        temp = 0x0010;
                                        qio_Count--;

                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 5] << 5);
                                        source.EncodedVector.Add(temp);

                                        for (int m = 3; m < 8; m++)
                                        {
                                            if (cancellationToken.IsCancellationRequested)
                                            {
                                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                            }

                                            if (source.voiceData.QIOVector[dwPosition + m])
                                            {
                                                qio_Count++;
                                            }
                                        }

                                        // Pending QIO: a marker carries sample 7 and the rest are
                                        // drained. Otherwise samples 6 and 7 share one word.
                                        if (qio_Count > 0)
                                        {
                                            temp = 0x0010;
                                            qio_Count--;

                                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 7] << 5);
                                            source.EncodedVector.Add(temp);

                                            while (qio_Count > 0)
                                            {
                                                if (cancellationToken.IsCancellationRequested)
                                                {
                                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                                }

                                                temp = 0x0010;
                                                qio_Count--;

                                                int tempTemp;

                                                if (source.IsDifferentialMode)
                                                {
                                                    // bit が差分で立っているので None 値
                                                    tempTemp = 0;
                                                }
                                                else
                                                {
                                                    // Last PCM に差し中
                                                    tempTemp = source.TempEncodedVector[dwPosition + 7];
                                                }

                                                temp |= (ushort)(tempTemp << 5);
                                                source.EncodedVector.Add(temp);
                                            }
                                        }
                                        else
                                        {
                                            temp = source.TempEncodedVector[dwPosition + 6];
                                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 7] << 5);
                                            source.EncodedVector.Add(temp);
                                        }

                                        for (int j = 0; j < 8; j++)
                                        {
                                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                        }

                                        dwPosition += 8;
                                        Encodedcount = 5;
                                    }
                                    else if (lastFrameSize == 6)
                                    {
                                        // qio 1bit
                                        temp = 0x0010;
                                        // Last size 6: markers carry samples 4 and 5, and the
                                        // flags of samples 3 to 8 are counted. Up to two more
                                        // markers then carry samples 7 and 8 before the drain.
                                        qio_Count--;
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                        source.EncodedVector.Add(temp);

                                        temp = source.TempEncodedVector[dwPosition + 1];
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                        source.EncodedVector.Add(temp);

                                        //  nextTableIndex 5Bit
                                        temp = source.TempEncodedVector[dwPosition + 3];
                                        temp <<= 5;
                                        temp |= (ushort)(nextTableIndex & 0x1F);
                                        source.EncodedVector.Add(temp);

                                        temp = 0x0010;
                                        qio_Count--;

                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 4] << 5);
                                        source.EncodedVector.Add(temp);

                                        temp = 0x0010;
                                        qio_Count--;

                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 5] << 5);
                                        source.EncodedVector.Add(temp);

                                        for (int m = 3; m < 9; m++)
                                        {
                                            if (source.voiceData.QIOVector[dwPosition + m])
                                            {
                                                qio_Count++;
                                            }
                                        }

                                        if (qio_Count > 0)
                                        {
                                            temp = 0x0010;
                                            qio_Count--;

                                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 7] << 5);
                                            source.EncodedVector.Add(temp);

                                            if (qio_Count > 0)
                                            {
                                                temp = 0x0010;
                                                qio_Count--;

                                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 8] << 5);
                                                source.EncodedVector.Add(temp);

                                                while (qio_Count > 0)
                                                {
                                                    if (cancellationToken.IsCancellationRequested)
                                                    {
                                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                                    }

                                                    temp = 0x0010;
                                                    qio_Count--;

                                                    int tempTemp;

                                                    if (source.IsDifferentialMode)
                                                    {
                                                        // bit が差分で立っているので None 値
                                                        tempTemp = 0;
                                                    }
                                                    else
                                                    {
                                                        // Last PCM に差し中
                                                        tempTemp = source.TempEncodedVector[dwPosition + 8];
                                                    }

                                                    temp |= (ushort)(tempTemp << 5);
                                                    source.EncodedVector.Add(temp);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // No pending QIO: samples 6 and 7 share a word, then
                                            // sample 8 is written with tempTemp above it.
                                            temp = source.TempEncodedVector[dwPosition + 6];
                                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 7] << 5);
                                            source.EncodedVector.Add(temp);

                                            temp = source.TempEncodedVector[dwPosition + 8];

                                            int tempTemp;

                                            if (source.IsDifferentialMode)
                                            {
                                                // bit が差分で立っているので None 値
                                                tempTemp = 0;
                                            }
                                            else
                                            {
                                                // Last PCM に差し中
                                                tempTemp = source.TempEncodedVector[dwPosition + 8];
                                            }

                                            temp |= (ushort)(tempTemp << 5);
                                            source.EncodedVector.Add(temp);
                                        }

                                        for (int j = 0; j < 9; j++)
                                        {
                                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                        }

                                        dwPosition += 9;
                                        Encodedcount = 6;
                                    }
                                }
                                else
                                {
                                    // QIO 1Bit
                                    temp = 0x0010;
                                    // Ordinary layout: seven words with markers in words one, four
                                    // and six carry ten samples. Encodedcount is 7, and the flags
                                    // of samples 3 to 9 are added.
                                    qio_Count--;
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                    source.EncodedVector.Add(temp);

                                    //  4Bit :QIO Bit:データ圧縮データ
                                    temp = source.TempEncodedVector[dwPosition + 1];
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                    source.EncodedVector.Add(temp);

                                    temp = source.TempEncodedVector[dwPosition + 3];
                                    temp <<= 5;
                                    temp |= (ushort)(nextTableIndex & 0x1F);
                                    source.EncodedVector.Add(temp);

                                    // LAST Bit + 4Bit Data
                                    temp = 0x0010;
                                    qio_Count--;
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 4] << 5);
                                    source.EncodedVector.Add(temp);

                                    temp = source.TempEncodedVector[dwPosition + 5];
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 6] << 5);
                                    source.EncodedVector.Add(temp);

                                    temp = 0x0010;
                                    qio_Count--;
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 7] << 5);
                                    source.EncodedVector.Add(temp);

                                    temp = source.TempEncodedVector[dwPosition + 8];
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 9] << 5);
                                    source.EncodedVector.Add(temp);

                                    bDifferentialRegister_7_Next = false;

                                    for (int j = 0; j < 10; j++)
                                    {
                                        source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                    }

                                    for (int m = 3; m < 10; m++)
                                    {
                                        if (cancellationToken.IsCancellationRequested)
                                        {
                                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                        }

                                        if (source.voiceData.QIOVector[dwPosition + m])
                                        {
                                            qio_Count++;
                                        }
                                    }

                                    dwPosition += 10;
                                    Encodedcount = 7;
                                }
                            }
                            else if ((qio_Count - 2) == 0)
                            {
                                // Exactly two pending, in front of a final frame of size 1 to 3.
                                // The same opening words are written, then one more marker, with
                                // sample 4 for sizes 2 and 3, and a drain. Encodedcount equals
                                // lastFrameSize.
                                if (dwFrameIndex == source.FrameSizeArray.Count - 2 && lastFrameSize < 4)
                                {
                                    if (lastFrameSize == 1)
                                    {
                                        // qio 1bit
                                        temp = 0x0010;
                                        qio_Count--;
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                        source.EncodedVector.Add(temp);

                                        temp = source.TempEncodedVector[dwPosition + 1];
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                        source.EncodedVector.Add(temp);

                                        //  nextTableIndex 5Bit
                                        temp = source.TempEncodedVector[dwPosition + 3];
                                        temp <<= 5;
                                        temp |= (ushort)(nextTableIndex & 0x1F);
                                        source.EncodedVector.Add(temp);

                                        temp = 0x0010;
                                        qio_Count--;

                                        int tempTemp;

                                        if (source.IsDifferentialMode)
                                        {
                                            // bit が差分で立っているので None 値
                                            tempTemp = 0;
                                        }
                                        else
                                        {
                                            // Last PCM に差し中
                                            tempTemp = source.TempEncodedVector[dwPosition + 3];
                                        }

                                        temp |= (ushort)(tempTemp << 5);
                                        source.EncodedVector.Add(temp);

                                        if (source.voiceData.QIOVector[dwPosition + 3])
                                        {
                                            qio_Count++;
                                        }

                                        while (qio_Count > 0)
                                        {
                                            if (cancellationToken.IsCancellationRequested)
                                            {
                                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                            }

                                            temp = 0x0010;
                                            qio_Count--;
                                            temp |= (ushort)(tempTemp << 5);
                                            source.EncodedVector.Add(temp);
                                        }

                                        for (int j = 0; j < 4; j++)
                                        {
                                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                        }

                                        dwPosition += 4;
                                        Encodedcount = 1;
                                    }
                                    else if (lastFrameSize == 2)
                                    {
                                        // qio 1bit
                                        temp = 0x0010;
                                        qio_Count--;
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                        source.EncodedVector.Add(temp);

                                        temp = source.TempEncodedVector[dwPosition + 1];
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                        source.EncodedVector.Add(temp);

                                        //  nextTableIndex 5Bit
                                        temp = source.TempEncodedVector[dwPosition + 3];
                                        temp <<= 5;
                                        temp |= (ushort)(nextTableIndex & 0x1F);
                                        source.EncodedVector.Add(temp);

                                        temp = 0x0010;
                                        qio_Count--;

                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 4] << 5);
                                        source.EncodedVector.Add(temp);

                                        for (int m = 3; m < 5; m++)
                                        {
                                            if (source.voiceData.QIOVector[dwPosition + m])
                                            {
                                                qio_Count++;
                                            }
                                        }

                                        while (qio_Count > 0)
                                        {
                                            if (cancellationToken.IsCancellationRequested)
                                            {
                                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                            }

                                            temp = 0x0010;
                                            qio_Count--;

                                            int tempTemp;

                                            if (source.IsDifferentialMode)
                                            {
                                                // bit が差分で立っているので None 値
                                                tempTemp = 0;
                                            }
                                            else
                                            {
                                                // Last PCM に差し中
                                                tempTemp = source.TempEncodedVector[dwPosition + 4];
                                            }

                                            temp |= (ushort)(tempTemp << 5);
                                            source.EncodedVector.Add(temp);
                                        }

                                        for (int j = 0; j < 5; j++)
                                        {
                                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                        }

                                        dwPosition += 5;
                                        Encodedcount = 2;
                                    }
                                    else if (lastFrameSize == 3)
                                    {
                                        // qio 1bit
                                        temp = 0x0010;
                                        // Last size 3: after sample 4's marker, the flags of
                                        // samples 3 to 5 decide whether a marker with sample 5 and
                                        // a drain follow.
                                        qio_Count--;
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                        source.EncodedVector.Add(temp);

                                        temp = source.TempEncodedVector[dwPosition + 1];
                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                        source.EncodedVector.Add(temp);

                                        //  nextTableIndex 5Bit
                                        temp = source.TempEncodedVector[dwPosition + 3];
                                        temp <<= 5;
                                        temp |= (ushort)(nextTableIndex & 0x1F);
                                        source.EncodedVector.Add(temp);

                                        temp = 0x0010;
                                        qio_Count--;

                                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 4] << 5);
                                        source.EncodedVector.Add(temp);

                                        for (int m = 3; m < 6; m++)
                                        {
                                            if (source.voiceData.QIOVector[dwPosition + m])
                                            {
                                                qio_Count++;
                                            }
                                        }

                                        if (qio_Count > 0)
                                        {
                                            temp = 0x0010;
                                            qio_Count--;

                                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 5] << 5);
                                            source.EncodedVector.Add(temp);

                                            while (qio_Count > 0)
                                            {
                                                if (cancellationToken.IsCancellationRequested)
                                                {
                                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                                }

                                                temp = 0x0010;
                                                qio_Count--;

                                                int tempTemp;

                                                if (source.IsDifferentialMode)
                                                {
                                                    // bit が差分で立っているので None 値
                                                    tempTemp = 0;
                                                }
                                                else
                                                {
                                                    // Last PCM に差し中
                                                    tempTemp = source.TempEncodedVector[dwPosition + 5];
                                                }

                                                temp |= (ushort)(tempTemp << 5);
                                                source.EncodedVector.Add(temp);
                                            }
                                        }

                                        for (int j = 0; j < 6; j++)
                                        {
                                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                        }

                                        dwPosition += 6;
                                        Encodedcount = 3;
                                    }
                                }
                                else
                                {
                                    // QIO 1Bit
                                    temp = 0x0010;
                                    // Ordinary layout: five words carry seven samples, with
                                    // markers in words one and four. Encodedcount is 4, and the
                                    // flags of samples 3 to 6 are added.
                                    qio_Count--;
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                    source.EncodedVector.Add(temp);

                                    //  4Bit :QIO Bit:データ圧縮データ
                                    temp = source.TempEncodedVector[dwPosition + 1];
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                    source.EncodedVector.Add(temp);

                                    temp = source.TempEncodedVector[dwPosition + 3];
                                    temp <<= 5;
                                    temp |= (ushort)(nextTableIndex & 0x1F);
                                    source.EncodedVector.Add(temp);

                                    // LAST Bit + 4Bit Data
                                    temp = 0x0010;
                                    qio_Count--;
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 4] << 5);
                                    source.EncodedVector.Add(temp);

                                    temp = source.TempEncodedVector[dwPosition + 5];
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 6] << 5);
                                    source.EncodedVector.Add(temp);

                                    bDifferentialRegister_7_Next = false;

                                    for (int j = 0; j < 7; j++)
                                    {
                                        source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                    }

                                    for (int m = 3; m < 7; m++)
                                    {
                                        if (cancellationToken.IsCancellationRequested)
                                        {
                                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                        }

                                        if (source.voiceData.QIOVector[dwPosition + m])
                                        {
                                            qio_Count++;
                                        }
                                    }
                                    dwPosition += 7;
                                    Encodedcount = 4;
                                }
                            }
                            else if ((qio_Count - 1) == 0)
                            {
                                // QIO 1Bit
                                temp = 0x0010;
                                // Exactly one pending: a marker word, a code pair and the table
                                // word carry four samples. Encodedcount is 1, and sample 3's flag
                                // becomes pending.
                                qio_Count--;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                source.EncodedVector.Add(temp);

                                //  4Bit :QIO Bit:データ圧縮データ
                                temp = source.TempEncodedVector[dwPosition + 1];
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                source.EncodedVector.Add(temp);

                                temp = source.TempEncodedVector[dwPosition + 3];
                                temp <<= 5;
                                temp |= (ushort)(nextTableIndex & 0x1F);
                                source.EncodedVector.Add(temp);

                                bDifferentialRegister_7_Next = false;

                                for (int j = 0; j < 4; j++)
                                {
                                    source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                                }

                                if (source.voiceData.QIOVector[dwPosition + 3])
                                {
                                    qio_Count++;
                                }

                                dwPosition += 4;
                                Encodedcount = 1;
                            }
                        }
                        else
                        {
                            // RLE 0Bit
                            temp = source.TempEncodedVector[dwPosition + 0];
                            // No pending QIO: a code pair and the table word carry exactly the
                            // three leftover samples, so Encodedcount is 0.
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                            source.EncodedVector.Add(temp);

                            temp = source.TempEncodedVector[dwPosition + 2];
                            temp <<= 5;
                            temp |= (ushort)(nextTableIndex & 0x1F);
                            source.EncodedVector.Add(temp);

                            bDifferentialRegister_7_Next = false;

                            for (int j = 0; j < 3; j++)
                            {
                                source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                            }
                            dwPosition += 3;
                            Encodedcount = 0;
                        }
                    }
                    else
                    {
                        // QIO 1Bit
                        temp = source.TempEncodedVector[dwPosition + 0];
                        // Nothing left: the table word carries the next frame's first sample,
                        // whose flag is then counted; Encodedcount is 1.
                        temp <<= 5;
                        temp |= (ushort)(nextTableIndex & 0x1F);
                        source.EncodedVector.Add(temp);

                        bDifferentialRegister_7_Next = false;

                        source.DecodedVector.Add(source.TempDecodedVector[dwPosition + 0]);
                        if (source.voiceData.QIOVector[dwPosition + 0])
                        {
                            qio_Count++;
                        }

                        dwPosition++;
                        Encodedcount = 1;

                    }
                }
            }

            // Final frame: count is its samples that the last boundary did not write. It is 0 when
            // a final-frame case already wrote them all.
            count = source.FrameSizeArray[source.FrameCount - 1] - Encodedcount;
            // Read from FrameSizeArray[FrameCount - 1] for the tail's comparisons against
            // FrameSize.
            lastFrameSize = source.FrameSizeArray[source.FrameCount - 1];

            // All remaining flags of the final frame are added up front, not three at a time as in
            // the main loop.
            for (int n = 0; n < count; n++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                if (source.voiceData.QIOVector[dwPosition + n])
                {
                    qio_Count++;
                }
            }

            dwPos = 0;
            // Same four-sample step as in the main loop, but only the first field of the first
            // word can take a marker, so a pass consumes 3 or 4 samples.
            while (dwPos + 4 <= count)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                int diff = 0;

                if (qio_Count > 0)
                {
                    temp = 0x0010;
                    qio_Count--;
                }
                else
                {
                    temp = source.TempEncodedVector[dwPosition + dwPos + diff];
                    diff++;
                }

                temp |= (ushort)(source.TempEncodedVector[dwPosition + dwPos + diff] << 5);
                diff++;

                source.EncodedVector.Add(temp);

                temp = source.TempEncodedVector[dwPosition + dwPos + diff];
                diff++;

                temp |= (ushort)(source.TempEncodedVector[dwPosition + dwPos + diff] << 5);
                diff++;

                source.EncodedVector.Add(temp);

                // Decoded values follow the consumed samples, 3 or 4 per pass.
                for (int j = 0; j < diff; j++)
                {
                    source.DecodedVector.Add(source.TempDecodedVector[dwPosition + dwPos + j]);
                }

                dwPos += diff;
            }

            // count now holds the 0 to 3 samples the step loop left. Each value has its own ending
            // below, and each ending closes with 0x0210.
            dwPosition += dwPos;
            count -= dwPos;

            if (count == 1)
            {
                // With a QIO pending, the sample shares a word with a marker. The table word
                // follows only when the final frame has FrameSize or FrameSize - 1 samples.
                if (qio_Count > 0)
                {
                    temp = 0x0010;
                    qio_Count--;
                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                    source.EncodedVector.Add(temp);

                    if (lastFrameSize == source.FrameSize)
                    {
                        // Non-differential mode puts the last code of the whole TempEncodedVector
                        // in the high field; differential mode leaves it 0.
                        if (!source.IsDifferentialMode)
                        {
                            temp = source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                            temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                        }
                        else
                        {
                            temp = (ushort)(nextTableIndex & 0x1F);
                        }
                        source.EncodedVector.Add(temp);
                    }
                    else
                    {
                        if (lastFrameSize == source.FrameSize - 1)
                        {
                            if (!source.IsDifferentialMode)
                            {
                                temp = source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                                temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                            }
                            else
                            {
                                temp = (ushort)(nextTableIndex & 0x1F);
                            }
                            source.EncodedVector.Add(temp);
                        }
                    }
                }
                else
                {
                    // No pending QIO: the layout depends on how far the final frame falls short of
                    // FrameSize. Example in non-differential mode with code 3: a full frame gives
                    // only 0x60 | index; a frame one or two short gives 0x63 (3 | 3 << 5), then
                    // 0x60 | index; a shorter frame gives only 0x63.
                    temp = source.TempEncodedVector[dwPosition + 0];

                    if (lastFrameSize == source.FrameSize)
                    {
                        temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                        source.EncodedVector.Add(temp);
                    }
                    else
                    {
                        if (lastFrameSize == source.FrameSize - 1)
                        {
                            if (!source.IsDifferentialMode)
                            {
                                // tempTemp keeps the plain code, because temp already holds the
                                // combined word when the table word is built.
                                int tempTemp = temp;
                                temp |= (ushort)(tempTemp << 5);
                                source.EncodedVector.Add(temp);

                                temp = (ushort)((tempTemp << 5) | (nextTableIndex & 0x1F));
                                source.EncodedVector.Add(temp);
                            }
                            else
                            {
                                // Differential mode: the first word holds the code alone, with its
                                // high field empty.
                                source.EncodedVector.Add(temp);

                                temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                source.EncodedVector.Add(temp);
                            }
                        }
                        else
                        {
                            if (lastFrameSize == source.FrameSize - 2)
                            {
                                if (!source.IsDifferentialMode)
                                {
                                    int tempTemp = temp;
                                    temp |= (ushort)(tempTemp << 5);
                                    source.EncodedVector.Add(temp);

                                    temp = (ushort)((tempTemp << 5) | (nextTableIndex & 0x1F));
                                    source.EncodedVector.Add(temp);
                                }
                                else
                                {
                                    source.EncodedVector.Add(temp);

                                    temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                    source.EncodedVector.Add(temp);
                                }
                            }
                            else
                            {
                                // More than two samples short of FrameSize: no table word is
                                // written in this ending.
                                if (!source.IsDifferentialMode)
                                {
                                    temp |= (ushort)(temp << 5);
                                    source.EncodedVector.Add(temp);
                                }
                                else
                                {
                                    source.EncodedVector.Add(temp);
                                }
                            }
                        }
                    }
                }

                // The leftover sample reaches DecodedVector whichever layout wrote it.
                source.DecodedVector.Add(source.TempDecodedVector[dwPosition + 0]);

                // Last word of the output in every tail ending.
                temp = 0x0210;
                source.EncodedVector.Add(temp);
            }
            else
            {
                if (count == 2)
                {
                    if (qio_Count > 0)
                    {
                        // Two or more pending: each sample gets its own marker, then the table
                        // word follows as in the one-sample case.
                        if ((qio_Count - 2) >= 0)
                        {
                            // QIO 1 Bit
                            temp = 0x0010;
                            qio_Count--;
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                            source.EncodedVector.Add(temp);

                            temp = 0x0010;
                            qio_Count--;
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                            source.EncodedVector.Add(temp);

                            if (lastFrameSize == source.FrameSize)
                            {
                                if (!source.IsDifferentialMode)
                                {
                                    temp = source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                                    temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                }
                                else
                                {
                                    temp = (ushort)(nextTableIndex & 0x1F);
                                }

                                source.EncodedVector.Add(temp);
                            }
                            else
                            {
                                if (lastFrameSize == source.FrameSize - 1)
                                {
                                    if (!source.IsDifferentialMode)
                                    {
                                        temp = source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                                        temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                    }
                                    else
                                    {
                                        temp = (ushort)(nextTableIndex & 0x1F);
                                    }

                                    source.EncodedVector.Add(temp);
                                }
                            }
                        }
                        else
                        {
                            // QIO 1 Bit
                            temp = 0x0010;
                            // Exactly one pending: a marker with sample 0, then sample 1 laid out
                            // like a lone sample with no QIO.
                            qio_Count--;
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                            source.EncodedVector.Add(temp);

                            temp = source.TempEncodedVector[dwPosition + 1];

                            if (lastFrameSize == source.FrameSize)
                            {
                                temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                source.EncodedVector.Add(temp);
                            }
                            else
                            {
                                if (lastFrameSize == source.FrameSize - 1)
                                {
                                    if (!source.IsDifferentialMode)
                                    {
                                        int tempTemp = temp;
                                        temp |= (ushort)(tempTemp << 5);
                                        source.EncodedVector.Add(temp);

                                        temp = (ushort)((tempTemp << 5) | (nextTableIndex & 0x1F));
                                        source.EncodedVector.Add(temp);
                                    }
                                    else
                                    {
                                        source.EncodedVector.Add(temp);

                                        temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                        source.EncodedVector.Add(temp);
                                    }
                                }
                                else
                                {
                                    if (lastFrameSize == source.FrameSize - 2)
                                    {
                                        if (!source.IsDifferentialMode)
                                        {
                                            int tempTemp = temp;
                                            temp |= (ushort)(tempTemp << 5);
                                            source.EncodedVector.Add(temp);

                                            temp = (ushort)((tempTemp << 5) | (nextTableIndex & 0x1F));
                                            source.EncodedVector.Add(temp);
                                        }
                                        else
                                        {
                                            source.EncodedVector.Add(temp);

                                            temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                            source.EncodedVector.Add(temp);
                                        }
                                    }
                                    else
                                    {
                                        if (!source.IsDifferentialMode)
                                        {
                                            temp |= (ushort)(temp << 5);
                                            source.EncodedVector.Add(temp);
                                        }
                                        else
                                        {
                                            source.EncodedVector.Add(temp);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // No pending QIO: both samples share one word, and the table word follows
                        // for frames that are full or one short.
                        temp = source.TempEncodedVector[dwPosition + 0];
                        temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                        source.EncodedVector.Add(temp);

                        if (lastFrameSize == source.FrameSize)
                        {
                            if (!source.IsDifferentialMode)
                            {
                                temp = source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                                temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                            }
                            else
                            {
                                temp = (ushort)(nextTableIndex & 0x1F);
                            }

                            source.EncodedVector.Add(temp);
                        }
                        else
                        {
                            if (lastFrameSize == source.FrameSize - 1)
                            {
                                if (!source.IsDifferentialMode)
                                {
                                    temp = source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                                    temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                }
                                else
                                {
                                    temp = (ushort)(nextTableIndex & 0x1F);
                                }

                                source.EncodedVector.Add(temp);
                            }
                        }
                    }

                    // Two decoded values, whichever layout was used.
                    for (int j = 0; j < 2; j++)
                    {
                        source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                    }

                    temp = 0x0210;
                    source.EncodedVector.Add(temp);
                }
                else
                {
                    if (count == 3)
                    {
                        if (qio_Count > 0)
                        {
                            // Three or more pending: every sample gets its own marker.
                            if ((qio_Count - 3) >= 0)
                            {
                                // QIO 1 Bit
                                temp = 0x0010;
                                qio_Count--;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                source.EncodedVector.Add(temp);

                                temp = 0x0010;
                                qio_Count--;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                                source.EncodedVector.Add(temp);

                                temp = 0x0010;
                                qio_Count--;
                                temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                source.EncodedVector.Add(temp);

                                if (lastFrameSize == source.FrameSize)
                                {
                                    if (!source.IsDifferentialMode)
                                    {
                                        temp = source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                                        temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                    }
                                    else
                                    {
                                        temp = (ushort)(nextTableIndex & 0x1F);
                                    }

                                    source.EncodedVector.Add(temp);
                                }
                                else
                                {
                                    if (lastFrameSize == source.FrameSize - 1)
                                    {
                                        if (!source.IsDifferentialMode)
                                        {
                                            temp = source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                                            temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                        }
                                        else
                                        {
                                            temp = (ushort)(nextTableIndex & 0x1F);
                                        }

                                        source.EncodedVector.Add(temp);
                                    }
                                }
                            }
                            else
                            {
                                // Exactly two pending: markers with samples 0 and 1, then sample 2
                                // laid out like a lone sample with no QIO.
                                if ((qio_Count - 2) >= 0)
                                {
                                    // QIO 1 Bit
                                    temp = 0x0010;
                                    qio_Count--;
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                    source.EncodedVector.Add(temp);

                                    temp = 0x0010;
                                    qio_Count--;
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                                    source.EncodedVector.Add(temp);

                                    temp = source.TempEncodedVector[dwPosition + 2];

                                    if (lastFrameSize == source.FrameSize)
                                    {
                                        temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                        source.EncodedVector.Add(temp);
                                    }
                                    else
                                    {
                                        if (lastFrameSize == source.FrameSize - 1)
                                        {
                                            if (!source.IsDifferentialMode)
                                            {
                                                int tempTemp = temp;
                                                temp |= (ushort)(tempTemp << 5);
                                                source.EncodedVector.Add(temp);

                                                temp = (ushort)((tempTemp << 5) | (nextTableIndex & 0x1F));
                                                source.EncodedVector.Add(temp);
                                            }
                                            else
                                            {
                                                source.EncodedVector.Add(temp);

                                                temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                                source.EncodedVector.Add(temp);
                                            }
                                        }
                                        else
                                        {
                                            if (lastFrameSize == source.FrameSize - 2)
                                            {
                                                if (!source.IsDifferentialMode)
                                                {
                                                    int tempTemp = temp;
                                                    temp |= (ushort)(tempTemp << 5);
                                                    source.EncodedVector.Add(temp);

                                                    temp = (ushort)((tempTemp << 5) | (nextTableIndex & 0x1F));
                                                    source.EncodedVector.Add(temp);
                                                }
                                                else
                                                {
                                                    source.EncodedVector.Add(temp);

                                                    temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                                    source.EncodedVector.Add(temp);
                                                }
                                            }
                                            else
                                            {
                                                if (!source.IsDifferentialMode)
                                                {
                                                    temp |= (ushort)(temp << 5);
                                                    source.EncodedVector.Add(temp);
                                                }
                                                else
                                                {
                                                    source.EncodedVector.Add(temp);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // QIO 1 Bit
                                    temp = 0x0010;
                                    // Exactly one pending: a marker with sample 0, samples 1 and 2
                                    // sharing a word, then the table word for frames that are full
                                    // or one short.
                                    qio_Count--;
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 0] << 5);
                                    source.EncodedVector.Add(temp);

                                    temp = source.TempEncodedVector[dwPosition + 1];
                                    temp |= (ushort)(source.TempEncodedVector[dwPosition + 2] << 5);
                                    source.EncodedVector.Add(temp);

                                    if (lastFrameSize == source.FrameSize)
                                    {
                                        if (!source.IsDifferentialMode)
                                        {
                                            temp = source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                                            temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                        }
                                        else
                                        {
                                            temp = (ushort)(nextTableIndex & 0x1F);
                                        }

                                        source.EncodedVector.Add(temp);
                                    }
                                    else
                                    {
                                        if (lastFrameSize == source.FrameSize - 1)
                                        {
                                            if (!source.IsDifferentialMode)
                                            {
                                                temp = source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                                                temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                            }
                                            else
                                            {
                                                temp = (ushort)(nextTableIndex & 0x1F);
                                            }

                                            source.EncodedVector.Add(temp);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // No pending QIO: samples 0 and 1 share a word, and sample 2 follows
                            // the lone-sample layout.
                            temp = source.TempEncodedVector[dwPosition + 0];
                            temp |= (ushort)(source.TempEncodedVector[dwPosition + 1] << 5);
                            source.EncodedVector.Add(temp);

                            temp = source.TempEncodedVector[dwPosition + 2];

                            if (lastFrameSize == source.FrameSize)
                            {
                                temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                source.EncodedVector.Add(temp);
                            }
                            else
                            {
                                if (lastFrameSize == source.FrameSize - 1)
                                {
                                    if (!source.IsDifferentialMode)
                                    {
                                        int tempTemp = temp;
                                        temp |= (ushort)(tempTemp << 5);
                                        source.EncodedVector.Add(temp);

                                        temp = (ushort)((tempTemp << 5) | (nextTableIndex & 0x1F));
                                        source.EncodedVector.Add(temp);
                                    }
                                    else
                                    {
                                        source.EncodedVector.Add(temp);

                                        temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                        source.EncodedVector.Add(temp);
                                    }
                                }
                                else
                                {
                                    if (lastFrameSize == source.FrameSize - 2)
                                    {
                                        if (!source.IsDifferentialMode)
                                        {
                                            int tempTemp = temp;
                                            temp |= (ushort)(tempTemp << 5);
                                            source.EncodedVector.Add(temp);

                                            temp = (ushort)((tempTemp << 5) | (nextTableIndex & 0x1F));
                                            source.EncodedVector.Add(temp);
                                        }
                                        else
                                        {
                                            source.EncodedVector.Add(temp);

                                            temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                            source.EncodedVector.Add(temp);
                                        }
                                    }
                                    else
                                    {
                                        if (!source.IsDifferentialMode)
                                        {
                                            temp |= (ushort)(temp << 5);
                                            source.EncodedVector.Add(temp);
                                        }
                                        else
                                        {
                                            source.EncodedVector.Add(temp);
                                        }
                                    }
                                }
                            }
                        }

                        // Three decoded values, whichever layout wrote them.
                        for (int j = 0; j < 3; j++)
                        {
                            source.DecodedVector.Add(source.TempDecodedVector[dwPosition + j]);
                        }

                        temp = 0x0210;
                        source.EncodedVector.Add(temp);
                    }
                    else
                    {
                        // Nothing left in the final frame: only the table word, for frames that
                        // are full or one short, and the closing word are written.
                        if (lastFrameSize == source.FrameSize)
                        {
                            if (!source.IsDifferentialMode)
                            {
                                temp = source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                                temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                            }
                            else
                            {
                                temp = (ushort)(nextTableIndex & 0x1F);
                            }

                            source.EncodedVector.Add(temp);
                        }
                        else
                        {
                            if (lastFrameSize == source.FrameSize - 1)
                            {
                                if (!source.IsDifferentialMode)
                                {
                                    temp = source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                                    temp = (ushort)((temp << 5) | (nextTableIndex & 0x1F));
                                }
                                else
                                {
                                    temp = (ushort)(nextTableIndex & 0x1F);
                                }

                                source.EncodedVector.Add(temp);
                            }
                        }

                        temp = 0x0210;
                        source.EncodedVector.Add(temp);
                    }
                }
            }

            // A nonzero count means the markers written did not match the QIOs counted. The caller
            // then gets false, while both lists keep everything that was added.
            if (qio_Count != 0)
            {
                return false;
            }

            return true;
        }
    }
}
