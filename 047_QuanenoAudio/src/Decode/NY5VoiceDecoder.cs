/*
 * Decodes one NY5 voice stream into signed 16-bit samples. The stream comes from a V5xFile inside
 * a DecodingConfigure or from an NY5RawDataDecodingConfigure. Its bytes are read as little-endian
 * words: the first word picks the starting coding, and the main loop sorts later words into
 * FrameData runs of equal mode and scale code, switching coding at in-stream markers and stopping
 * at each coding's end word. Later passes drop leftover marker codes and carry one running 10-bit
 * value through DecodeToPCM10, widening it with PCM10ToCM16. Any exception yields an empty
 * DecodingResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Encode.NY5;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Decode
{
    /// <summary>
    /// Holds no fields: each call builds its own reader, frame list and running value, so one
    /// instance can decode any number of streams.
    /// </summary>
    internal class NY5VoiceDecoder : IVoiceDecoder
    {
        public IDecodingResult Decode(IDecodingConfigure iconfigure)
        {
            try
            {
                NY5RawDataDecodingConfigure configure = null;

                // Only two configure shapes are accepted. A DecodingConfigure whose Source is not
                // a V5xFile leaves configure null, so the exception below is thrown and the catch
                // turns it into an empty result.
                ObjectUtils.Switch(
                    ObjectUtils.Case<DecodingConfigure>(config =>
                    {
                        if(!(config.Source is Core.V5xFile)) return;

                        var source = config.Source as Core.V5xFile;

                        configure = new NY5RawDataDecodingConfigure(source);
                    }),
                    ObjectUtils.Case<NY5RawDataDecodingConfigure>(config => { configure = config; })
                )(iconfigure);

                if (configure == null) throw new Exception("set configure not support this function.");

                var data = configure.Data;
                // Created before parsing so that the early returns for an unknown or unhandled
                // coding still carry the sample rate, though with no samples.
                var result = new DecodingResult(null, 0)
                             {
                                 SamplesPerSecond = configure.SamplesPerSecond
                             };
                var frameDataList = new List<FrameData>();
                var resultList = new List<short>();

                // Reading past the end throws, and the outer catch then returns an empty result,
                // so a stream whose data runs out before its end word yields no samples at all.
                using (var ms = new BinaryReader(new MemoryStream(data)))
                {
                    // EncodingFactor of the first ScaleCode data is 13 or 22, 23
                    var data_H = ms.ReadUInt16();
                    var encodingFactor = VoiceEncodingFactor.Unknow;
                    var isPDM2Mode = false;

                    // Toggled before each ADPCM word is used, so the first word counts as the odd
                    // one of a pair; odd words open a pair and carry the low scale bits, even
                    // words close it.
                    var isEvenScaleCodeDataPos = true; // Start with the odd data position
                    // Holds bits 8-9 of an odd 4-bit word until the even word supplies bits 2-3 of
                    // the pair's fifth code.
                    UInt16 lastScaleCodeTop4Bit = 0;

                    // Bits 5-9 equal to 0x06 select 10-bit PCM. Otherwise, bit 5 set with bits 8-9
                    // clear selects ADPCM, where bit 6 picks 5-bit over 4-bit and bit 7 the
                    // differential mode; otherwise bit 8 selects non-differential 5-bit. For
                    // 0x0060: 0x60 & 0x3E0 is 0x60, not 0xC0, but 0x60 & 0x320 is 0x20, bit 6 is
                    // set and bit 7 clear, giving non-differential 5-bit.
                    if ((data_H & 0x3E0) == 0xC0)
                    {
                        encodingFactor = VoiceEncodingFactor.Bit13EncodingFactor_APCMCode13AscendingOrder;
                    }
                    else if ((data_H & 0x320) == 0x20)
                    {
                        encodingFactor = (data_H & 0x40) == 0x40 ? VoiceEncodingFactor.Bit23EncodingFactor_DPCM5th : VoiceEncodingFactor.Bit22EncodingFactor_DPCM4th;
                        isPDM2Mode = (data_H & 0x80) == 0x80;
                    }
                    else if ((data_H & 0x100) == 0x100)
                    {
                        encodingFactor = VoiceEncodingFactor.Bit23EncodingFactor_DPCM5th;
                    }

                    if (encodingFactor == VoiceEncodingFactor.Unknow) return result; // voice data decoding failed.

                    // isBreakNextFrame is set by the PCM escape word 0x3FF and makes the next PCM
                    // word a command rather than a sample.
                    var isLoop = true;
                    var isBreakNextFrame = false;
                    while (isLoop)
                    {
                        var scaleCode = 0;

                        switch (encodingFactor)
                        {
                            case VoiceEncodingFactor.Bit13EncodingFactor_APCMCode13AscendingOrder:
                                data_H = ms.ReadUInt16();

                                // The word after an escape: bit 4 clear ends the stream; 0x04 in
                                // bits 5-9 is skipped; the ADPCM patterns switch coding with this
                                // word consumed; 0x06 in bits 5-9 stays in PCM; anything else
                                // stores both 0x3FF and this word as samples.
                                if (isBreakNextFrame)
                                {
                                    if ((data_H & 0x10) == 0x0)
                                    {
                                        isLoop = false;
                                        break;
                                    }

                                    if ((data_H & 0x3E0) == 0x80)
                                    {
                                        isBreakNextFrame = false;
                                        break;
                                    }
                                    if ((data_H & 0x320) == 0x20)
                                    {
                                        encodingFactor = (data_H & 0x40) == 0x40 ? VoiceEncodingFactor.Bit23EncodingFactor_DPCM5th : VoiceEncodingFactor.Bit22EncodingFactor_DPCM4th;
                                        isPDM2Mode = (data_H & 0x80) == 0x80;
                                    }
                                    else if ((data_H & 0x300) == 0x100)
                                    {
                                        encodingFactor = VoiceEncodingFactor.Bit23EncodingFactor_DPCM5th;
                                    }
                                    else if ((data_H & 0x3E0) == 0xC0)
                                    {
                                        isBreakNextFrame = false;
                                    }
                                    else
                                    {
                                        if(frameDataList.Count == 0 || frameDataList[frameDataList.Count - 1].Mode != EncodedMode.PCM)
                                            frameDataList.Add(new FrameData(10)
                                                              {
                                                                  Mode = EncodedMode.PCM,
                                                                  ScaleCode = -1
                                                              });
                                        frameDataList[frameDataList.Count - 1].DataList.Add((short) 0x3FF);
                                        frameDataList[frameDataList.Count - 1].DataList.Add((short) data_H);
                                        isBreakNextFrame = false;
                                    }
                                    
                                }
                                else
                                {
                                    // Plain PCM words are stored as raw 10-bit samples, with
                                    // consecutive ones sharing one PCM frame.
                                    if (data_H != 0x3FF)
                                    {
                                        if (frameDataList.Count == 0 ||
                                            frameDataList[frameDataList.Count - 1].Mode != EncodedMode.PCM)
                                            frameDataList.Add(new FrameData(10)
                                                              {
                                                                  Mode = EncodedMode.PCM,
                                                                  ScaleCode = -1
                                                              });
                                        frameDataList[frameDataList.Count - 1].DataList.Add((short) data_H);
                                    }
                                    else
                                    {
                                        isBreakNextFrame = true;
                                    }
                                }
                                break;
                            case VoiceEncodingFactor.Bit22EncodingFactor_DPCM4th:
                                isBreakNextFrame = false;

                                // isPDM2Mode is the differential flag; it is re-read for every
                                // word because a marker in this case can change it.
                                var isDiff = isPDM2Mode;

                                // Interpret as a 12-bit/4-bit scale code
                                data_H = ms.ReadUInt16();

                                isEvenScaleCodeDataPos = !isEvenScaleCodeDataPos;

                                // Both low nibbles equal to 8 is the 4-bit end word.
                                if ((data_H & 0xFF) == 0x88)
                                {
                                    isLoop = false;
                                    break;
                                }
                                // The 6-bit scale index is split across a pair. Bits 10-12 of the
                                // odd word give bits 0-2, and bits 10-12 of the even word, peeked
                                // by reading and rewinding two bytes, give bits 3-5. With odd
                                // 0x0C00 (3) and even 0x1400 (5) the index is 3 | 5 << 3 = 43. At
                                // the very end of the data the peek is skipped and only the low
                                // three bits are used.
                                if (!isEvenScaleCodeDataPos)
                                {
                                    scaleCode = (data_H & 0x1C00) >> 10;
                                    if (ms.BaseStream.Position + 2 <= ms.BaseStream.Length)
                                    {
                                        scaleCode |= (ms.ReadUInt16() & 0x1C00) >> 7;
                                        ms.BaseStream.Position -= 2;
                                    }
                                }

                                // A new frame opens when there is none yet, when the mode differs
                                // from the last frame's, or on an odd word whose scale code
                                // differs from the current frame's. Scale is only compared on odd
                                // words, since only they compute one.
                                if (frameDataList.Count == 0 ||
                                    frameDataList[frameDataList.Count - 1].Mode !=
                                    (isDiff ? EncodedMode.FourDiff : EncodedMode.FourNonDiff) ||
                                    (!isEvenScaleCodeDataPos && frameDataList[frameDataList.Count - 1].ScaleCode != scaleCode))
                                {
                                    frameDataList.Add(new FrameData(10)
                                                      {
                                                          Mode = isDiff ? EncodedMode.FourDiff : EncodedMode.FourNonDiff,
                                                          ScaleCode = scaleCode
                                                      });
                                }

                                var frameData = frameDataList[frameDataList.Count - 1];

                                // Each word yields two codes, from its low and high nibble. A pair
                                // of words adds a fifth code built from bits 8-9 of both, so two
                                // words hold five 4-bit codes.
                                frameData.DataList.Add((short) (data_H & 0x000F));
                                frameData.DataList.Add((short) ((data_H & 0x00F0) >> 4));

                                if (!isEvenScaleCodeDataPos)
                                {
                                    lastScaleCodeTop4Bit = (UInt16) ((data_H & 0x300) >> 8);
                                }
                                else
                                {
                                    // Example: odd-word bits 8-9 of 2 and even-word bits 8-9 of 2
                                    // give 2 | 2 << 2 = 0xA as the fifth code.
                                    lastScaleCodeTop4Bit |= (UInt16) ((data_H & 0x300) >> 6);
                                    frameData.DataList.Add((short) lastScaleCodeTop4Bit);

                                    // A fifth code of 8 after a nonzero high nibble in this word
                                    // is a switch marker. 0xC selects PCM; low bits of 2 select
                                    // ADPCM, with bit 2 choosing 5-bit and bit 3 differential; low
                                    // bit 1 selects non-differential 5-bit; any other value leaves
                                    // every code in place. After a zero high nibble, or after a
                                    // switch, the nibble and the marker are removed and the pair
                                    // count restarts.
                                    if ((frameData.DataList[frameData.DataList.Count - 1] & 0xf) == 0x8)
                                    {
                                        if ((frameData.DataList[frameData.DataList.Count - 2] & 0xf) != 0x0)
                                        {
                                            if ((frameData.DataList[frameData.DataList.Count - 2] & 0xf) == 0xc)
                                            {
                                                encodingFactor = VoiceEncodingFactor.Bit13EncodingFactor_APCMCode13AscendingOrder;
                                            }
                                            else if((frameData.DataList[frameData.DataList.Count - 2] & 0x3) == 0x2)
                                            {
                                                encodingFactor = (frameData.DataList[frameData.DataList.Count - 2] & 0x4) == 0x4 ? VoiceEncodingFactor.Bit23EncodingFactor_DPCM5th : VoiceEncodingFactor.Bit22EncodingFactor_DPCM4th;
                                                isPDM2Mode = (frameData.DataList[frameData.DataList.Count - 2] & 0x8) == 0x8;
                                            }
                                            else if ((frameData.DataList[frameData.DataList.Count - 2] & 0x1) == 0x1)
                                            {
                                                encodingFactor = VoiceEncodingFactor.Bit23EncodingFactor_DPCM5th;
                                            }else
                                                break;
                                        }

                                        frameData.DataList.RemoveRange(frameData.DataList.Count - 2, 2);

                                        isEvenScaleCodeDataPos = true;
                                    }
                                }
                                break;
                            // Same pairing and scale-code scheme as the 4-bit case, but each word
                            // holds two 5-bit codes in bits 0-4 and 5-9 and no fifth code.
                            case VoiceEncodingFactor.Bit23EncodingFactor_DPCM5th:
                                isBreakNextFrame = false;

                                isDiff = isPDM2Mode;

                                // Interpret as a 13bit/5bit scale code
                                data_H = ms.ReadUInt16();

                                isEvenScaleCodeDataPos = !isEvenScaleCodeDataPos;

                                // 0x210 in bits 0-9 means both codes are 0x10, the 5-bit end word.
                                if ((data_H & 0x3FF) == 0x210)
                                {
                                    isLoop = false;
                                    break;
                                }

                                if (!isEvenScaleCodeDataPos)
                                {
                                    scaleCode = (data_H & 0x1C00) >> 10;
                                    if (ms.BaseStream.Position + 2 <= ms.BaseStream.Length)
                                    {
                                        scaleCode |= (ms.ReadUInt16() & 0x1C00) >> 7;
                                        ms.BaseStream.Position -= 2;
                                    }
                                }

                                if (frameDataList.Count == 0 ||
                                    frameDataList[frameDataList.Count - 1].Mode !=
                                    (isDiff ? EncodedMode.FiveDiff : EncodedMode.FiveNonDiff) ||
                                    (!isEvenScaleCodeDataPos && frameDataList[frameDataList.Count - 1].ScaleCode != scaleCode))
                                {
                                    frameDataList.Add(new FrameData(10)
                                                      {
                                                          Mode = isDiff ? EncodedMode.FiveDiff : EncodedMode.FiveNonDiff,
                                                          ScaleCode = scaleCode
                                                      });
                                }

                                var fiveBitFrame = frameDataList[frameDataList.Count - 1];

                                fiveBitFrame.DataList.Add((short) (data_H & 0x001F));
                                fiveBitFrame.DataList.Add((short) ((data_H & 0x03E0) >> 5));

                                if (isEvenScaleCodeDataPos)
                                {
                                    // On an even word, a first odd-word code of 0x10 (four entries
                                    // back) followed by a marker in this word's high code: 0x2
                                    // only removes both codes, 0x6 switches to PCM, (x & 0x19) ==
                                    // 1 switches ADPCM with bit 1 for 5-bit and bit 2 for
                                    // differential, and (x & 0x18) == 8 switches to
                                    // non-differential 5-bit.
                                    if ((fiveBitFrame.DataList[fiveBitFrame.DataList.Count - 4] & 0x1f) == 0x10)
                                    {
                                        bool endChk = false;
                                        if ((fiveBitFrame.DataList[fiveBitFrame.DataList.Count - 1] & 0x1f) == 0x2)
                                        {
                                            endChk = true;
                                        }
                                        else if ((fiveBitFrame.DataList[fiveBitFrame.DataList.Count - 1] & 0x1f) == 0x6)
                                        {
                                            endChk = true;
                                            encodingFactor = VoiceEncodingFactor.Bit13EncodingFactor_APCMCode13AscendingOrder;

                                        }
                                        else if ((fiveBitFrame.DataList[fiveBitFrame.DataList.Count - 1] & 0x19) == 0x1)
                                        { 
                                            endChk = true;
                                            encodingFactor = (fiveBitFrame.DataList[fiveBitFrame.DataList.Count - 1] & 0x2) == 0x2 ? VoiceEncodingFactor.Bit23EncodingFactor_DPCM5th : VoiceEncodingFactor.Bit22EncodingFactor_DPCM4th;
                                            isPDM2Mode = (fiveBitFrame.DataList[fiveBitFrame.DataList.Count - 1] & 0x4) == 0x4;
                                        }
                                        else if ((fiveBitFrame.DataList[fiveBitFrame.DataList.Count - 1] & 0x18) == 0x8)
                                        {
                                            endChk = true;
                                            encodingFactor = VoiceEncodingFactor.Bit23EncodingFactor_DPCM5th;

                                        }

                                        if (endChk)
                                        {
                                            // The 0x10 is removed first, so Count - 1 afterwards
                                            // still points at the marker.
                                            fiveBitFrame.DataList.RemoveAt(fiveBitFrame.DataList.Count - 4);
                                            fiveBitFrame.DataList.RemoveAt(fiveBitFrame.DataList.Count - 1);
                                            isEvenScaleCodeDataPos = true;
                                        }
                                    }
                                }
                                break;
                            default:
                                // Only reached for a coding no case handles; it returns the
                                // rate-only result.
                                return result;
                        }
                    }
                }

                // Codes still equal to 8 (4-bit) or 16 (5-bit) are dropped from every ADPCM frame.
                // In the sign-magnitude reading below these are negative zero, and the pass also
                // removes markers the loop left in place.
                foreach (var frameData in frameDataList)
                {
                    if (new[]
                        {
                            EncodedMode.FourDiff, EncodedMode.FourNonDiff
                        }.Contains(frameData.Mode))
                    {
                        for (var i = frameData.DataList.Count - 1; i >= 0; i--)
                        {
                            if (frameData.DataList[i] == 8)
                                frameData.DataList.RemoveAt(i);
                        }
                    }
                    else if (new[]
                             {
                                 EncodedMode.FiveDiff, EncodedMode.FiveNonDiff
                             }.Contains(frameData.Mode))
                    {
                        for (var i = frameData.DataList.Count - 1; i >= 0; i--)
                        {
                            if (frameData.DataList[i] == 16)
                                frameData.DataList.RemoveAt(i);
                        }
                    }
                }

                // The running 10-bit value starts at 512, which PCM10ToCM16 maps to 0. Each PCM
                // sample overwrites it, so a following ADPCM frame continues from the last PCM
                // level.
                short encodedData = 512;
                foreach (var frameData in frameDataList)
                {
                    switch (frameData.Mode)
                    {
                        case EncodedMode.PCM:
                            foreach (var dataList in frameData.DataList)
                            {
                                encodedData = dataList;
                                resultList.Add(PCM10ToCM16((ushort) dataList));
                            }
                            break;
                        case EncodedMode.FourDiff:
                        case EncodedMode.FourNonDiff:
                            foreach (var dataList in frameData.DataList)
                            {
                                // 4-bit codes are sign-magnitude: bit 3 is the sign and bits 0-2
                                // the step, so 0xB gives -3. 5-bit codes use bit 4 and bits 0-3.
                                encodedData = (short) DecodeToPCM10(encodedData, frameData.Differential, false, frameData.ScaleCode, (dataList & 8) == 8 ? -(dataList & 7) : dataList & 7);
                                resultList.Add(PCM10ToCM16((ushort) encodedData));
                            }
                            break;
                        case EncodedMode.FiveDiff:
                        case EncodedMode.FiveNonDiff:
                            foreach (var dataList in frameData.DataList)
                            {
                                encodedData = (short) DecodeToPCM10(encodedData, frameData.Differential, true, frameData.ScaleCode, (dataList & 16) == 16 ? -(dataList & 15) : dataList & 15);
                                resultList.Add(PCM10ToCM16((ushort) encodedData));
                            }
                            break;
                    }
                }

                result.SampleDatas = resultList.ToArray();
                result.Success = true;
                return result;
            }
            catch(Exception e)
            {
                return new DecodingResult(null, 0);
            }
        }

        /// <summary>
        /// Maps unsigned 10-bit 0..1023 to signed 16-bit by shifting into the top bits and removing
        /// the midpoint: 512 gives 0, 0 gives -32768 and 1023 gives 32704.
        /// </summary>
        private static short PCM10ToCM16(UInt16 data)
        {
            return (short) ((data << 6) - 0x8000);
        }

        /// <summary>
        /// 4-bit steps are doubled to index the even columns of the scale tables (step 3 reads
        /// column 6), while 5-bit steps index directly. Differential mode adds the table value to,
        /// or subtracts it from, the previous value. Otherwise positive codes count up from 0x200
        /// and negative ones down from 0x1FF. Negative codes clamp only at 0, and the others only
        /// at 0x3FF.
        /// </summary>
        private static UInt16 DecodeToPCM10(short prevDecodedValue, bool isDiffMode, bool bitMode, int scaleTableIndex, int encodedValue)
        {
            short reValue;

            if (encodedValue < 0)
            {
                if (isDiffMode)
                {
                    reValue = (short) (prevDecodedValue - Scale.DifferentialTable[scaleTableIndex, -1 * encodedValue * (!bitMode ? 2 : 1)]);
                }
                else
                {
                    reValue = (short) (0x1FF - Scale.NonDifferentialTable[scaleTableIndex, -1 * encodedValue * (!bitMode ? 2 : 1)]);
                }

                if (reValue < 0) reValue = 0;
            }
            else
            {
                if (isDiffMode)
                {
                    reValue = (short) (prevDecodedValue + Scale.DifferentialTable[scaleTableIndex, encodedValue * (!bitMode ? 2 : 1)]);
                }
                else
                {
                    reValue = (short) (0x200 + Scale.NonDifferentialTable[scaleTableIndex, encodedValue * (!bitMode ? 2 : 1)]);
                }

                if (reValue > 0x3FF) reValue = 0x3FF;
            }

            return (UInt16) reValue;
        }
    }
}
