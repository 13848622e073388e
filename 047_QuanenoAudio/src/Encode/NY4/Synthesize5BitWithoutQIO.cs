/*
 * Turns per-sample codes into a stream of 10-bit words in source.EncodedVector and records the
 * matching decoded samples in source.DecodedVector. It first picks, from the frames sorted by
 * FrameInfoArraySortedByEE, the frames that will be stored as raw PCM. It then writes one header
 * word for the whole stream and walks frames 0 to FrameCount-2. Each frame's codes are packed two
 * to a word, and each frame boundary gets a header word, a PCM run or a mute run. The last frame's
 * leftover codes are handled separately and end in the word 528. A single index i is shared
 * between TempEncodedVector, TempDecodedVector and PCM9bitVector, so every branch must advance i
 * by exactly the samples it consumed.
 */
using Quaneno.Audio;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Quaneno.Audio.Encode.NY4
{
    //5Bit DND/DND/Mute PCM Synthesizer
    internal class Synthesize5BitWithoutQIO : AbstractSynthesize
    {
        /// <summary>
        /// Returns true once the stream is complete; cancellation at any checkpoint throws a
        /// FaultException carrying CANCEL_ENCODING instead of returning false.
        /// </summary>
        internal override bool Synthesize(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, bool bInterpolation, IOutputStreamProvider outputStreamProvider, CancellationToken cancellationToken)
        {
            int FrameSize;
            int iPCM;
            int i = 0;
            int Rest;

            ushort compressedSignalValue; //10bit
            // Holds the table index of the last header written; the last-frame section reuses it,
            // and while it is still -1 its low five bits are 31.
            int FrameType = -1;

            // Start frame of the next PCM run; -1 means none, and since fi+1 is never -1, no PCM
            // branch is taken.
            int PCMFrameEndIndex = -1 ;
            int PCMFrameIndex = 0 ;
            List<int> PCMFrameIndexList = new List<int>() ;

            if(source.OutputDumpLogFile)
            {
                OutputDumpLogFile(source,false,BitType.Bit5,outputStreamProvider) ;
            }

            PCMFrameIndexList.Clear() ;
            // Looks at up to ForcedToPCMFrameCount candidates in sorted order; iPCM counts
            // candidates looked at, not frames added.
            for (iPCM = 0; iPCM < source.ForcedToPCMFrameCount && i < source.FrameInfoArraySortedByEE.Count; i++, iPCM++)
            {
                if (cancellationToken.IsCancellationRequested)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                FrameInfo finfo = source.FrameInfoArraySortedByEE[i];
                // Skips candidates that are the first frame or one of the last two frames.
                while (finfo.FrameIndex == 0 || finfo.FrameIndex == source.FrameCount - 1 || finfo.FrameIndex==source.FrameCount-2) 
                {
                    if (cancellationToken.IsCancellationRequested)
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                    i++;
                    if (i >= source.FrameInfoArraySortedByEE.Count)
                        break;
                    finfo = source.FrameInfoArraySortedByEE[i];
                }

                // Guards the case where the skip loop ran out of candidates and finfo is still a
                // skipped frame; only indexes below FrameCount-1 are kept.
                if (finfo.FrameIndex < source.FrameCount-1)
                    PCMFrameIndexList.Add(finfo.FrameIndex);

            }

            // The runs must be visited in frame order, so the list is sorted ascending and its
            // first entry becomes the first run start.
            if (source.ForcedToPCMFrameCount != 0 && PCMFrameIndexList.Count > 0)
            {
                PCMFrameIndexList.Sort((x, y) => x.CompareTo(y));
                PCMFrameIndex = 0;
                PCMFrameEndIndex = PCMFrameIndexList[PCMFrameIndex];
            }

            //first frame

            compressedSignalValue = (ushort)(source.IsDifferentialMode ? 384 : 128);
            FrameSize = source.FrameSize;
            // The header starts from 384 in differential mode or 128 otherwise, sets bit 6 for
            // 64-sample frames and bit 5 for interpolation, and keeps the first frame's table
            // index in bits 0–4; for example differential, 64, interpolated and table 3 give
            // 384|64|32|3 = 483.
            if (FrameSize == 64)
            {
                compressedSignalValue |= 64;
            }
            if (bInterpolation)
                compressedSignalValue |= 32;//Interpolation
            int firstFrameType = source.SelectedTableIndexArray[0];
            compressedSignalValue |= (ushort)(firstFrameType & 31);
            source.EncodedVector.Add(compressedSignalValue);

            i = 0;
            // delta is how many samples of the current frame the previous boundary step already
            // consumed.
            int delta = 0;

            for (int fi = 0; fi < source.FrameCount - 1; fi ++)
            {
                if (cancellationToken.IsCancellationRequested)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                // Rest is what is left of frame fi after those carried samples; with size 64 and
                // delta 1 it is 63.
                Rest = source.FrameSizeArray[fi] - delta;
 
                // Packs codes in pairs and stops at an even count, so an odd Rest leaves one code
                // of frame fi for the boundary step.
                for (int sample = 0; sample < Rest - (Rest % 2); sample += 2)
                {
                    if (cancellationToken.IsCancellationRequested)
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                    compressedSignalValue = source.TempEncodedVector[i];
                    ushort newIntBits = source.TempEncodedVector[i + 1];
                    // The first code goes in bits 0–4 and the second in bits 5–9.
                    compressedSignalValue |= (ushort)(newIntBits << 5);
                    source.EncodedVector.Add(compressedSignalValue);

                    for (int sampleIndex = 0; sampleIndex < 2; sampleIndex++)
                        source.DecodedVector.Add(source.TempDecodedVector[i + sampleIndex]);

                    i += 2;
                }

                // Check the special frame information
                if (source.ForcedToPCMFrameCount != 0 && PCMFrameEndIndex == fi + 1)
                {
                    // A PCM run starts at frame fi+1; its table index goes in the header even
                    // though the run is stored as PCM.
                    FrameType = source.SelectedTableIndexArray[fi + 1];
                    // Both branches write the same two words, code i shifted up with the table
                    // index below and then 512 with code i+1; they differ only in delta. With an
                    // odd Rest, code i is frame fi's leftover, so only one code of fi+1 is used;
                    // with an even Rest, both are.
                    if (Rest % 2 == 1)
                    {
                        compressedSignalValue = source.TempEncodedVector[i];
                        compressedSignalValue <<= 5;
                        compressedSignalValue |= (ushort)(FrameType & 31);
                        source.EncodedVector.Add(compressedSignalValue);
                        compressedSignalValue = 512;
                        ushort newIntBits = source.TempEncodedVector[i + 1];
                        compressedSignalValue |= newIntBits;
                        source.EncodedVector.Add(compressedSignalValue);

                        for (int idx = 0; idx < 2; idx++)
                            source.DecodedVector.Add(source.TempDecodedVector[i + idx]);

                        i += 2;
                        delta = 1 ;
                    }
                    else
                    {
                        compressedSignalValue = source.TempEncodedVector[i];
                        compressedSignalValue <<= 5;
                        compressedSignalValue |= (ushort)(FrameType & 31);
                        source.EncodedVector.Add(compressedSignalValue);
                        compressedSignalValue = 512;
                        ushort newIntBits = source.TempEncodedVector[i + 1];
                        compressedSignalValue |= newIntBits;
                        source.EncodedVector.Add(compressedSignalValue);

                        for (int idx = 0; idx < 2; idx++)
                            source.DecodedVector.Add(source.TempDecodedVector[i + idx]);

                        i += 2;
                        delta = 2;
                    }

                    // Samples of the PCM frame still to write after the two codes already used.
                    Rest = source.FrameSizeArray[PCMFrameEndIndex] - delta ;
                    fi = PCMFrameEndIndex ;
                    // Consecutive PCM frames handling
                    if (PCMFrameIndex<PCMFrameIndexList.Count-1)
                    {
                        // Adjacent list entries are merged into one run by adding their sizes and
                        // moving fi forward. The loop never merges the list's final entry. Once
                        // the list is exhausted, PCMFrameEndIndex equals a frame already passed,
                        // so it cannot match fi+1 again.
                        PCMFrameIndex++ ;
                        PCMFrameEndIndex = PCMFrameIndexList[PCMFrameIndex] ;
                        while(PCMFrameEndIndex==fi+1 && PCMFrameIndex<PCMFrameIndexList.Count-1)
                        {
                            if (cancellationToken.IsCancellationRequested)
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                            Rest += source.FrameSizeArray[PCMFrameEndIndex] ;
                            fi = PCMFrameEndIndex ;
                            PCMFrameIndex++;
                            PCMFrameEndIndex = PCMFrameIndexList[PCMFrameIndex];
                        }
                    }

                    // Each PCM word holds a 9-bit sample from PCM9bitVector in bits 1–9, with bit
                    // 0 cleared; Rest 62 gives 61 such words before the closing one.
                    for (int idx = 0; idx < Rest-1; idx++)
                    {
                        if (cancellationToken.IsCancellationRequested)
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                        source.EncodedVector.Add((ushort)((source.voiceData.PCM9bitVector[i+idx] << 1) & 1022));
                        source.DecodedVector.Add(source.voiceData.PCM9bitVector[i + idx]);
                    }
                    // The closing PCM word takes its sample from TempDecodedVector and sets bit 0,
                    // which marks the end of the run.
                    source.EncodedVector.Add((ushort)((source.TempDecodedVector[i + (Rest-1)] << 1) | 1));
                    source.DecodedVector.Add(source.TempDecodedVector[i + (Rest - 1)]);

                    i += Rest;

                    // Writes the header of the frame after the run, with that frame's first code
                    // in the high bits, so one sample of it is consumed and delta becomes 1.
                    FrameType = source.SelectedTableIndexArray[fi + 1];
                    compressedSignalValue = source.TempEncodedVector[i];
                    compressedSignalValue <<= 5;
                    compressedSignalValue |= (ushort)(FrameType & 31);
                    source.EncodedVector.Add(compressedSignalValue);
                    source.DecodedVector.Add(source.TempDecodedVector[i]);
                    i++;
                    delta = 1;
                }
                else
                {
                    // Mute handling for frame fi+1 happens only when Rest is odd; with an even
                    // Rest the mute frame gets an ordinary header.
                    if (source.CheckMuteFrameArray[fi + 1])
                    {
                        FrameType = source.SelectedTableIndexArray[fi + 1];
                        if (Rest % 2 == 1)
                        {
                            // Writes the header word, then a packed pair of codes, then 512 with
                            // one more code, then a PCM word with bit 0 set, taking four samples
                            // in all before the mute run.
                            compressedSignalValue = source.TempEncodedVector[i];
                            compressedSignalValue <<= 5;
                            compressedSignalValue |= (ushort)(FrameType & 31);
                            source.EncodedVector.Add(compressedSignalValue);
                            source.DecodedVector.Add(source.TempDecodedVector[i]);
                            i++ ;

                            compressedSignalValue = source.TempEncodedVector[i];
                            ushort newIntBits = source.TempEncodedVector[i + 1];
                            compressedSignalValue |= (ushort)(newIntBits << 5);
                            source.EncodedVector.Add(compressedSignalValue);
                            compressedSignalValue = 512;
                            newIntBits = source.TempEncodedVector[i + 2];
                            compressedSignalValue |= newIntBits;
                            source.EncodedVector.Add(compressedSignalValue);
                            source.EncodedVector.Add((ushort)((source.voiceData.PCM9bitVector[i + 3] << 1) | 1));

                            for (int j1 = 0; j1 < 4; j1++)
                                source.DecodedVector.Add(source.TempDecodedVector[i + j1]);

                            i += 4;
                            delta = 4;
                            // fi moves onto the mute frame, and the while loop then adds every
                            // directly following mute frame to Rest.
                            Rest = source.FrameSizeArray[fi + 1] - delta;
                            fi += 1;

                            // Consecutive mute frames
                            while (source.CheckMuteFrameArray[fi + 1])
                            {
                                if (cancellationToken.IsCancellationRequested)
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                                Rest += source.FrameSizeArray[fi + 1];
                                fi++;
                            }
                            // Encodes the mute length as one zero word per 40 samples plus a
                            // closing word with bit (Rest%40)/4 set. For example, Rest 100 gives
                            // 0, 0, 32 and Rest 30 gives the single word 128.
                            int lastFew = Rest % 40 / 4;
                            int lastFewBitCount = Rest / 40;
                            if (lastFewBitCount > 0 && lastFew > 0)
                            {
                                for (int idx = 0; idx < lastFewBitCount; idx++)
                                {
                                    source.EncodedVector.Add((ushort)0);
                                }
                                compressedSignalValue = (ushort)(1 << lastFew);
                                source.EncodedVector.Add(compressedSignalValue);
                            }
                            else if (lastFewBitCount > 0 && lastFew == 0)
                            {
                                for (int idx = 0; idx < lastFewBitCount - 1; idx++)
                                {
                                    source.EncodedVector.Add((ushort)0);
                                }
                                source.EncodedVector.Add((ushort)512);

                            }
                            else
                            {
                                compressedSignalValue = (ushort)(1 << lastFew);
                                source.EncodedVector.Add(compressedSignalValue);
                            }

                            // Fills the decoded output with the value 256 for the muted samples,
                            // four fewer when lastFew is 0, while i still skips the full Rest.
                            for (int n = 0; n < Rest - ((lastFew == 0) ? 4 : 0); n++)
                            {
                                source.DecodedVector.Add((short)256);
                            }

                            i += Rest;

                            // Writes the header of the frame after the mute run with its first
                            // code, so delta becomes 1.
                            FrameType = source.SelectedTableIndexArray[fi + 1];
                            compressedSignalValue = source.TempEncodedVector[i];
                            compressedSignalValue <<= 5;
                            compressedSignalValue |= (ushort)(FrameType & 31);
                            source.EncodedVector.Add(compressedSignalValue);
                            source.DecodedVector.Add(source.TempDecodedVector[i]);
                            i++ ;
                            delta = 1;
                        }
                        else
                        {
                            // Writes the same header layout as the other boundary cases, using the
                            // table index read above, and carries one sample into frame fi+1.
                            compressedSignalValue = source.TempEncodedVector[i];
                            compressedSignalValue <<= 5;
                            compressedSignalValue |= (ushort)(FrameType & 31);
                            source.EncodedVector.Add(compressedSignalValue);
                            source.DecodedVector.Add(source.TempDecodedVector[i]);
                            i++;
                            delta = 1;
                        }
                    }
                    else
                    {
                        // On a normal boundary the header always holds code i in its high bits and
                        // frame fi+1's table index in its low bits.
                        FrameType = source.SelectedTableIndexArray[fi + 1];
                        if (Rest % 2 == 1)
                        {
                            compressedSignalValue = source.TempEncodedVector[i];
                            compressedSignalValue <<= 5;
                            compressedSignalValue |= (ushort)(FrameType & 31);
                            source.EncodedVector.Add(compressedSignalValue);
                            source.DecodedVector.Add(source.TempDecodedVector[i]);
                            i++;
                            // With an odd Rest, code i was frame fi's leftover, so frame fi+1
                            // starts with nothing consumed.
                            delta = 0;
                        }
                        else
                        {
                            compressedSignalValue = source.TempEncodedVector[i];
                            compressedSignalValue <<= 5;
                            compressedSignalValue |= (ushort)(FrameType & 31);
                            source.EncodedVector.Add(compressedSignalValue);
                            source.DecodedVector.Add(source.TempDecodedVector[i]);
                            i++;
                            // With an even Rest, code i is the first sample of frame fi+1, so one
                            // sample is carried.
                            delta = 1;
                        }
                    }
                }
            }

            //Last frame
            Rest = source.FrameSizeArray[source.FrameCount - 1] - delta;
            // For the last frame, Last is 1 when one code is left after pairing.
            int Last = Rest % 2;
            int RestAssunStd = Rest - Last;

            for (int sample = 0; sample < RestAssunStd; sample += 2)
            {
                if (cancellationToken.IsCancellationRequested)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                compressedSignalValue = source.TempEncodedVector[i];
                ushort newIntBits = source.TempEncodedVector[i + 1];
                compressedSignalValue |= (ushort)(newIntBits << 5);
                source.EncodedVector.Add(compressedSignalValue);

                for (int sampleIndex = 0; sampleIndex < 2; sampleIndex++)
                    source.DecodedVector.Add(source.TempDecodedVector[i + sampleIndex]);

                i += 2;
            }

            // With nothing left, a closing header is added only if the last frame is full-size or
            // one short. It holds the last code of TempEncodedVector shifted up, or just the table
            // index in differential mode. It always ends with 528, which is bit 9 plus bit 4.
            if (Last == 0)
            {
                if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize)
                {

                    if (!source.IsDifferentialMode)
                    {
                        compressedSignalValue = source.TempEncodedVector[source.TempEncodedVector.Count-1];
                        compressedSignalValue = (ushort)((compressedSignalValue << 5) | (ushort)(FrameType & 31));
                    }
                    else
                    {
                        // Differential mode puts no sample code in this header, only the table
                        // index.
                        compressedSignalValue = (ushort)(FrameType & 31);
                    }
                    source.EncodedVector.Add(compressedSignalValue);
                }
                else if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize - 1)
                {
                    if (!source.IsDifferentialMode)
                    {
                        compressedSignalValue = source.TempEncodedVector[source.TempEncodedVector.Count - 1];
                        compressedSignalValue = (ushort)((compressedSignalValue << 5) | (ushort)(FrameType & 31));
                    }
                    else
                    {
                        compressedSignalValue = (ushort)(FrameType & 31);
                    }
                    source.EncodedVector.Add(compressedSignalValue);
                }
                compressedSignalValue = (ushort)528;
                source.EncodedVector.Add(compressedSignalValue);
            }
            else
            {
                // With one code left, the words written depend on how much shorter the last frame
                // is than FrameSize. Either way, that code's decoded sample and then 528 follow.
                compressedSignalValue = source.TempEncodedVector[i];
                if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize)
                {
                    compressedSignalValue = (ushort)((compressedSignalValue << 5) | (ushort)(FrameType & 31));
                    source.EncodedVector.Add(compressedSignalValue);
                }
                else if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize - 1)
                {
                    if (!source.IsDifferentialMode)
                    {
                        // In non-differential mode the leftover code is written in both halves of
                        // a pair word, and then again in a header with the table index.
                        ushort lastSignal = compressedSignalValue;
                        compressedSignalValue |= (ushort)(lastSignal << 5);
                        source.EncodedVector.Add(compressedSignalValue);

                        compressedSignalValue = (ushort)((lastSignal << 5) | (ushort)(FrameType & 31));
                        source.EncodedVector.Add(compressedSignalValue);
                    }
                    else
                    {
                        source.EncodedVector.Add(compressedSignalValue);
                        compressedSignalValue = (ushort)((compressedSignalValue << 5) | (ushort)(FrameType & 31));
                        source.EncodedVector.Add(compressedSignalValue);
                    }
                }
                else if (source.FrameSizeArray[source.FrameCount - 1] == source.FrameSize - 2)
                {
                    if (!source.IsDifferentialMode)
                    {
                        ushort lastSignal = compressedSignalValue;
                        compressedSignalValue |= (ushort)(lastSignal << 5);
                        source.EncodedVector.Add(compressedSignalValue);

                        compressedSignalValue = (ushort)((lastSignal << 5) | (ushort)(FrameType & 31));
                        source.EncodedVector.Add(compressedSignalValue);
                    }
                    else
                    {
                        source.EncodedVector.Add(compressedSignalValue);
                        compressedSignalValue = (ushort)((compressedSignalValue << 5) | (ushort)(FrameType & 31));
                        source.EncodedVector.Add(compressedSignalValue);
                    }
                }
                else
                {
                    // When the last frame is more than two samples short, no table index is
                    // written, only the leftover code, doubled in non-differential mode.
                    if (!source.IsDifferentialMode)
                    {
                        compressedSignalValue |= (ushort)(compressedSignalValue << 5);                        
                        source.EncodedVector.Add(compressedSignalValue);
                    }
                    else
                    {
                        source.EncodedVector.Add(compressedSignalValue);
                    }
                }
                source.DecodedVector.Add(source.TempDecodedVector[i]);
                compressedSignalValue = (ushort)528;
                source.EncodedVector.Add(compressedSignalValue);
            }

            return true;
        }
    }
}
