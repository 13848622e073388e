/*
 * Converts a short[] of samples into a packed byte list of frames. Each frame is plain 10-bit PCM,
 * a mute run, or 4-bit or 5-bit difference codes measured against the previous decoded value.
 * Encode_V5PX runs the stages in order. qio flags become sorted sample indices. BitModePreallocate
 * gives every sample a magnification and a preferred mode. TailEncode (SR target) or
 * MixedModeDealing (other targets) cuts frames and picks a scale row by trial decoding with
 * CalculationSample. ChangeData, QIOCode and ControlCode then rewrite the code lists, and
 * Permutation packs them. The bitModes, magnifications and qio index lists are shared mutable
 * state that many helpers edit in place.
 */
using Quaneno.Audio.Encode.IxbeZo;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Quaneno.Audio.Encode.Core.IxbeZo
{
    static class EncoderIxbeZo
    {
        /// <summary>
        /// Runs the stages in a fixed order and reports progress: 10 after the qio step, 10–20 for
        /// preallocation, 20–90 for frame building and 95 before packing. configure.Token is polled
        /// after each stage; the cancellationToken argument is checked only once, at the end. Both
        /// raise a FaultException with CANCEL_ENCODING. QIOCode runs before ControlCode, so the
        /// control and end codes come after any qio markers, and their length checks count those
        /// markers.
        /// </summary>
        internal static List<byte> Encode_V5PX(short[] samples, bool[] qio, AbstractIxbeZoEncodingConfigure configure, IProgressHandler handler, CancellationToken cancellationToken)
        {

            // A null qio array turns the qio path off and gives an empty index list. Otherwise
            // QioSamplesPrecheck returns the flagged positions, made strictly increasing and kept
            // inside the sample range. The count is taken now because QIOCode later removes
            // entries from this list and compares the original count with the markers assigned to
            // frames.
            var qioIndexList = qio != null ? QioSamplesPrecheck(qio, samples.Length) : new();
            var qioCount = qioIndexList.Count;

            // The first 10 percent covers only the qio step.
            handler.ProgressChange(10);
            if (configure.Token.IsCancellationRequested)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

            // Both lists are indexed by sample position. The frame builders later rewrite entries
            // in them, for example switching modes to Bits5 or copying magnifications across a
            // run, so their final contents differ from what this stage returns.
            var (bitModes, magnifications) = BitModePreallocate(samples, configure.TargetFileType, configure.Factor, configure.Token, new RangeProgressHandler(handler, 10, 20));
            if (configure.Token.IsCancellationRequested)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

            IList<FrameData> frameDatas;
            // The SR target uses TailEncode, which receives no qio data. Every other target goes
            // through MixedModeDealing, where qio handling is on only when a qio array was
            // supplied.
            if (configure.TargetFileType == TargetFileType.SR)
            {
                frameDatas = TailEncode(samples, bitModes, magnifications, configure, new RangeProgressHandler(handler, 20, 90));
            }
            else
            {
                frameDatas = MixedModeDealing(samples, bitModes, magnifications, qioIndexList, configure.TargetFileType, configure.Factor, configure.Token, !(qio == null), new RangeProgressHandler(handler, 20, 90));
            }
            if (configure.Token.IsCancellationRequested)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

            ChangeData(frameDatas);//非PCM的编码器视作4位或5位时 不包含符号因此对非0数进行数据处理

            // The exception is built once, carrying the file path, and QIOCode throws it on any
            // mismatch between markers and frames.
            QIOCode(qio, frameDatas, qioIndexList, qioCount, new FaultException<EncodingResultCode>(EncodingResultCode.QIO_ENCODING_ERROR, configure.FilePath));
            if (configure.Token.IsCancellationRequested)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

            // Appends the per-frame control codes and the final end code; HasEndCode only changes
            // the result for the AD target.
            ControlCode(frameDatas, configure.TargetFileType, configure.HasEndCode);
            handler.ProgressChange(95);
            if (cancellationToken.IsCancellationRequested)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

            // Packs the code lists into bytes with a 16-bit header per frame. GenerateHead rejects
            // mute PCM frames and needs a frame after every PCM frame.
            return Permutation(frameDatas);
        }
        /// <summary>
        /// Rewrites the signed difference codes of non-mute Bits4 and Bits5 frames as sign and
        /// magnitude. A negative code -n becomes n with the field's top bit set (0x8 for 4-bit,
        /// 0x10 for 5-bit); a positive code is masked to the field width. For example, -3 becomes
        /// 11 in a Bits4 frame and 19 in a Bits5 frame, while 3 stays 3. Zero stays 0, and
        /// CalculationSample limits magnitudes to 7 and 15, so a lone sign bit (8 or 16) never
        /// comes from a sample code. PCM and mute frames are left untouched.
        /// </summary>
        static void ChangeData(IEnumerable<FrameData> frameDatas)
        {
            foreach (FrameData frameData in frameDatas)
            {
                if (!frameData.IsMuteMode && frameData.Mode == VoiceEncodingFactor.Bits4)
                    for (int i = 0; i < frameData.DataList.Count; i++)
                        if (frameData.DataList[i] != 0)
                            frameData.DataList[i] = frameData.DataList[i] < 0 ? (short)(-frameData.DataList[i] & 0XF | 0x8) : (short)(frameData.DataList[i] & 0XF);
                if (!frameData.IsMuteMode && frameData.Mode == VoiceEncodingFactor.Bits5)
                    for (int i = 0; i < frameData.DataList.Count; i++)
                        if (frameData.DataList[i] != 0)
                            frameData.DataList[i] = frameData.DataList[i] < 0 ? (short)(-frameData.DataList[i] & 0X1F | 0X10) : (short)(frameData.DataList[i] & 0X1F);
            }
        }
        /// <summary>
        /// Inserts one marker code into a frame's DataList for each qio position assigned to it: 8
        /// in Bits4 frames and 16 in Bits5 frames. Nothing happens when qio is null. Positions are
        /// taken from the front of qioIndexList in frame order and then removed. This only lines up
        /// if the frame builders consumed the markers in the same order.
        /// </summary>
        static void QIOCode(IEnumerable qio, IList<FrameData> frameDatas, List<int> qioIndexList, int qioCount, Exception exception)
        {
            if (qio != null)
            {
                // QIOPosition.Count tells how many markers each frame owns. If the total over all
                // frames differs from the original number of qio indices, the whole encoding
                // fails.
                if (qioCount != frameDatas.Sum(frame => frame.QIOPosition.Count))
                    throw exception;
                // offset is the absolute sample position where the current frame starts. It
                // advances by DecodeDataList.Count because DataList grows with every inserted
                // marker, while DecodeDataList keeps one entry per sample.
                int offset = 0;
                foreach (FrameData frameData in frameDatas)
                {
                    // Markers are only allowed inside difference-coded frames; a PCM or mute frame
                    // that owns any is an error.
                    if (frameData.IsMuteMode || frameData.Mode == VoiceEncodingFactor.PCM)
                    {
                        if (frameData.QIOPosition.Count != 0)
                            throw exception;
                    }
                    else if (frameData.QIOPosition.Count != 0)
                    {
                        if (qioIndexList.Count < frameData.QIOPosition.Count)
                            throw exception;
                        // The indices are taken in ascending order and reversed, so the highest
                        // position is inserted first and does not shift the positions still
                        // waiting. An absolute index i lands at frame position i + 1 - offset. For
                        // indices 10 and 12 with offset 5, the inserts go at 8 and then at 6.
                        List<int> tempList = qioIndexList.GetRange(0, frameData.QIOPosition.Count);
                        tempList.Reverse();
                        foreach (int list in tempList.Select(list => list + 1 - offset))
                        {
                            // A position at or past the current end of the list, or before its
                            // start, is rejected rather than appended.
                            if (list >= frameData.DataList.Count || list < 0)
                                throw exception;
                            else
                                frameData.DataList.Insert(list, (short)(frameData.Mode == VoiceEncodingFactor.Bits4 ? 8 : 16));
                        }
                        qioIndexList.RemoveRange(0, frameData.QIOPosition.Count);
                    }
                    offset += frameData.DecodeDataList.Count;
                }
            }
        }
        /// <summary>
        /// Adds a control code to every frame except the last and records the following frame's
        /// mode in NextMode. The code is 8 for Bits4, 16 for Bits5 and 1023 for non-mute PCM; mute
        /// frames get nothing. The last frame then gets the end-code pair if it is Bits4 or Bits5.
        /// The Add* helpers throw when a list length breaks their packing rule, so earlier stages
        /// must have produced lengths that satisfy them. The list must hold at least one frame,
        /// because the last one is indexed directly.
        /// </summary>
        static void ControlCode(IList<FrameData> frameDatas, TargetFileType targetFileType = TargetFileType.V5PX, bool hasEndCode = true)
        {
            for (int i = 0; i < frameDatas.Count - 1; i++)
            {
                frameDatas[i].NextMode = frameDatas[i + 1].Mode;
                if (frameDatas[i].Mode == VoiceEncodingFactor.Bits4)
                    AddBit4CtrlCode(frameDatas[i]);
                if (frameDatas[i].Mode == VoiceEncodingFactor.Bits5)
                    AddBit5CtrlCode(frameDatas[i]);
                if (frameDatas[i].Mode == VoiceEncodingFactor.PCM && !frameDatas[i].IsMuteMode)
                    AddPCMCtrlCode(frameDatas[i]);
            }
            // For AD, the last frame gets either a control code like the others (no end code
            // requested) or a trailing 0 (end code requested). In both cases the end-code step
            // below still runs. Example: a last Bits5 frame of 7 codes with hasEndCode becomes 8
            // codes after the 0, then 10 after the 16, 16 pair.
            if (targetFileType == TargetFileType.AD)
            {
                if (!hasEndCode)
                {
                    if (frameDatas[frameDatas.Count - 1].Mode == VoiceEncodingFactor.Bits4)
                        AddBit4CtrlCode(frameDatas[frameDatas.Count - 1]);
                    if (frameDatas[frameDatas.Count - 1].Mode == VoiceEncodingFactor.Bits5)
                        AddBit5CtrlCode(frameDatas[frameDatas.Count - 1]);
                }
                else
                    frameDatas[frameDatas.Count - 1].DataList.Add(0);
            }
            // These calls throw unless a Bits4 list is 0 or 2 modulo 5, or a Bits5 list is even,
            // counting any control code or 0 added just above.
            if (frameDatas[frameDatas.Count - 1].Mode == VoiceEncodingFactor.Bits4)
                AddBit4EndCode(frameDatas[frameDatas.Count - 1]);
            if (frameDatas[frameDatas.Count - 1].Mode == VoiceEncodingFactor.Bits5)
                AddBit5EndCode(frameDatas[frameDatas.Count - 1]);
        }
        /// <summary>
        /// Builds frames for the SR target from the samples after the first 20, all at
        /// magnification 2. Up to 256 such samples become exactly two frames: a PCM frame, then a
        /// Bits5 frame. Longer inputs are cut into short frames whose size comes from an overall
        /// budget; they start with a 3-sample PCM frame and a 3-sample Bits5 frame. Each Bits5
        /// frame tries every row of Scale.ScalerD5 and keeps the one with the lowest weighted
        /// error. configure.Token is polled once per frame, in the long branch only.
        /// </summary>
        static IList<FrameData> TailEncode(IList<short> samples, List<VoiceEncodingFactor> bitModes, IList<sbyte> magnifications, AbstractIxbeZoEncodingConfigure configure, IProgressHandler handler)
        {
            // The first 20 samples are never encoded here; every read below is at 20 plus a
            // relative position.
            int length = samples.Count - 20;
            List<FrameData> frameDatas = [];
            if (length <= 256)
            {
                //第一帧
                int frameLength = 256;
                // coefficient is the PCM frame length, and the rest goes to the Bits5 frame. The
                // loop keeps frameLength1 at or under 252 by moving 2 samples at a time from PCM
                // to Bits5. For length 100, frameLength1 is 99, so PCM keeps 98 samples and Bits5
                // gets 2. For length 256, the values 255, 254 and 253 are too large, and the loop
                // stops at coefficient 248, leaving 8 samples for Bits5.
                int coefficient = length - 2;
                frameLength -= 4;
                short frameLength1 = (short)(coefficient + ((short)(length - coefficient + 0.5) >> 1));//一帧平分
                while (frameLength1 > frameLength)
                {
                    coefficient -= 2;
                    frameLength1 = (short)(coefficient + ((length - coefficient) >> 1));//取平均数、忽略四舍五入
                }
                FrameData frameData = new()
                {
                    Mode = VoiceEncodingFactor.PCM,
                    Scale = 0,
                    Magnification = 2,
                };
                List<short> tempsample = [];
                for (int i = 0; i < coefficient; i++)
                {
                    // Each sample goes through the 12-bit and then the 10-bit compression, which
                    // centres it on 512.
                    tempsample.Add(CompressSample_PCM10(CompressSample_PCM12(samples[20 + i]), frameData.Magnification));
                }

                short maxTemp = 0;
                foreach (short data in tempsample.Where(data => Math.Abs(data - 512) > maxTemp))
                    maxTemp = (short)Math.Abs(data - 512);

                // PCM values are clamped to 1..1022. The same value goes into DataList and
                // DecodeDataList, because a PCM value is its own decoded value.
                for (int i = 0; i < tempsample.Count; i++)
                {
                    if (tempsample[i] >= 1022)
                        tempsample[i] = 1022;
                    else if (tempsample[i] <= 1)
                        tempsample[i] = 1;
                    frameData.DataList.Add(tempsample[i]);
                    frameData.DecodeDataList.Add(tempsample[i]);
                    
                }
                frameDatas.Add(frameData);
                //第二帧
                frameData = new FrameData
                {
                    Mode = VoiceEncodingFactor.Bits5,
                    Scale = 0,
                    Magnification = 2,
                };
                int remainder = length - coefficient;
                tempsample = [];
                for (int i = 0; i < remainder; i++)
                {
                    tempsample.Add(CompressSample_PCM10(CompressSample_PCM12(samples[20 + coefficient + i]), frameData.Magnification));
                }

                foreach (short data in tempsample.Where(data => Math.Abs(data - 512) > maxTemp))
                    maxTemp = (short)Math.Abs(data - 512);

                // Every scale row is tried over the whole Bits5 part. Each sample is predicted
                // from the previous decoded value; for the first sample that is the last decoded
                // PCM value, so the PCM part must not be empty. The strict less-than makes a tie
                // keep the lower row. Only the winning row's codes and decoded values are copied
                // into the frame.
                int scaleLength = Scale.ScalerD5.GetLength(0);
                double errorCoefficient = double.MaxValue;
                short[,] predictionValue = new short[scaleLength, tempsample.Count];
                short[,] errorDecode = new short[scaleLength, tempsample.Count];
                double[] errorSumList = new double[scaleLength];
                for (byte scale = 0; scale < scaleLength; scale++)
                {
                    for (byte i = 0; i < tempsample.Count; i++)
                    {
                        short previousDecodeData = i == 0 ? frameDatas[frameDatas.Count - 1].DecodeDataList[frameDatas[frameDatas.Count - 1].DecodeDataList.Count - 1] : errorDecode[scale, i - 1];
                        (short prediction, short decode) = CalculationSample(frameData.Mode, scale, tempsample[i], previousDecodeData);
                        predictionValue[scale, i] = prediction;
                        errorDecode[scale, i] = decode;
                        int weight = 1;
                        // The weight is the sample value shifted right by 2, with a floor of 1: a
                        // sample of 800 weighs 200, and anything below 8 weighs 1.
                        if ((tempsample[i] >> 2) > 1)
                            weight = tempsample[i] >> 2;
                        errorSumList[scale] += weight * Math.Abs(tempsample[i] - errorDecode[scale, i]);
                    }
                    if (errorSumList[scale] < errorCoefficient)
                    {
                        errorCoefficient = errorSumList[scale];
                        frameData.Scale = scale;
                    }
                }
                for (int i = 0; i < tempsample.Count; i++)
                {
                    frameData.DataList.Add(predictionValue[frameData.Scale, i]);
                    frameData.DecodeDataList.Add(errorDecode[frameData.Scale, i]);
                }
                frameDatas.Add(frameData);
            }
            else
            {
                // Every sample of the tail is marked Bits5 here, so the mode lookups below read
                // Bits5 past the first frames. bitModes must reach 20 + length entries.
                bitModes[20] = VoiceEncodingFactor.Bits5;
                int frameSize = length <= 460 ? 9 : 18;
                int tailLength = length;
                bitModes.RemoveRange(20, tailLength);
                bitModes.InsertRange(20, Enumerable.Repeat(VoiceEncodingFactor.Bits5, tailLength));
                // totalLength comes to 253 minus the 9 reserved below, a budget of 244. Each pass
                // estimates the packed size as the number of frames, (length - 6) / frameSize + 1,
                // times half the frame size rounded up plus one. The loop keeps frameSize once the
                // estimate is under the budget; otherwise it adds 2, never going past length / 3.
                // For length 300 and frameSize 9 the estimate is 33 × 6 = 198, so 9 is kept.
                int totalLength = (int)Math.Round(253.44, MidpointRounding.AwayFromZero);
                totalLength -= 5;//5(切换码 不管是PCM不带符号还是5下一帧全0使得编码中带符号值为512)
                totalLength--;//尾帧4Bit补充帧的1
                totalLength -= 3;//最后3帧5Bit补充帧的1Bit * 3
                int remain = totalLength;
                while (remain > 0)
                {
                    remain -= ((length - 6) / frameSize + 1) * ((frameSize + 1) / 2 + 1);
                    if (remain > 0)
                        break;
                    frameSize += 2;
                    remain = totalLength;
                    if (frameSize >= (length / 3))
                    {
                        frameSize = length / 3;
                        break;
                    }
                }
                int currentOffset = 0;
                bool truncation = false;
                int mutePcmValue = 0;
                int sizeScaleLength = Scale.ScalerD5.GetLength(0);
                // Each pass builds one frame of `scale` samples starting at currentOffset; here
                // scale is a length, not a scale row. The offset then moves by the code count of
                // the last frame, which can differ from scale after a merge.
                while (currentOffset < length)
                {
                    if (configure.Token.IsCancellationRequested)
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    bool unsquared = false;
                    int scale = frameSize;
                    VoiceEncodingFactor currentmode;
                    // The first frame is always a 3-sample PCM frame and the frame at offset 3 a
                    // 3-sample Bits5 frame. After that the length is frameSize, or 9 when the mode
                    // list says PCM.
                    if (currentOffset == 0)
                    {
                        scale = 3;
                        currentmode = VoiceEncodingFactor.PCM;
                    }
                    else if (currentOffset == 3)
                    {
                        scale = 3;
                        currentmode = VoiceEncodingFactor.Bits5;
                    }
                    else
                    {
                        currentmode = bitModes[20 + currentOffset];
                        if (currentmode == VoiceEncodingFactor.PCM)
                            scale = 9;
                    }
                    // Near the end the frame is fitted to what remains. If it would run past the
                    // end, it takes the whole remainder as Bits5 and is marked truncated.
                    // Otherwise it stops 2 samples short of the end, so a final short frame can
                    // follow.
                    if (currentOffset + scale + 2 >= length)
                    {
                        if (currentOffset + scale > length)
                        {
                            scale = length - currentOffset;
                            currentmode = VoiceEncodingFactor.Bits5;
                            truncation = true;
                        }
                        else
                        {
                            scale = length - 2 - currentOffset;
                            truncation = false;
                        }
                        // A truncated Bits5 remainder must be even, because the final Bits5 frame
                        // has to pass AddBit5EndCode. An odd remainder longer than 2 is shortened
                        // and turned into a PCM frame. A remainder of 1 is widened backwards over
                        // the previous frame's samples, moving currentOffset back by that frame's
                        // length, and the loop tests the new length again.
                        if (truncation)
                        {
                            while (scale % 2 == 1 && currentmode == VoiceEncodingFactor.Bits5)
                            {
                                if (scale > 2)
                                {
                                    if (length <= 210)
                                        scale -= 2;
                                    else
                                        scale = 1;
                                    currentmode = VoiceEncodingFactor.PCM;
                                }
                                else
                                {
                                    scale += frameDatas[frameDatas.Count - 1].DataList.Count;
                                    currentOffset -= frameDatas[frameDatas.Count - 1].DataList.Count;
                                    currentmode = VoiceEncodingFactor.Bits5;
                                }
                            }
                        }
                        else if (scale % 2 == 0 && currentmode == VoiceEncodingFactor.Bits5)
                        {
                            if (scale > 6)
                                scale = 3;
                            else
                            {
                                truncation = true;
                                scale += 2;
                            }
                        }
                    }
                    short magnification = 2;//2帧模式下不分Scale 固定Magnification
                    short lastMagnification = 2;
                    if (!truncation && Math.Abs(magnification - lastMagnification) == 2)
                    {
                        if (scale > 3)
                            scale = 3;
                        else if (scale % 2 == 0)
                            scale--;
                        unsquared = true;
                        magnification = 1;
                        currentmode = VoiceEncodingFactor.Bits5;
                    }
                    if (unsquared)
                    {
                        short tempMagnification = 0;
                        for (int i = 0; i < scale; i++)
                        {
                            short temp = Math.Abs(CompressSample_PCM12(samples[20 + currentOffset + i]));
                            if (temp > tempMagnification)
                                tempMagnification = temp;
                        }
                        magnification = 2;
                        for (int i = 1024; i >= 512; i /= 2)
                            if (tempMagnification < i)
                                magnification--;
                    }
                    // When fewer than 12 samples remain and the frame is not the truncated final
                    // one, its length is set so the rest can still be finished. An even remainder
                    // under 9 is taken whole (Bits5) or minus 2 (PCM). An even remainder of 10
                    // gives 3 for Bits5. An odd remainder gives remainder minus 2, so 11 remaining
                    // samples give a 9-sample frame.
                    if (!truncation)
                    {
                        int tailing = length - currentOffset;
                        if (tailing < 12)
                        {
                            if (tailing % 2 == 0)
                            {
                                scale = tailing < 9 ? tailing : 3;
                                if (currentmode == VoiceEncodingFactor.PCM)
                                    scale = tailing - 2;
                            }
                            else
                                scale = tailing - 2;
                        }
                    }
                    if (lastMagnification != magnification)
                    {
                        if (frameDatas.Count > 0 && frameDatas[frameDatas.Count - 1].Mode == VoiceEncodingFactor.PCM)
                        {
                            if (currentmode == VoiceEncodingFactor.Bits5)
                            {
                                magnification = lastMagnification;
                                if (currentOffset + scale > length)
                                    scale = 3;
                            }
                            else if (currentmode == VoiceEncodingFactor.PCM)
                            {
                                currentmode = VoiceEncodingFactor.Bits5;
                                magnification = lastMagnification;
                                scale = frameSize;
                                if (currentOffset + scale > length)
                                    scale = 3;
                            }
                        }
                    }
                    // Samples get the same 12-bit then 10-bit compression as the short branch, at
                    // the frame's magnification.
                    List<short> tempsample = [];
                    for (int i = 0; i < scale; i++)
                    {
                        tempsample.Add(CompressSample_PCM10(CompressSample_PCM12(samples[20 + currentOffset + i]), magnification));
                    }
                    mutePcmValue = tempsample.Select(data => Math.Abs(data - 512)).Concat(new[] { mutePcmValue }).Max();
                    bool frameCompositing = false;
                    FrameData frameData;
                    // Repeats the scale search of the short branch. A frame starting at offset 0
                    // predicts its first sample from 512, the value a zero sample compresses to;
                    // later frames predict from the previous frame's last decoded value.
                    if (currentmode == VoiceEncodingFactor.Bits5)
                    {
                        frameData = new()
                        {
                            Mode = VoiceEncodingFactor.Bits5,
                            Scale = 0,
                            Magnification = (byte)magnification,
                        };
                        double errorCoefficient = double.MaxValue;
                        short[,] predictionValue = new short[sizeScaleLength, tempsample.Count];
                        short[,] errorDecode = new short[sizeScaleLength, tempsample.Count];
                        double[] errorSumList = new double[sizeScaleLength];
                        for (byte size = 0; size < sizeScaleLength; size++)
                        {
                            for (int i = 0; i < tempsample.Count; i++)
                            {
                                short previousDecodeData = i == 0 ? currentOffset == 0 ? (short)512 : frameDatas[frameDatas.Count - 1].DecodeDataList[frameDatas[frameDatas.Count - 1].DecodeDataList.Count - 1] : errorDecode[size, i - 1];
                                (short prediction, short decode) = CalculationSample(currentmode, size, tempsample[i], previousDecodeData);
                                predictionValue[size, i] = prediction;
                                errorDecode[size, i] = decode;
                                int weight = 1;
                                if ((tempsample[i] >> 2) > 1)
                                    weight = tempsample[i] >> 2;
                                if (unsquared && i == 0)
                                    weight *= 2;
                                errorSumList[size] += weight * Math.Abs(tempsample[i] - errorDecode[size, i]);
                            }
                            if (errorSumList[size] < errorCoefficient)
                            {
                                errorCoefficient = errorSumList[size];
                                frameData.Scale = size;
                            }
                        }
                        for (int i = 0; i < tempsample.Count; i++)
                        {
                            frameData.DataList.Add(predictionValue[frameData.Scale, i]);
                            frameData.DecodeDataList.Add(errorDecode[frameData.Scale, i]);
                        }
                    }
                    else
                    {
                        // A PCM frame stores its clamped values as both codes and decoded values.
                        // frameCompositing is reassigned after every sample, so only the
                        // FrameData.Same result for the complete frame counts.
                        frameData = new()
                        {
                            Mode = VoiceEncodingFactor.PCM,
                            Scale = 0,
                            Magnification = (byte)magnification,
                        };
                        for(int i = 0;i < tempsample.Count; i++)
                        {
                            if (tempsample[i] >= 1022)
                                tempsample[i] = 1022;
                            else if (tempsample[i] <= 1)
                                tempsample[i] = 1;
                            frameData.DataList.Add(tempsample[i]);
                            frameData.DecodeDataList.Add(tempsample[i]);
                            frameCompositing = frameDatas.Count > 0 && frameDatas[frameDatas.Count - 1].Same(frameData);
                        }
                    }
                    // A merge moves currentOffset back by the previous frame's code count before
                    // Composite. For a Bits5 result with an odd count, Resize is asked for one
                    // code fewer, and the offset below follows the resulting DataList.Count.
                    if (frameCompositing)
                    {
                        currentOffset -= frameDatas[frameDatas.Count - 1].DataList.Count;
                        frameDatas[frameDatas.Count - 1].Composite(frameData);
                        if (frameDatas[frameDatas.Count - 1].DataList.Count % 2 != 0 && frameDatas[frameDatas.Count - 1].Mode == VoiceEncodingFactor.Bits5)
                            frameDatas[frameDatas.Count - 1].Resize(frameDatas[frameDatas.Count - 1].DataList.Count - 1);
                    }
                    else
                        frameDatas.Add(frameData);
                    // Example: if a previous frame of 9 codes is merged and Composite leaves 18
                    // codes, currentOffset goes back 9 and forward 18, a net advance of 9.
                    currentOffset += frameDatas[frameDatas.Count - 1].DataList.Count;
                    handler.ProgressChange(currentOffset * 100 / length);
                }
            }
            return frameDatas;
        }
        #region qio
        /// <summary>
        /// Turns the flag array into the list of flagged indices and adjusts it. The first index is
        /// at least 1, each index is at least one above the one before, and the last lies below
        /// sampleLength - 3. An empty result is returned as it is. The qio array may have any
        /// length; only the upper clamp relates it to the sample count.
        /// </summary>
        static List<int> QioSamplesPrecheck(IList<bool> qio, int sampleLength)
        {
            List<int> qioIndexList = [];
            for (int i = 0; i < qio.Count; i++)
            {
                if (qio[i])
                    qioIndexList.Add(i);
            }
            if (qioIndexList.Count == 0)
                return qioIndexList;
            // Raising the first index can collide with the next ones, so the pass below pushes
            // each up to its predecessor plus one: flags at 0, 1 and 2 give 1, 2 and 3.
            if (qioIndexList[0] < 1)
                qioIndexList[0] = 1;
            for (int i = 0; i < (qioIndexList.Count - 1); i++)
            {
                if ((qioIndexList[i] + 1) >= qioIndexList[i + 1])
                    qioIndexList[i + 1] = qioIndexList[i] + 1;
            }
            int limit = sampleLength - 3;
            int end = qioIndexList[qioIndexList.Count - 1];
            // When the last index reaches the limit, it moves to limit - 1, and predecessors are
            // pulled down one by one until a gap appears. For indices 1, 2 and 5 with 6 samples,
            // the limit is 3 and the list becomes 0, 1, 2, so the check below throws.
            if (end >= limit)
            {
                qioIndexList[qioIndexList.Count - 1] = limit - 1;
                for (int i = qioIndexList.Count - 1; i > 0; i--)
                {
                    if (qioIndexList[i] - 1 > qioIndexList[i - 1])
                        break;
                    qioIndexList[i - 1] = qioIndexList[i] - 1;
                }
            }
            // More markers than the available samples can hold leave no room above index 0; this
            // is reported with a plain Exception.
            if (qioIndexList[0] < 1)
                throw new Exception("Fail");
            return qioIndexList;
        }
        /// <summary>
        /// Cuts the samples into frames for every target except SR. Each pass proposes
        /// targetFrameLength from the mode and magnification lists and lets QioSamplesCheck adjust
        /// it around qio markers. It then encodes with FindSuitableScales, decides whether the new
        /// frame merges into the previous one, and sets the final length with QioSamplesCheck or
        /// EnsureFrameLength. qioForce and forceEncode carry state between passes: after a tail
        /// adjustment they mark the next frame as forced to a given length. bitModes,
        /// magnifications, qio indices and constant.MinLength all change along the way.
        /// </summary>
        static List<FrameData> MixedModeDealing(IList<short> samples, IList<VoiceEncodingFactor> bitModes, List<sbyte> magnifications, IList<int> qioIndexList, TargetFileType targetFileType, VoiceEncodingFactor factor, CancellationToken cancellationToken, bool enableQio, IProgressHandler handler)
        {
            // For AD only the first Count - 20 samples are framed, whereas TailEncode skips the
            // first 20.
            int totalSampleDataLength = samples.Count - (targetFileType == TargetFileType.AD ? 20 : 0);
            List<FrameData> frameDatas = new List<FrameData>();
            // constant supplies MaxLength, MinLength, Force4Bit and TargetRomSize for the chosen
            // factor. Its MinLength is rewritten below by the qio density rules, and
            // FindSuitableScales and QioSamplesCheck read the new value.
            IxbeZoEnocdeConstants constant = Constants.EnocdeConstant[factor].Clone();

            int offset = 0;
            int qioOffset = 0;

            byte maxLength = constant.MaxLength;
            byte minLength = constant.MinLength;
            // lastMode starts as Bits4, so the first frame is never treated as following a PCM
            // frame.
            VoiceEncodingFactor lastMode = VoiceEncodingFactor.Bits4;
            short forceEncode = 0;
            int lastFrameSize = 0;

            // A PCM factor lowers the minimum length to 3. An input no longer than maxLength uses
            // its whole length as the maximum and half of it as the minimum.
            if (factor == VoiceEncodingFactor.PCM)
                minLength = 3;

            if (totalSampleDataLength <= maxLength)
            {
                maxLength = (byte)totalSampleDataLength;
                minLength = (byte)(totalSampleDataLength / 2);
            }

            int targetFrameLength = maxLength;
            short qioForce = 0;
            // The loop runs while the proposed frame still fits. Near the end, targetFrameLength
            // is set to exactly the remainder so the last frame passes this test too; a zero
            // length ends the loop.
            while (offset + targetFrameLength <= totalSampleDataLength && targetFrameLength != 0)
            {
                if (cancellationToken.IsCancellationRequested)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                // Magnification and mode are read at the frame's first sample.
                // magnificationsOffset is advanced by the run handling below, bitModeOffset is
                // not.
                int magnificationsOffset = offset;
                int bitModeOffset = offset;
                sbyte currentMagnification = magnifications[magnificationsOffset];
                VoiceEncodingFactor currentBitMode = bitModes[bitModeOffset];
                bool frameCompositing = false;//最后一帧帧长过小时 复合于上一帧
                // A run of PCM samples is measured first. step ends at the first sample whose
                // magnification differs, or one past the last PCM sample when the run ends on a
                // mode change. It is capped at 500 while scanning and at 100 afterwards.
                if (currentBitMode == VoiceEncodingFactor.PCM)
                {
                    int step = 0;
                    while (currentBitMode == VoiceEncodingFactor.PCM)
                    {
                        currentBitMode = bitModes[bitModeOffset + step];
                        sbyte itemMagnifications = magnifications[magnificationsOffset + step];
                        if (currentMagnification != itemMagnifications || step >= 500)
                            break;
                        step++;
                    }
                    if (step > 100)
                        step = 100;
                    int slim = magnificationsOffset + step;
                    int index = bitModeOffset + step;
                    int mutePcmMaxCount = 0;
                    // If the magnification changes within the 5 samples after the run, the end of
                    // the run is switched to Bits5. For runs longer than twice minLength this
                    // covers the last minLength samples and shortens step by the same amount; for
                    // shorter runs it covers the whole run. GetRange needs five magnification
                    // entries after the run.
                    if (!magnifications.GetRange(slim, 5).All(list => magnifications[magnificationsOffset] == list))
                    {
                        if (step > (minLength * 2))
                        {
                            step -= minLength;
                            for (; mutePcmMaxCount < minLength; mutePcmMaxCount++)
                            {
                                bitModes[--index] = VoiceEncodingFactor.Bits5;
                            }
                        }
                        else
                        {
                            while (mutePcmMaxCount < step)
                            {
                                bitModes[--index] = VoiceEncodingFactor.Bits5;
                                mutePcmMaxCount++;
                            }
                        }
                    }
                    targetFrameLength = step;
                    slim = magnificationsOffset + targetFrameLength;
                    index = bitModeOffset + targetFrameLength;
                    mutePcmMaxCount = 0;
                    // After a PCM frame, a magnification change right at the end of the run moves
                    // up to minLength samples from the end of this run to Bits5 and shortens the
                    // frame by as many. The first pass never gets here, because bitModes[0] is set
                    // to Bits5 by BitModePreallocate and is only ever switched to Bits4 or Bits5
                    // later.
                    if (frameDatas[frameDatas.Count - 1].Mode == VoiceEncodingFactor.PCM)
                    {
                        if (magnifications[slim] != magnifications[magnificationsOffset])
                        {
                            while (mutePcmMaxCount < minLength)
                            {
                                bitModes[--index] = VoiceEncodingFactor.Bits5;
                                mutePcmMaxCount++;
                                targetFrameLength--;
                                if (targetFrameLength < 0)
                                    break;
                            }
                        }
                    }
                    else if (factor != VoiceEncodingFactor.PCM)
                    {
                        if (magnifications[slim] > magnifications[magnificationsOffset])
                        {
                            while (magnificationsOffset < slim)
                            {
                                magnifications[magnificationsOffset++] = magnifications[slim];
                            }
                        }
                        else if (magnifications[slim] <= magnifications[magnificationsOffset])
                        {
                            while (mutePcmMaxCount < minLength && offset + mutePcmMaxCount + targetFrameLength < totalSampleDataLength)
                            {
                                magnifications[slim++] = magnifications[magnificationsOffset];
                                if (bitModes[index] == VoiceEncodingFactor.MutePcm)
                                    bitModes[index++] = VoiceEncodingFactor.Bits5;
                                mutePcmMaxCount++;
                            }
                        }
                    }
                }
                // The first frame after a PCM frame is forced to 3 samples, with qioForce 1.
                if (lastMode == VoiceEncodingFactor.PCM && bitModes[bitModeOffset] != VoiceEncodingFactor.PCM)
                {
                    qioForce = 1;
                    targetFrameLength = 3;
                }
                // Short proposals are raised to minLength for difference-coded modes unless
                // qioForce is 1, and a zero length always becomes minLength. With Force4Bit, a
                // Bits5 frame is set to 3 samples.
                if (targetFrameLength < minLength && (new VoiceEncodingFactor[] { VoiceEncodingFactor.MutePcm, VoiceEncodingFactor.PCM }).All(tyep => tyep != bitModes[bitModeOffset]) && qioForce != 1)
                    targetFrameLength = minLength;
                else if (targetFrameLength == 0)
                {
                    targetFrameLength = minLength;
                }
                if (constant.Force4Bit && bitModes[bitModeOffset] == VoiceEncodingFactor.Bits5)
                    targetFrameLength = 3;

                // The remaining qio density is the number of markers left minus one, per sample
                // left. Above 0.2 the frame gets the full maxLength and constant.MinLength becomes
                // 52; otherwise MinLength is 26. Example: 30 markers left over 100 samples gives
                // 29 / 100 = 0.29.
                if (enableQio && !constant.Force4Bit && bitModes[bitModeOffset] != VoiceEncodingFactor.PCM)
                {
                    if ((double)(qioIndexList.Count - qioOffset - 1) / (totalSampleDataLength - offset) > 0.2 && qioForce != 3)
                    {
                        targetFrameLength = maxLength;
                        constant.MinLength = 52;
                    }
                    else
                        constant.MinLength = 26;
                }
                (targetFrameLength, qioOffset, int LeftValue) = enableQio ? QioSamplesCheck(qioIndexList, offset, qioOffset, targetFrameLength,
                    bitModes, constant, false, false, factor) : Tuple.Create(targetFrameLength, 0, 0);
                // qioFrame exempts frames with markers from the rule in FindSuitableScales that
                // cuts Bits5 frames of a PCM factor to 3 samples.
                bool qioFrame = LeftValue > 0;

                // A frame with markers is lengthened further when they are dense: above 0.3 per
                // sample it gets twice maxLength and a minimum of 78.
                if (LeftValue > 0)
                {
                    if (!constant.Force4Bit && bitModes[bitModeOffset] != VoiceEncodingFactor.PCM)
                    {
                        double temp = (double)(qioIndexList.Count - qioOffset - 1) / (totalSampleDataLength - offset);
                        if (temp > 0.3 && qioForce != 3)
                        {
                            targetFrameLength = maxLength * 2;
                            constant.MinLength = 78;
                        }
                        else if (temp > 0.2 && qioForce != 3)
                        {
                            targetFrameLength = maxLength;
                            constant.MinLength = 52;
                        }
                        else
                            constant.MinLength = 26;
                    }
                }

                // A frame that would end within 4 samples of the end takes everything left.
                // Without Force4Bit it becomes a forced Bits5 frame. With Force4Bit, a remainder
                // above MinLength + 4 is cut to MinLength. A remainder from 27 up to MinLength + 4
                // is split so the frame is 1 modulo 5 and the samples left over are even and at
                // least 4.
                if (offset + targetFrameLength >= totalSampleDataLength - 4)
                {
                    targetFrameLength = totalSampleDataLength - offset;
                    if (constant.Force4Bit)
                    {
                        if (targetFrameLength > (constant.MinLength + 4))
                            targetFrameLength = constant.MinLength;
                        else if (targetFrameLength > 26)
                        {
                            int frameSizeAddend = 4;//保证强制4Bit精确末尾Bits5的余数
                            int currentFrameLength = targetFrameLength - frameSizeAddend;
                            // frameSizeAddend and currentFrameLength move in step, so their sum
                            // stays the remainder. Example: 40 samples left give 36 at once (36
                            // modulo 5 is 1, with 4 left over); 38 left walk down to 26, with 12
                            // left over. If the search runs out, the whole remainder becomes one
                            // forced Bits5 frame.
                            while (currentFrameLength % 5 != 1 || frameSizeAddend % 2 != 0)
                            {
                                frameSizeAddend += 1;
                                if (frameSizeAddend >= currentFrameLength)
                                {
                                    frameSizeAddend = totalSampleDataLength - offset;
                                    bitModes[bitModeOffset] = VoiceEncodingFactor.Bits5;
                                    qioForce = (short)(qioForce == 2 ? 3 : 1);
                                    break;
                                }
                                currentFrameLength--;
                            }
                            targetFrameLength = currentFrameLength;
                        }
                        else
                        {
                            bitModes[bitModeOffset] = VoiceEncodingFactor.Bits5;
                            qioForce = (short)(qioForce == 2 ? 3 : 1);
                        }
                    }
                    else
                    {
                        bitModes[bitModeOffset] = VoiceEncodingFactor.Bits5;
                        qioForce = (short)(qioForce == 2 ? 3 : 1);
                    }
                }
                // qioForce is passed as FindSuitableScales' forceEncode. The first sample is
                // predicted from the previous frame's last decoded value.
                FrameData frameData = FindSuitableScales(samples, totalSampleDataLength, bitModes[bitModeOffset], offset, targetFrameLength, qioForce, magnifications, constant, factor, enableQio, LastDecodeData(frameDatas), qioFrame, targetFileType);
                //获取可靠的targetFrameLength
                targetFrameLength = frameData.DataList.Count;
                // An empty result is retried once as a Bits5 frame of minLength samples, or of the
                // remainder if that is shorter.
                if (targetFrameLength <= 0)
                {
                    bitModes[bitModeOffset] = VoiceEncodingFactor.Bits5;
                    targetFrameLength = offset + minLength < totalSampleDataLength ? minLength : totalSampleDataLength - offset;
                    frameData = FindSuitableScales(samples, totalSampleDataLength, bitModes[bitModeOffset], offset, targetFrameLength, qioForce, magnifications, constant, factor, enableQio, LastDecodeData(frameDatas), qioFrame, targetFileType);
                    targetFrameLength = frameData.DataList.Count;
                }
                if (offset + targetFrameLength < totalSampleDataLength)
                    qioForce = 0;
                //ExchangeMode
                currentBitMode = FrameToBitModeConverter(frameData);
                lastMode = currentBitMode;
                bitModes[bitModeOffset] = lastMode;
                // A frame that FrameData.Same reports as matching the previous one is merged with
                // it below; the merge is cancelled when the frame reaches the end of the input.
                if (frameDatas.Count != 0 && frameDatas[frameDatas.Count - 1].Same(frameData))
                    frameCompositing = true;
                //FrameEnsureAndTailCheck
                if (offset + targetFrameLength < totalSampleDataLength)
                    qioForce = 0;
                else//Tail
                {
                    if (offset + targetFrameLength >= totalSampleDataLength)
                    {
                        targetFrameLength = totalSampleDataLength - offset;
                        if (frameCompositing)
                            frameCompositing = false;
                    }
                    // At the end of a V5PX input, the frame length plus its markers is checked,
                    // because QIOCode inserts one code per marker before the end code is added. An
                    // odd Bits4 total that is 1 or 3 modulo 5 gets one padding sample; passing
                    // totalSampleDataLength + 1 makes FindSuitableScales read that extra sample as
                    // 0. Example: a Bits4 total of 11 becomes 12, which is 2 modulo 5 as
                    // AddBit4EndCode requires.
                    if (targetFileType == TargetFileType.V5PX)
                    {
                        if (enableQio)
                            (targetFrameLength, qioOffset, LeftValue) = QioSamplesCheck(qioIndexList, offset, qioOffset, targetFrameLength,
                                bitModes, constant, false, false, factor);
                        int tempFrameCount = targetFrameLength + LeftValue;
                        if (tempFrameCount % 2 != 0)
                        {
                            if (currentBitMode == VoiceEncodingFactor.Bits4)
                            {
                                if (new[] { 1, 3 }.Any(remainder => remainder == tempFrameCount % 5))
                                {
                                    qioForce = 1;
                                    targetFrameLength += 1;
                                    forceEncode++;
                                    frameData = FindSuitableScales(samples, totalSampleDataLength + 1, bitModes[bitModeOffset], offset, targetFrameLength, qioForce, magnifications, constant, factor, enableQio, LastDecodeData(frameDatas), qioFrame, targetFileType);
                                    targetFrameLength = frameData.DataList.Count;
                                    currentBitMode = FrameToBitModeConverter(frameData);
                                    lastMode = currentBitMode;
                                }
                            }
                            else if (currentBitMode == VoiceEncodingFactor.Bits5)
                            {
                                // An odd Bits5 tail longer than 30 with no markers drops 4 samples
                                // instead, so 31 becomes 27 and the 4 left over form a further
                                // frame; any other odd Bits5 tail gets one padding sample.
                                if (tempFrameCount % 2 != 0)
                                {
                                    qioForce = 1;
                                    if (targetFrameLength > 30 && LeftValue == 0)//避免残余帧会介入USC段并且残余2采样点的可能
                                    {
                                        targetFrameLength -= 4;
                                        frameData = FindSuitableScales(samples, totalSampleDataLength, bitModes[bitModeOffset], offset, targetFrameLength, qioForce, magnifications, constant, factor, enableQio, LastDecodeData(frameDatas), qioFrame, targetFileType);
                                    }
                                    else
                                    {
                                        targetFrameLength += 1;
                                        forceEncode++;
                                        frameData = FindSuitableScales(samples, totalSampleDataLength + 1, bitModes[bitModeOffset], offset, targetFrameLength, qioForce, magnifications, constant, factor, enableQio, LastDecodeData(frameDatas), qioFrame, targetFileType);
                                    }
                                    targetFrameLength = frameData.DataList.Count;
                                    currentBitMode = FrameToBitModeConverter(frameData);
                                    lastMode = currentBitMode;
                                }
                            } 
                        }
                    }
                    else
                    {
                        // For other targets the last frame becomes Bits5. If its length, counting
                        // a merged previous frame, is even, it is cut by 3 when at least 7, or
                        // when even and above 3, and forceEncode drops by 3 to match. The frame is
                        // then encoded again.
                        int LastLength = frameCompositing ? targetFrameLength + lastFrameSize : targetFrameLength;
                        if (currentBitMode == VoiceEncodingFactor.Bits4)
                        {
                            currentBitMode = VoiceEncodingFactor.Bits5;
                            bitModes[bitModeOffset] = currentBitMode;
                        }
                        if (currentBitMode == VoiceEncodingFactor.Bits5 && LastLength % 2 != 1)//是1时不要切换码
                        {
                            if (targetFrameLength >= 7 || (targetFrameLength - 3) % 2 == 1)

                            {
                                targetFrameLength -= 3;
                                forceEncode -= 3;
                            }
                            frameData = FindSuitableScales(samples, totalSampleDataLength, bitModes[bitModeOffset], offset, targetFrameLength, qioForce, magnifications, constant, factor, enableQio, LastDecodeData(frameDatas), qioFrame, targetFileType);
                            targetFrameLength = frameData.DataList.Count;
                            currentBitMode = FrameToBitModeConverter(frameData);
                            lastMode = currentBitMode;
                        }
                    }
                }
                LeftValue = 0;
                // A merge moves offset back over the previous frame, folds the new codes into it,
                // and removes it from the list, so the combined frame is added only once below.
                // Its length is then set over both frames: with qio on, by QioSamplesCheck in
                // checkMode starting again from the previous frame's first marker; otherwise by
                // EnsureFrameLength, which adds lastFrameSize back in.
                if (frameCompositing)
                {
                    offset -= lastFrameSize;
                    frameDatas[frameDatas.Count - 1].Composite(frameData);
                    frameData = frameDatas[frameDatas.Count - 1];
                    frameDatas.RemoveAt(frameDatas.Count - 1);//将2帧模式重置为1帧模式
                    // This branch runs when no forced length is pending. Otherwise the combined
                    // length is kept and only checked for markers.
                    if (forceEncode == 0 && forceEncode != targetFrameLength)
                    {
                        if (enableQio && bitModes[bitModeOffset] != VoiceEncodingFactor.MutePcm && bitModes[bitModeOffset] != VoiceEncodingFactor.PCM)
                        {
                            targetFrameLength += lastFrameSize;
                            qioOffset -= frameData.QIOPosition.Count;
                            (targetFrameLength, qioOffset, LeftValue) = QioSamplesCheck(qioIndexList, offset, qioOffset, targetFrameLength, bitModes,
                                constant, true, offset + lastFrameSize != totalSampleDataLength, factor);
                            if (LeftValue == 0)
                            {
                                targetFrameLength -= lastFrameSize;
                                targetFrameLength = EnsureFrameLength(currentBitMode, targetFrameLength, lastFrameSize, constant);
                            }
                        }
                        else
                        {
                            targetFrameLength = EnsureFrameLength(currentBitMode, targetFrameLength, lastFrameSize, constant);
                        }
                    }
                    else
                    {
                        targetFrameLength += lastFrameSize;
                        if (enableQio)
                            (targetFrameLength, qioOffset, LeftValue) = QioSamplesCheck(qioIndexList, offset, qioOffset, targetFrameLength,
                                bitModes, constant, true, false, factor);
                    }
                    // QIOCode reads only the count of QIOPosition, so a list of LeftValue zeros
                    // carries what it needs.
                    frameData.QIOPosition = new List<int>(new int[LeftValue]);
                    frameData.Resize(targetFrameLength);
                    offset += targetFrameLength;
                    lastFrameSize = targetFrameLength;
                }
                else
                {
                    // A frame is left at its length when it is the forced tail frame, that is,
                    // qioForce 1 or 3 with forceEncode equal to the length; it is only checked for
                    // markers. Any other frame has its length set by QioSamplesCheck (when it
                    // holds markers) or EnsureFrameLength to suit the control-code rules. Inputs
                    // no longer than minLength keep the length FindSuitableScales gave.
                    if (!(((qioForce == 1 || qioForce == 3) && forceEncode == targetFrameLength)))
                    {
                        if (totalSampleDataLength > minLength)
                        {
                            if (enableQio && qioForce == 0 && forceEncode != targetFrameLength)
                            {
                                (targetFrameLength, qioOffset, LeftValue) = QioSamplesCheck(qioIndexList, offset, qioOffset, targetFrameLength,
                                    bitModes, constant, true, offset + targetFrameLength != totalSampleDataLength, factor);
                                if (LeftValue == 0)
                                    targetFrameLength = EnsureFrameLength(currentBitMode, targetFrameLength, 0, constant);
                            }
                            else
                            {
                                // With qio off the index list is empty, so the tail call of
                                // QioSamplesCheck returns the length unchanged and LeftValue 0.
                                if (offset + targetFrameLength < totalSampleDataLength)
                                {
                                    targetFrameLength = EnsureFrameLength(currentBitMode, targetFrameLength, 0, constant);
                                }
                                else if (offset + targetFrameLength >= totalSampleDataLength)
                                {
                                    (targetFrameLength, qioOffset, LeftValue) = QioSamplesCheck(qioIndexList, offset, qioOffset, targetFrameLength,
                                        bitModes, constant, true, false, factor);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (enableQio)
                            (targetFrameLength, qioOffset, LeftValue) = QioSamplesCheck(qioIndexList, offset, qioOffset, targetFrameLength,
                                bitModes, constant, true, false, factor);
                    }
                    lastFrameSize = targetFrameLength;
                    frameData.QIOPosition = new List<int>(new int[LeftValue]);
                    frameData.Resize(targetFrameLength);
                    offset += targetFrameLength;
                }
                // The frame is added once its length is final; offset now points at the first
                // sample of the next frame.
                frameDatas.Add(frameData);
                // When at most maxLength samples remain, the next pass is a forced frame of
                // exactly the remainder, with forceEncode equal to it and qioForce 1. Otherwise
                // the next pass proposes maxLength again.
                if (offset + maxLength >= totalSampleDataLength)
                {
                    if (offset >= totalSampleDataLength)
                        break;
                    targetFrameLength = totalSampleDataLength - offset;
                    // For AD, an even remainder under 10 is handled by moving the last two samples
                    // of the frame just added into the remainder and proposing one sample fewer.
                    // Example: with 4 samples left, 6 become left and the next forced frame is 3
                    // long.
                    if (targetFileType == TargetFileType.AD)
                        while (targetFrameLength < 10 && targetFrameLength % 2 == 0)//AD文件无结束码直接截断将报错
                        {
                            frameData.DataList.RemoveRange(frameData.DataList.Count - 2, 2);
                            frameData.DecodeDataList.RemoveRange(frameData.DecodeDataList.Count - 2, 2);
                            lastFrameSize -= 2;
                            offset -= 2;
                            targetFrameLength--;
                        }
                    forceEncode = (short)targetFrameLength;
                    qioForce = 1;
                }
                else
                {
                    targetFrameLength = maxLength;
                    qioForce = 0;
                }
                // Progress is the share of framed samples, in percent.
                handler.ProgressChange(offset * 100 / totalSampleDataLength);
            }
            return frameDatas;
        }
        static VoiceEncodingFactor FrameToBitModeConverter(FrameData frame) => frame.IsMuteMode ? VoiceEncodingFactor.MutePcm : frame.Mode;
        /// <summary>
        /// Gives the predictor's starting value: 512 before any frame, which is what
        /// CompressSample_PCM10 gives for a zero sample, and otherwise the previous frame's last
        /// decoded value.
        /// </summary>
        static short LastDecodeData(IList<FrameData> frameDatas) => frameDatas.Count == 0 ? (short)512 : frameDatas[frameDatas.Count - 1].DecodeDataList[frameDatas[frameDatas.Count - 1].DecodeDataList.Count - 1];
        /// <summary>
        /// Adds the previous frame's length and trims the total down to a length the control codes
        /// accept. For Bits4 that is 1 modulo 5 (or 3 with Force4Bit); for Bits5 it is an odd
        /// number. Example: 24 becomes 21 for Bits4, 23 for Bits4 with Force4Bit, and 23 for Bits5.
        /// Other modes return the sum unchanged, and the result is never longer than the sum.
        /// </summary>
        static int EnsureFrameLength(VoiceEncodingFactor bitMode, int count, int previousFrameLength, IxbeZoEnocdeConstants constant)
        {
            int frameLength = count + (previousFrameLength != 0 ? previousFrameLength : 0);
            if (bitMode == VoiceEncodingFactor.Bits4)
            {
                while (frameLength % 5 != 1 && (!constant.Force4Bit || frameLength % 5 != 3))
                    frameLength--;
            }
            if (bitMode == VoiceEncodingFactor.Bits5)
            {
                if (frameLength % 2 != 1)
                    frameLength--;
            }
            return frameLength;
        }
        /// <summary>
        /// Counts the qio markers that fall inside a proposed frame. In checkMode it also moves
        /// them to slots the packers accept and sets the frame length around them. It returns the
        /// length in samples, the updated qioOffset and the number of markers the frame takes;
        /// qioOffset is the index of the first unconsumed marker and advances only in checkMode.
        /// Later markers may be pushed forward to keep the list strictly increasing, and bitModes
        /// entries at or after offset may switch to Bits4 or Bits5.
        /// </summary>
        static Tuple<int, int, int> QioSamplesCheck(IList<int> qioIndexList, int offset, int qioOffset, int targetFrameLength, IList<VoiceEncodingFactor> bitModes,
            IxbeZoEnocdeConstants constant, bool checkMode, bool ensureLength, VoiceEncodingFactor factor)
        {
            int length = targetFrameLength;
            int nextOffset = qioOffset;
            // temp is the distance from the frame start to the next unconsumed marker, minus one;
            // it is negative when no markers are left.
            int temp = (qioOffset < qioIndexList.Count ? qioIndexList[qioOffset] : 0) - offset - 1;
            int count = 0;
            int critical = offset;
            int values = 0;
            // critical moves one sample per step, and a marker is counted once critical has passed
            // it. count is therefore the number of remaining markers at or before offset +
            // targetFrameLength.
            while (nextOffset < qioIndexList.Count && qioIndexList[nextOffset] <= offset + targetFrameLength)
            {
                if (qioIndexList[nextOffset] <= (critical - 1))
                {
                    count++;
                    // The scan stops once the last marker in the list has been counted.
                    if ((count + qioOffset) >= qioIndexList.Count)
                        break;
                    nextOffset++;
                    critical++;
                }
                else
                    critical++;
            }
            // Markers cannot sit in PCM or mute samples. With a PCM factor the mode becomes Bits5.
            // For PCM or mute modes, a marker more than 4 samples away shortens the frame to end
            // before it, and the sample at the marker switches to Bits4 or Bits5. A nearer marker
            // switches the current mode instead. Bits4 is chosen when constant.TargetRomSize is
            // below that of Factor9.
            if (count > 0)
            {
                if (factor == VoiceEncodingFactor.PCM && bitModes[offset] == VoiceEncodingFactor.PCM)
                    bitModes[offset] = VoiceEncodingFactor.Bits5;
                if (bitModes[offset] == VoiceEncodingFactor.PCM || bitModes[offset] == VoiceEncodingFactor.MutePcm)
                {
                    if (temp > 3)
                    {
                        bitModes[offset + temp + 1] = constant.TargetRomSize < Constants.EnocdeConstant[VoiceEncodingFactor.Factor9].TargetRomSize ? VoiceEncodingFactor.Bits4 : VoiceEncodingFactor.Bits5;
                        length = temp;
                    }
                    else
                        bitModes[offset] = constant.TargetRomSize < Constants.EnocdeConstant[VoiceEncodingFactor.Factor9].TargetRomSize ? VoiceEncodingFactor.Bits4 : VoiceEncodingFactor.Bits5;
                }
                // Outside checkMode, a Bits4 frame falls back to Bits5 when its markers exceed two
                // thirds of its length, or when the next marker lies more than 3 samples before
                // the frame start.
                if (!checkMode && bitModes[offset] == VoiceEncodingFactor.Bits4)
                {
                    if (((length * 2) / 3) < count || qioIndexList[qioOffset] < (offset - 3))
                        bitModes[offset] = VoiceEncodingFactor.Bits5;
                }
            }
            if (!checkMode)
                values = count;
            // checkMode walks output slots: pos counts codes written and critical counts samples
            // consumed. A marker that is due takes a slot without consuming a sample, but only on
            // slots the packing allows; otherwise it is moved later.
            if (checkMode && count > 0)
            {
                int pos = 0;
                int change;
                int lastCount = 0;
                nextOffset = qioOffset;
                critical = offset;
                // In Bits5 frames markers take only even slots, the low half of a 16-bit word in
                // Permutation_Bit5. A marker due on an odd slot is delayed by one sample.
                if (bitModes[offset] == VoiceEncodingFactor.Bits5)
                {
                    while (critical - offset < length)
                    {
                        if (qioIndexList[nextOffset] <= (critical - 1) && lastCount + qioOffset < qioIndexList.Count)
                        {
                            if (pos % 2 != 0)
                            {
                                qioIndexList[nextOffset] += 1;
                                critical++;
                            }
                            else
                            {
                                lastCount++;
                                if (lastCount + qioOffset < qioIndexList.Count)
                                    nextOffset++;
                            }
                            // If a delay leaves the next marker at or before this one, that marker
                            // and any after it are raised to one past their predecessor: 12, 12,
                            // 13 becomes 12, 13, 14.
                            if ((lastCount + qioOffset + 1) < qioIndexList.Count && (nextOffset + 1) < qioIndexList.Count
                                && qioIndexList[nextOffset + 1] <= qioIndexList[nextOffset])
                            {
                                for (int i = 1; (nextOffset + i) < qioIndexList.Count
                                    && qioIndexList[nextOffset + i] <= qioIndexList[nextOffset + i - 1]; i++)
                                    qioIndexList[nextOffset + i] += qioIndexList[nextOffset + i - 1] - qioIndexList[nextOffset + i] + 1;
                            }
                        }
                        else
                            critical++;
                        pos++;
                    }
                    // change is the number of samples taken and index the number of slots. With
                    // ensureLength, the slot count is brought down to an odd number, as
                    // AddBit5CtrlCode needs. Each step drops either a sample or, when the last
                    // marker lies within 2 samples of the end, that marker. Without ensureLength,
                    // a last marker lying past the samples taken is handed back to the next frame.
                    if (lastCount > 0)
                    {
                        change = critical - offset;
                        critical -= 1;
                        int index = change + lastCount;
                        nextOffset = qioOffset + lastCount - 1;
                        if (ensureLength)
                        {
                            if (bitModes[offset] == VoiceEncodingFactor.Bits5)
                            {
                                while (index % 2 != 1)
                                {
                                    if (critical - qioIndexList[nextOffset] < 2)
                                    {
                                        qioIndexList[nextOffset] += 1;
                                        for (int i = 1; (nextOffset + i) < qioIndexList.Count
                                             && qioIndexList[nextOffset + i] <= qioIndexList[nextOffset + i - 1]; i++)
                                            qioIndexList[nextOffset + i] += qioIndexList[nextOffset + i - 1] - qioIndexList[nextOffset + i] + 1;
                                        nextOffset--;
                                        lastCount--;
                                    }
                                    else
                                        change--;
                                    index--;
                                }
                            }
                        }
                        else if (qioIndexList[nextOffset] - offset > index - lastCount - 1)
                        {
                            lastCount -= 1;
                            qioIndexList[nextOffset] += 1;
                        }
                        // The frame keeps lastCount markers, qioOffset moves past them, and the
                        // length becomes the sample count alone.
                        values = lastCount;
                        qioOffset += lastCount;
                        length = change;
                    }
                }
                else if (bitModes[offset] == VoiceEncodingFactor.Bits4)
                {
                    // For Bits4, a due marker is first pulled to the current sample. It takes only
                    // slots 0 and 2 of each group of five, the codes Permutation_Bit4 puts in the
                    // low bits of a word. On slots 1 and 4 it moves one sample later, on slot 3
                    // two. A marker pulled to index 0 does not take the slot; the sample is
                    // consumed instead.
                    while (critical - offset < length)
                    {
                        if (lastCount + qioOffset < qioIndexList.Count && qioIndexList[nextOffset] <= (critical - 1))
                        {
                            qioIndexList[nextOffset] = critical - 1;
                            if (qioIndexList[nextOffset] == 0)
                                critical++;
                            else if (pos % 5 == 1 || pos % 5 == 4)
                            {
                                qioIndexList[nextOffset] += 1;
                                critical++;
                            }
                            else if (pos % 5 == 3)
                            {
                                qioIndexList[nextOffset] += 2;
                                critical++;
                            }
                            else
                            {
                                lastCount++;
                                if (lastCount + qioOffset < qioIndexList.Count)
                                    nextOffset++;
                            }
                            if ((lastCount + qioOffset + 1) < qioIndexList.Count && (nextOffset + 1) < qioIndexList.Count
                                && qioIndexList[nextOffset + 1] <= qioIndexList[nextOffset])
                            {
                                for (int i = 1; (nextOffset + i) < qioIndexList.Count
                                    && qioIndexList[nextOffset + i] <= qioIndexList[nextOffset + i - 1]; i++)
                                    qioIndexList[nextOffset + i] += qioIndexList[nextOffset + i - 1] - qioIndexList[nextOffset + i] + 1;
                            }
                        }
                        else
                            critical++;
                        pos++;
                    }
                    // The same length fitting as for Bits5, but aiming at a slot count of 1 or 3
                    // modulo 5 for AddBit4CtrlCode, and treating markers within 3 samples of the
                    // end as droppable. Without ensureLength, a last marker at the final consumed
                    // sample is also handed back.
                    if (lastCount > 0)
                    {
                        change = critical - offset;
                        critical -= 1;
                        int index = change + lastCount;
                        nextOffset = qioOffset + lastCount - 1;
                        if (ensureLength)
                        {
                            if (bitModes[offset] == VoiceEncodingFactor.Bits4)
                            {
                                while (index % 5 != 1 && index % 5 != 3)
                                {
                                    if (critical - qioIndexList[nextOffset] < 3)
                                    {
                                        qioIndexList[nextOffset] += 1;
                                        for (int i = 1; (nextOffset + i) < qioIndexList.Count
                                            && qioIndexList[nextOffset + i] <= qioIndexList[nextOffset + i - 1]; i++)
                                            qioIndexList[nextOffset + i] += qioIndexList[nextOffset + i - 1] - qioIndexList[nextOffset + i] + 1;
                                        nextOffset--;
                                        lastCount--;
                                    }
                                    else
                                        change--;
                                    index--;
                                }
                            }
                        }
                        else if (qioIndexList[nextOffset] - offset > index - lastCount - 2)
                        {
                            lastCount -= 1;
                            qioIndexList[nextOffset] += 1;
                        }
                        values = lastCount;
                        qioOffset += lastCount;
                        length = change;
                    }
                }
            }
            return new Tuple<int, int, int>(length, qioOffset, values);
        }
        /// <summary>
        /// Encodes one frame starting at offset and returns it at its final length. With
        /// forceEncode 0, a difference-coded frame may be cut where every scale row runs over the
        /// error budget. Other values make the requested length the limit, except 2, whose limit is
        /// 3. Values of 2 and above also restrict the search to scale row 0. When no row qualifies,
        /// the frame becomes a mute run of 512s, unless its mode was switched to Bits5; then it
        /// comes back empty, which MixedModeDealing retries.
        /// </summary>
        static FrameData FindSuitableScales(IList<short> samples, int totalSampleDataLength, VoiceEncodingFactor bitMode, int offset, int targetFrameLength, short forceEncode, IList<sbyte> magnifications, IxbeZoEnocdeConstants constant, VoiceEncodingFactor factor, bool enableQio, short lastDecodeData, bool qioframe, TargetFileType targetFileType)
        {
            bool force = false;
            VoiceEncodingFactor targetMode = VoiceEncodingFactor.MutePcm;
            // targetLimitLength is the shortest length a frame may be cut to.
            int targetLimitLength = constant.MinLength;
            int maxMagnification = 0;
            int totalScaleCount = Scale.ScalerD5.GetLength(0);
            int targetScaleCount = totalScaleCount;
            byte scale = 0;
            int muteLength = 0;
            int maxError = 0;
            short border = 0;
            sbyte maxErrorIndex = -1;//检测 8个 16个 Q10 及合适长度中具有最多的误差质量
            sbyte minErrorIndex = -1;
            double estimatedError = 0;
            short correctionIndex = -1;
            int resultMagnification = 0;
            short[,] predictionValues = new short[targetScaleCount, targetFrameLength];
            short[,] errorDecodes = new short[targetScaleCount, targetFrameLength];
            List<short> datas = [];
            // With no forced length: for a ROM size below Factor5's, the very first frame gets a
            // limit of 3 and counts as forced. With a PCM factor, a Bits5 frame without markers is
            // cut to 3 samples and forced.
            if (forceEncode == 0)
            {
                if (constant.TargetRomSize < Constants.EnocdeConstant[VoiceEncodingFactor.Factor5].TargetRomSize && offset == 0)
                {
                    targetLimitLength = 3;
                    forceEncode = 1;
                }
                else
                {
                    if (factor == VoiceEncodingFactor.PCM)
                    {
                        if (bitMode == VoiceEncodingFactor.Bits5 && !qioframe)
                        {
                            targetFrameLength = 3;
                            forceEncode = 1;
                        }
                        else
                            targetLimitLength = constant.MinLength;
                    }
                    else
                        targetLimitLength = constant.MinLength;
                }
            }
            else if (factor == VoiceEncodingFactor.PCM && forceEncode < 3 && forceEncode != 1)
            {
                // For forceEncode 2 with a PCM factor, the same 3-sample cut applies to Bits5
                // frames without markers.
                if (bitMode == VoiceEncodingFactor.Bits5 && !qioframe)
                    targetFrameLength = 3;
                else if (targetFrameLength < constant.MinLength)
                    targetLimitLength = constant.MinLength;
            }
            // forceEncode 2 or above keeps the requested mode and searches only scale row 0.
            if (forceEncode >= 2)
            {
                force = true;
                targetMode = bitMode;
                targetScaleCount = 1;
                scale = 0;
                targetLimitLength = 3;
            }
            // The length never runs past the last sample, and is raised to 3 when shorter, unless
            // fewer than 3 samples remain.
            if (totalSampleDataLength - offset < targetFrameLength)
                targetFrameLength = totalSampleDataLength - offset;
            else if (targetFrameLength < 3)
                targetFrameLength = 3;
            int[] borders = Enumerable.Repeat(-1, totalScaleCount).ToArray();
            double[] errorCounts = new double[totalScaleCount];
            switch (bitMode)
            {
                // A mute frame spans the run of magnification -1 from offset, rounded down to a
                // multiple of 4. Without qio the frame may grow to that run. Its length always
                // ends as a multiple of 4: a run of 11 gives 8, and a requested 30 becomes 28.
                case VoiceEncodingFactor.MutePcm:
                    int muteOffset = offset;
                    for (; magnifications[muteOffset] == -1; muteOffset++)
                    {
                        muteLength++;
                        if (offset + muteLength >= totalSampleDataLength)
                            break;
                    }
                    while (muteLength % 4 != 0)
                        muteLength--;
                    if (muteLength > targetFrameLength && !enableQio)
                        targetFrameLength = muteLength;
                    while (targetFrameLength % 4 != 0)
                        targetFrameLength--;
                    targetMode = VoiceEncodingFactor.MutePcm;
                    break;
                // PCM frames take magnification and length from EncodeFrameLengthCheck.
                // maxMagnification records the largest distance from 512, not a magnification.
                case VoiceEncodingFactor.PCM:
                    targetMode = bitMode;
                    (resultMagnification, targetFrameLength, forceEncode) = EncodeFrameLengthCheck(samples, magnifications, offset, targetFrameLength,
                        forceEncode, constant, factor);
                    for (int i = 0; i < targetFrameLength; i++)
                    {
                        short data = CompressSample_PCM12(samples[offset + i]);
                        datas.Add(CompressSample_PCM10(data, (short)resultMagnification));
                        int tempMax = Math.Abs(datas[i] - 512);
                        if (tempMax > maxMagnification)
                            maxMagnification = tempMax;
                    }
                    break;
                // Difference-coded frames first settle magnification and length, then
                // MinLengthCheck may turn a short Bits4 frame into Bits5. A magnification of -1 is
                // encoded as 0.
                case VoiceEncodingFactor.Bits4:
                case VoiceEncodingFactor.Bits5:
                    int frameOffset = offset;
                    (resultMagnification, targetFrameLength, forceEncode) = EncodeFrameLengthCheck(samples, magnifications, frameOffset, targetFrameLength,
                        forceEncode, constant, factor);
                    if (resultMagnification == -1)
                        resultMagnification = 0;
                    // A free frame that EncodeFrameLengthCheck cut below its limit becomes Bits5,
                    // with a limit one below its length. Forced frames other than 2 use their
                    // whole length as the limit.
                    if (forceEncode == 0)
                    {
                        if (targetFrameLength < targetLimitLength && !force)
                        {
                            bitMode = VoiceEncodingFactor.Bits5;
                            targetMode = VoiceEncodingFactor.Bits5;
                            targetLimitLength = targetFrameLength - 1;
                        }
                    }
                    else if (forceEncode != 2)
                        targetLimitLength = targetFrameLength;
                    (targetFrameLength, targetLimitLength, bitMode) = MinLengthCheck(bitMode, targetFrameLength, targetLimitLength,
                            magnifications, frameOffset, constant);
                    if (targetLimitLength < 3)
                        targetLimitLength = 3;
                    for (int i = 0; i < targetFrameLength; i++)
                    {
                        // Reads past totalSampleDataLength or past the array give 0, so a frame
                        // padded by one sample encodes a zero sample there.
                        short data = CompressSample_PCM12(offset + i >= totalSampleDataLength || offset + i >= samples.Count ? (short)0 : samples[offset + i]);
                        datas.Add(CompressSample_PCM10(data, (short)resultMagnification));
                        int tempMax = Math.Abs(datas[i] - 512);
                        if (tempMax > maxMagnification)
                            maxMagnification = tempMax;
                    }
                    // Two adjustments for quiet Bits4 audio, where any |sample| below 16
                    // compresses to exactly 512. If the samples after the frame stay quiet, a last
                    // value of 511 or 513 becomes 512. If the whole frame is quiet, and its first
                    // value is 511 to 513 and one away from the previous decoded value, every
                    // value becomes 513.
                    if (bitMode == VoiceEncodingFactor.Bits4)
                    {
                        bool underSixteen = true;
                        int openRange = offset + targetFrameLength;
                        if (offset + targetLimitLength >= samples.Count)
                            targetLimitLength = samples.Count - offset;
                        for (int i = 0; i < targetLimitLength; i++)//将帧长过短的Range调整为结尾
                        {
                            if (samples.Count <= openRange + i) break;
                            if (samples[openRange + i] >= 16 || samples[openRange + i] <= -16)
                            {
                                underSixteen = false;
                                break;
                            }
                        }
                        if (underSixteen)
                        {
                            if (datas[targetFrameLength - 1] == 511 || datas[targetFrameLength - 1] == 513)
                                datas[targetFrameLength - 1] = (short)512;
                        }
                        bool underSixteenBelowStart = true;
                        for (int i = 0; i < targetFrameLength; i++)
                        {
                            if (samples.Count <= offset + i) break;
                            if (samples[offset + i] >= 16 || samples[offset + i] <= -16)
                            {
                                underSixteenBelowStart = false;
                                break;
                            }
                        }
                        if (underSixteenBelowStart)//帧首去正负1
                        {
                            int diffdata = datas[0] - lastDecodeData;
                            if ((new[] { 1, -1 }).Any(diff => diffdata == diff) && new[] { 511, 512, 513 }.Any(data => data == datas[0]))
                                datas = Enumerable.Repeat<short>(513, datas.Count).ToList();
                        }
                    }
                    // The scale search runs the rows from scale up to targetScaleCount across the
                    // frame. A sample's error is its squared decode error times its distance from
                    // 512. The budget is ErrorWeight × largest distance × 26 × 0.7, doubled from
                    // the 27th sample on, and set to 1 for SR. For each row, borders records the
                    // first sample at which its running error went over budget.
                    if (targetMode != VoiceEncodingFactor.PCM)
                    {
                        predictionValues = new short[targetScaleCount, targetFrameLength];
                        errorDecodes = new short[targetScaleCount, targetFrameLength];
                        for (int i = 0; i < targetFrameLength; i++)
                        {
                            estimatedError = constant.ErrorWeight * maxMagnification * 26.0 * (i < 26 ? 1 : 2) * 0.7;
                            if (targetFileType == TargetFileType.SR)
                                estimatedError = 1;
                            for (byte k = scale; k < targetScaleCount; k++)
                            {
                                short index = i == 0 ? lastDecodeData : errorDecodes[k, i - 1];
                                (short predictionValue, short errorDecode) = CalculationSample(bitMode, k, datas[i], index);
                                predictionValues[k, i] = predictionValue;
                                errorDecodes[k, i] = errorDecode;
                                // Errors near the 512 centre cost little: a decode error of 3 at a
                                // value of 520 adds 9 × 8 = 72.
                                double scaleError = Math.Pow((datas[i] - errorDecodes[k, i]), 2) * Math.Abs(512 - datas[i]);
                                if (errorCounts[k] + scaleError > estimatedError && borders[k] == -1)//用scale控制的error
                                {
                                    borders[k] = i;
                                    border++;
                                    // maxError and maxErrorIndex track the row that lasted longest
                                    // before going over; a tie goes to the row with less
                                    // accumulated error.
                                    if (i > maxError)
                                    {
                                        maxError = i;
                                        maxErrorIndex = (sbyte)k;
                                    }
                                    else if (i == maxError && maxErrorIndex != -1 && errorCounts[k] + scaleError < errorCounts[maxErrorIndex])
                                    {
                                        maxError = i;
                                        maxErrorIndex = (sbyte)k;
                                    }
                                }
                                errorCounts[k] += scaleError;
                            }
                            double minError = errorCounts[0];
                            // At the limit position the row with the smallest running error is
                            // noted; because of <=, a tie goes to the higher row.
                            if (i == targetLimitLength - 1)
                            {
                                for (int k = 0; k < totalScaleCount; k++)
                                {
                                    if (errorCounts[k] <= minError)
                                    {
                                        minError = errorCounts[k];
                                        minErrorIndex = (sbyte)k;
                                    }
                                }
                            }
                        }
                        // Without Force4Bit, if some row never went over budget, the lowest-error
                        // such row within the final budget is used and the whole frame is kept;
                        // ties go to the lower row. If every row went over, the frame is cut where
                        // the longest-lasting row went over, or at the limit with the lowest-error
                        // row when that is not later. With Force4Bit, the highest row that never
                        // went over is taken, or else the row with the lowest error.
                        if (!force)
                        {
                            if (!constant.Force4Bit)
                            {

                                int scaleError = (int)estimatedError;
                                if (border < totalScaleCount)
                                {
                                    for (int k = targetScaleCount - 1; k >= 0; k--)
                                    {
                                        if (borders[k] == -1 && errorCounts[k] <= scaleError)
                                        {
                                            scaleError = (int)errorCounts[k];
                                            correctionIndex = (short)k;
                                            targetMode = bitMode;
                                        }
                                    }
                                }
                                else
                                {
                                    correctionIndex = maxErrorIndex;
                                    if (maxError <= targetLimitLength)
                                    {
                                        correctionIndex = minErrorIndex;
                                        maxError = targetLimitLength;
                                    }
                                    targetFrameLength = maxError;
                                    targetMode = bitMode;
                                }
                            }
                            else
                            {
                                double scaleError = errorCounts[0];
                                for (int k = targetScaleCount - 1; k >= 0; k--)
                                {
                                    if (borders[k] == -1)
                                    {
                                        correctionIndex = (short)k;
                                        targetMode = bitMode;
                                        break;
                                    }
                                    else
                                    {
                                        if (errorCounts[k] <= scaleError)
                                        {
                                            scaleError = (int)errorCounts[k];
                                            correctionIndex = (short)k;
                                            targetMode = bitMode;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A forced frame uses row 0 and is cut where that row went over
                            // budget, but not below the limit.
                            correctionIndex = 0;
                            if (borders[correctionIndex] != -1)
                                targetFrameLength = borders[correctionIndex];
                            if (targetFrameLength <= targetLimitLength)
                                targetFrameLength = targetLimitLength;
                        }
                    }
                    break;
            }
            FrameData frameData = new();
            // Difference frames copy the chosen row. Bits4 codes of ±8 are stored as ±7, which
            // keeps the value 8 free for control codes after ChangeData.
            if ((new[] { VoiceEncodingFactor.Bits4, VoiceEncodingFactor.Bits5 }).Any(type => type == targetMode) && correctionIndex != -1)
            {
                frameData.Magnification = (byte)resultMagnification;
                frameData.Scale = (byte)correctionIndex;
                frameData.Mode = targetMode;
                for (int i = 0; i < targetFrameLength; i++)
                {
                    short data = predictionValues[correctionIndex, i];
                    if (targetMode == VoiceEncodingFactor.Bits4 && data == 8)
                        data = 7;
                    else if (targetMode == VoiceEncodingFactor.Bits4 && data == -8)
                        data = -7;
                    frameData.DataList.Add(data);
                    frameData.DecodeDataList.Add(errorDecodes[correctionIndex, i]);
                }
            }
            else if (targetMode == VoiceEncodingFactor.PCM || correctionIndex != -1)
            {
                // PCM frames mark Scale 255 and move values of 1023 or more to 1021 and 0 to 1,
                // keeping 0 and 1023, the PCM control code, out of the data.
                frameData.Magnification = (byte)resultMagnification;
                frameData.Mode = VoiceEncodingFactor.PCM;
                frameData.Scale = 255;
                for (int i = 0; i < targetFrameLength; i++)
                {
                    if (datas[i] >= 1023)
                        datas[i] = 1021;
                    else if (datas[i] == 0)
                        datas[i] += 1;
                }
                frameData.DataList.AddRange(datas.GetRange(0, targetFrameLength));
                frameData.DecodeDataList.AddRange(datas.GetRange(0, targetFrameLength));
            }
            else if (targetMode == VoiceEncodingFactor.MutePcm)
            {
                // Mute frames are PCM frames flagged IsMuteMode, with Scale 63 and every value
                // 512.
                frameData.Magnification = (byte)resultMagnification;
                frameData.Mode = VoiceEncodingFactor.PCM;
                frameData.Scale = 63;
                frameData.IsMuteMode = true;
                frameData.DataList.AddRange(Enumerable.Repeat((short)512, targetFrameLength));
                frameData.DecodeDataList.AddRange(Enumerable.Repeat((short)512, targetFrameLength));
            }
            return frameData;
        }
        /// <summary>
        /// Quantises the difference between a sample and the previous decoded value. The magnitude
        /// picks the first column of the scale row whose threshold exceeds it: ScalerD4 capped at 7
        /// for Bits4, ScalerD5 capped at 15 for Bits5. The sign of the difference is put on that
        /// index to form the code. The decoded value moves from the previous one by ScaleTable at
        /// column index × 2 (Bits4) or index (Bits5), clamped to 0..1023. Example: a Bits4 code of
        /// -3 steps down by ScaleTable[scale, 6].
        /// </summary>
        static Tuple<short, short> CalculationSample(VoiceEncodingFactor bitMode, byte scale, short data, short previousDecodeData)
        {
            short ratio = 2;
            short index = 0;
            // Because the prediction starts from the previous decoded value, each code is relative
            // to the value rebuilt from the earlier codes, not to the original sample.
            short error = (short)(data - previousDecodeData);
            int positiveNegative = Math.Abs(error);
            switch (bitMode)
            {
                case VoiceEncodingFactor.Bits4:
                    ratio = 2;
                    for (; index < 8; index++)
                        if (positiveNegative < Scale.ScalerD4[scale, index]) break;
                    if (index > 7) index = 7;//防止溢出
                    break;
                case VoiceEncodingFactor.Bits5:
                    ratio = 1;
                    for (; index < 16; index++)
                        if (positiveNegative < Scale.ScalerD5[scale, index]) break;
                    if (index > 15) index = 15;
                    break;
            }
            // A zero difference gives code 0, which takes the positive branch and still adds
            // ScaleTable[scale, 0].
            short error1 = (short)(index * (error < 0 ? -1 : 1));
            short errorDecode;
            if (error1 < 0)
            {
                index = (short)(-error1 * ratio);
                errorDecode = (short)(previousDecodeData - Scale.ScaleTable[scale, (int)index]);
                if (errorDecode < 0)
                    errorDecode = 0;
            }
            else
            {
                index = (short)(error1 * ratio);
                errorDecode = (short)(previousDecodeData + Scale.ScaleTable[scale, (int)index]);
                if (errorDecode > 1023)
                    errorDecode = 1023;
            }
            return new Tuple<short, short>(error1, errorDecode);
        }
        /// <summary>
        /// Enforces minimum frame lengths and returns the length, the new limit and the mode. A
        /// Bits4 frame shorter than ForceMinLength (with Force4Bit) or shorter than 6 becomes
        /// Bits5. It is trimmed to an odd length, which also becomes the limit, and the trimmed
        /// samples' magnifications are overwritten. Example: length 4 at offset 100 becomes 3, and
        /// magnification 103 takes the value at 105. Bits5 frames are raised to at least 3, other
        /// modes to at least 6.
        /// </summary>
        static Tuple<int, int, VoiceEncodingFactor> MinLengthCheck(VoiceEncodingFactor bitMode, int frameLength, int minFrameSize, IList<sbyte> magnifications,
            int magnificationOffset, IxbeZoEnocdeConstants constant)
        {
            int originFrameLength = frameLength;
            int originMinFrameSize = minFrameSize;
            VoiceEncodingFactor resultBitMode = bitMode;
            switch (resultBitMode)
            {
                case VoiceEncodingFactor.Bits4:
                    if (constant.Force4Bit)
                    {
                        if (originFrameLength < constant.ForceMinLength)
                        {
                            int tempLength = originFrameLength;
                            resultBitMode = VoiceEncodingFactor.Bits5;
                            while (originFrameLength % 2 != 1)
                            {
                                originFrameLength--;
                            }
                            originMinFrameSize = originFrameLength;
                            int length = tempLength - originFrameLength;
                            sbyte tempLimit = magnifications[tempLength + magnificationOffset + 1];
                            int tempIndex = magnificationOffset + originMinFrameSize;
                            for (int i = 0; i < length; i++)
                            {
                                magnifications[tempIndex] = tempLimit;
                                tempIndex++;
                            }
                        }
                    }
                    else if (originFrameLength < 6)
                    {
                        int tempLength = originFrameLength;
                        resultBitMode = VoiceEncodingFactor.Bits5;
                        while (originFrameLength % 2 != 1)
                        {
                            originFrameLength--;
                        }
                        originMinFrameSize = originFrameLength;
                        int length = tempLength - originFrameLength;
                        sbyte tempLimit = magnifications[tempLength + magnificationOffset + 1];
                        int tempIndex = magnificationOffset + originMinFrameSize;
                        for (int i = 0; i < length; i++)
                        {
                            magnifications[tempIndex] = tempLimit;
                            tempIndex++;
                        }
                    }
                    break;
                case VoiceEncodingFactor.Bits5:
                    if (originFrameLength < 3)
                        originFrameLength = 3;
                    break;
                default:
                    if (originFrameLength < 6)
                        originFrameLength = 6;
                    break;
            }
            return new Tuple<int, int, VoiceEncodingFactor>(originFrameLength, originMinFrameSize, resultBitMode);
        }
        /// <summary>
        /// Reduces a 16-bit sample to a signed 12-bit value. The magnitude is divided by 16 with
        /// rounding half up, except that magnitudes up to 16 are truncated. Example: 1000 gives 63
        /// and 16 gives 1. The sign is applied after rounding, so both signs round alike. The
        /// positive side tops out at 2046, so 32767 gives 2046.
        /// </summary>
        static short CompressSample_PCM12(short data)
        {
            bool round = true;
            int value = data;
            if (value >= 0)
            {
                if (value <= 16) round = false;
                value >>= 3;
                if (round) value += value & 1;
                value >>= 1;
                value += 2048;
                if (value > 4095) value = 4094;
                return (short)(value - 2048);
            }
            int magnitude = value * -1;
            if (magnitude <= 16) round = false;
            magnitude >>= 3;
            if (round) magnitude += magnitude & 1;
            magnitude >>= 1;
            value = magnitude * -1;
            value += 2048;
            if (value > 4095) value = 4094;
            return (short)(value - 2048);
        }
        /// <summary>
        /// Divides a 12-bit value by 2 to the power shiftScale with rounding and centres the result
        /// on 512; a shiftScale of 0 or -1 only adds the 512. Example: 100 gives 537 at shiftScale
        /// 2 and 562 at shiftScale 1. Zero always gives 512.
        /// </summary>
        static short CompressSample_PCM10(short data, short shiftScale)
        {
            short value = data;
            if (shiftScale != 0 && shiftScale != -1)
            {
                value += (short)(512 << shiftScale);
                value >>= shiftScale - 1;
                value += (short)(value & 1);
                value >>= 1;
                value -= 512;
            }
            return (short)(value + 512);
        }
        //编码固定死函数 得到targetFrameLength 及相关参数
        static Tuple<int, int, short> EncodeFrameLengthCheck(IList<short> samples, IList<sbyte> magnifications,
            int magnificationOffset, int targetFrameLength, short forceEncode, IxbeZoEnocdeConstants constant, VoiceEncodingFactor factor)
        {
            // Decides a frame's magnification and length from the per-sample magnifications, and
            // may raise forceEncode to 1. A non-zero forceEncode returns the inputs unchanged.
            // Otherwise the frame stops at a drop in magnification, stops before a rise that comes
            // after its first 4 samples, and may stop 4 samples into a mute run.
            short tempForceEncode = forceEncode;
            int originTargetFrameLength = targetFrameLength;
            int searchRange = targetFrameLength;
            bool add5Bit = true;
            int equalLengthCount = 0;
            sbyte originMagnification = magnifications[magnificationOffset];
            sbyte limitMagnificaction = originMagnification;
            sbyte resultMagnification = originMagnification;
            if (forceEncode != 0)
                return new Tuple<int, int, short>(originMagnification, originTargetFrameLength, tempForceEncode);
            bool truncation = false;
            // A drop in magnification ends the frame at the drop. A drop within the first 3
            // samples instead searches for a sign change between neighbouring samples past sample
            // 26, and keeps the full length if none is found.
            for (int i = 0; i < targetFrameLength; i++)
            {
                if (magnifications[i + magnificationOffset] > originMagnification)
                {
                    break;
                }
                else if (magnifications[i + magnificationOffset] < originMagnification)
                {
                    truncation = true;
                    tempForceEncode = 1;
                    if (i < 3)
                    {
                        for (int j = i; j < searchRange; j++)//跨界搜索得出的长度
                        {
                            // The sign-change test needs j + 1 inside the range and j above 26, so
                            // a frame cut this way is at least 27 samples.
                            if (j < (searchRange - 1) && samples[j + magnificationOffset] * samples[j + magnificationOffset + 1] < 0 && j > 26)
                            {
                                originTargetFrameLength = j;
                                break;
                            }
                        }
                    }
                    else
                        originTargetFrameLength = i;
                    resultMagnification = originMagnification;
                    break;
                }
            }
            // Without a drop, a rise after the first 4 samples cuts the frame there. A rise within
            // the first 4 samples adopts the higher magnification. It then shrinks the frame to 3
            // if fewer than MinLength equal samples came before, or else ends the frame after
            // those equal samples. Entries past the list read as 0. Example: magnifications 1, 1,
            // 2 from offset with MinLength 26 give magnification 2 and length 3.
            if (!truncation)
            {
                for (int i = 0; i < searchRange; i++)
                {
                    sbyte nextVolume = magnificationOffset + i >= magnifications.Count ? (sbyte)0 : magnifications[magnificationOffset + i];
                    if (originMagnification == nextVolume && add5Bit)
                        equalLengthCount++;
                    if (limitMagnificaction < nextVolume)
                    {
                        if (i > 3)
                        {
                            searchRange = i;
                            originTargetFrameLength = i;
                            tempForceEncode = 1;
                            break;
                        }
                        else
                        {
                            add5Bit = false;
                            limitMagnificaction = nextVolume;
                            if (equalLengthCount < constant.MinLength)
                            {
                                resultMagnification = limitMagnificaction;
                                searchRange = 3;
                            }
                            else
                            {
                                searchRange = equalLengthCount;
                                break;//如果Limit被大于 则将Equal长度推向该大于开始进行跨界搜索
                            }
                        }
                    }
                    // A frame of a non-PCM factor that is not already forced and starts outside a
                    // mute run is cut 4 samples after reaching a mute entry (-1).
                    if (tempForceEncode != 3 && tempForceEncode != 1 && factor != VoiceEncodingFactor.PCM && originMagnification != -1 && nextVolume == -1)
                    {
                        searchRange = i + 4;
                        originTargetFrameLength = searchRange;
                        tempForceEncode = 1;
                        break;
                    }
                }
                // forceEncode is always 0 at this point, so the length returned is searchRange.
                if (forceEncode == 0)
                    originTargetFrameLength = searchRange;
            }
            return new Tuple<int, int, short>(resultMagnification, originTargetFrameLength, tempForceEncode);
        }
        /// <summary>
        /// Gives every sample a magnification and a mode. The input is cut into segments near the
        /// base frame size, and CompressFrame_PCM10 picks one magnification per segment. Each
        /// sample is scored by its segment's peak compressed amplitude shifted right by 6.
        /// FindZeroCrossingRate multiplies the scores by the sign changes per block, and
        /// FindThreshold turns scores into modes. Progress runs 0–66 for segmenting and 66–99 for
        /// crossings.
        /// </summary>
        static Tuple<List<VoiceEncodingFactor>, List<sbyte>> BitModePreallocate(short[] totalSampleData, TargetFileType targetFileType, VoiceEncodingFactor factor, CancellationToken cancellationToken, IProgressHandler handler)
        {
            // For AD the scored length leaves out the last 20 samples, as in MixedModeDealing.
            int totalSampleDataLength = totalSampleData.Length - (targetFileType == TargetFileType.AD ? 20 : 0);
            IxbeZoEnocdeConstants constant = Constants.EnocdeConstant[factor].Clone();
            // SR segments start from 9 samples and others from constant.FrameSize, never more than
            // the whole input.
            ushort frameSize = targetFileType == TargetFileType.SR ? (ushort)9 : constant.FrameSize;
            int baseFrameSize = totalSampleDataLength < frameSize ? totalSampleDataLength : frameSize;
            int currentFrameSize = baseFrameSize;
            int prepareProgressOffset = 0;
            bool addFrame = false;
            int maxLength = 0;
            List<sbyte> magnifications = [];
            List<int> bitModes = [];
            int stepIndex = totalSampleDataLength;
            RangeProgressHandler spilThreshold = new(handler, 0, 66);
            while (stepIndex >= currentFrameSize)
            {
                if (cancellationToken.IsCancellationRequested)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                if (addFrame && targetFileType == TargetFileType.AD)
                    currentFrameSize += 20;
                // For SR the first segment is 35 samples, or the whole input when shorter.
                if (prepareProgressOffset == 0 && targetFileType == TargetFileType.SR)
                    currentFrameSize = stepIndex > 35 ? 35 : stepIndex;
                // Outside SR a segment grows while the two samples at its boundary share a sign,
                // up to three times the base, so segments tend to end at a sign change or a zero.
                // One more sample is added when that still leaves a sample after the segment.
                if (targetFileType != TargetFileType.SR)
                    while (prepareProgressOffset + currentFrameSize < totalSampleData.Length && (prepareProgressOffset + currentFrameSize + 1 < totalSampleData.Length &&
                        totalSampleData[prepareProgressOffset + currentFrameSize] * totalSampleData[prepareProgressOffset + currentFrameSize + 1] > 0))
                    {
                        currentFrameSize++;
                        if (currentFrameSize > (baseFrameSize * 3) || prepareProgressOffset + currentFrameSize + 1 >= totalSampleDataLength)
                            break;
                    }
                if (prepareProgressOffset + currentFrameSize + 1 < totalSampleDataLength)
                    currentFrameSize++;
                short[] tempFrame = new short[currentFrameSize];
                Buffer.BlockCopy(totalSampleData, prepareProgressOffset * sizeof(short), tempFrame, 0, tempFrame.Length * sizeof(short));
                (byte retiredMagnification, short[] compressFrame) = CompressFrame_PCM10(tempFrame);
                // threshold is the largest absolute compressed value; the extra 0 makes it 0 for
                // an empty segment.
                int threshold = compressFrame.Select(sample => Math.Abs((int)sample)).Concat(new int[1]).Max();
                magnifications.AddRange(Enumerable.Repeat((sbyte)retiredMagnification, currentFrameSize));
                // Compressed values stay within 512, so scores run from 0 to 8; a peak of 300
                // scores 4.
                threshold >>= 6;
                bitModes.AddRange(Enumerable.Repeat(threshold, currentFrameSize));
                stepIndex -= currentFrameSize;//走剩余的步数
                prepareProgressOffset += currentFrameSize;//在哪步
                // When the rest fits in one segment, the next segment covers all of it. For AD,
                // whose length leaves out the last 20 samples, addFrame then adds 20 so that
                // segment reaches the end of the array.
                if (totalSampleDataLength - prepareProgressOffset <= currentFrameSize)//如果下一段长度直接超帧则将该段语义视作结尾并一步到位
                {
                    currentFrameSize = totalSampleDataLength - prepareProgressOffset;
                    if (targetFileType == TargetFileType.AD && currentFrameSize > 0)
                        addFrame = true;//添加20帧
                }
                spilThreshold.ProgressChange(prepareProgressOffset * 100 / totalSampleDataLength);
                // A zero remainder ends the loop. Otherwise the size goes back to the base unless
                // the rest fits in one segment.
                if (currentFrameSize < 1)
                    break;
                if (stepIndex > currentFrameSize)
                    currentFrameSize = baseFrameSize;
            }
            FindZeroCrossingRate(totalSampleData, totalSampleDataLength, bitModes, constant.FrameSize, new RangeProgressHandler(handler, 66, 99));//找相邻eq符号数量
            List<VoiceEncodingFactor> modes = [];
            // Inputs shorter than one frame skip the threshold search. The first sample gets Bits5
            // and the rest Bits4 or Bits5 by ROM size, and any magnification of -1 becomes 0.
            if (totalSampleDataLength >= constant.FrameSize)
            {
                modes = FindThreshold(bitModes, magnifications, totalSampleDataLength, maxLength, constant, targetFileType);
            }
            else
            {
                modes.Add(VoiceEncodingFactor.Bits5);
                modes.AddRange(Enumerable.Repeat(constant.TargetRomSize < Constants.EnocdeConstant[VoiceEncodingFactor.Factor9].TargetRomSize ? VoiceEncodingFactor.Bits4 : VoiceEncodingFactor.Bits5, totalSampleData.Length - 1));
                for (int i = 0; i < magnifications.Count; i++)
                {
                    if (magnifications[i] == -1)
                        magnifications[i] = 0;
                }
            }
            if (magnifications[0] == -1)
                magnifications[0] = 0;
            modes[0] = VoiceEncodingFactor.Bits5;//让第一帧一定是Bits5
            // When the last mode is not Bits5, the last 7 are replaced with Bits5; RemoveRange
            // then needs at least 7 modes.
            if (modes[modes.Count - 1] != VoiceEncodingFactor.Bits5)
            {
                modes.RemoveRange(modes.Count - 7, 7);
                modes.AddRange(Enumerable.Repeat(VoiceEncodingFactor.Bits5, 7));
            }
            handler.ProgressChange(100);
            return new(modes, magnifications);
        }
        /// <summary>
        /// Maps scores to modes for V5PX; every other target gets Bits5 for every score. Below
        /// Factor10's ROM size, it searches a cut value so the samples scoring under it approach
        /// 60% of the Bits5 target share. Those samples get Bits5 (or Bits4 under Force4Bit), the
        /// rest Bits4. Below PCM's ROM size it uses 40% of the PCM share, giving PCM under the cut
        /// and Bits5 above. Larger sizes give PCM throughout. muteSample is subtracted from the
        /// count the shares apply to.
        /// </summary>
        static List<VoiceEncodingFactor> FindThreshold(IList<int> bitModes, IList<sbyte> magnifications, int length, int muteSample, IxbeZoEnocdeConstants constant, TargetFileType type)
        {
            int four = 0;
            int i = 0;
            double adjust = 1.0d;
            double minError = 100.0d;
            double constantAdjust = 0;
            VoiceEncodingFactor type1 = 0;
            VoiceEncodingFactor type2 = 0;
            int minCount = length - muteSample;
            List<VoiceEncodingFactor> modes = [];
            if (type == TargetFileType.V5PX)
            {
                if (constant.TargetRomSize < Constants.EnocdeConstant[VoiceEncodingFactor.Factor10].TargetRomSize)
                {
                    int threshold = (int)(0.6 * constant.TargetSamplesPercent[VoiceEncodingFactor.Bits5] * minCount / 100);//短
                    if (threshold >= 0)
                    {
                        // fixedM4 is the shortfall in percent. It starts at 100, and each pass
                        // multiplies the cut by 1.11 until the shortfall is within 5%, keeping the
                        // cut with the smallest positive shortfall. An overshoot sets the cut to
                        // 0, which ends the search with the best cut so far, as does a cut above
                        // 10 × FrameSize. Example: a target of 1000 with 960 under the cut is a 4%
                        // shortfall and stops the search.
                        double fixedM4 = (threshold - four) * 100d / threshold;
                        while (Math.Abs(fixedM4) > 5 && fixedM4 >= 0)//fix Bits5 Target
                        {
                            if (fixedM4 > 0)
                                adjust *= 1.11;
                            else if (fixedM4 < 0)
                                adjust *= 0.99;
                            four = 0;
                            for (i = 0; i < length - 1; i++)
                            {
                                if (bitModes[i] < adjust)
                                {
                                    four++;
                                }
                            }
                            fixedM4 = (threshold - four) * 100d / threshold;
                            if (fixedM4 < minError && fixedM4 > 0)
                            {
                                minError = fixedM4;
                                constantAdjust = adjust;
                            }
                            else if (fixedM4 < 0)
                                adjust = 0;
                            if (adjust < 1 || adjust > 10 * constant.FrameSize)
                            {
                                adjust = constantAdjust;
                                break;
                            }
                        }
                    }
                    else
                        adjust = 0;
                    type1 = VoiceEncodingFactor.Bits4;
                    type2 = constant.Force4Bit ? VoiceEncodingFactor.Bits4 : VoiceEncodingFactor.Bits5;
                    // The best cut replaces the last one tried unless it reached 1000.
                    if (constantAdjust < 1000)
                        adjust = constantAdjust;
                }
                else if (constant.TargetRomSize < Constants.EnocdeConstant[VoiceEncodingFactor.PCM].TargetRomSize)
                {
                    adjust = 1;
                    int threshold = (int)(0.4 * constant.TargetSamplesPercent[VoiceEncodingFactor.PCM] * minCount / 100);//短
                    if (threshold == 0)
                        threshold = 1;
                    // The search grows the cut in the same way and ends within 5% or on an
                    // overshoot, which leaves the loop at once. threshold is at least 1, so the
                    // percentage is always defined.
                    double fixedM5 = (threshold - four) * 100d / threshold;
                    while (Math.Abs(fixedM5) > 5 && fixedM5 >= 0)
                    {
                        if (fixedM5 > 0)
                            adjust *= 1.11;
                        else if (fixedM5 < 0)
                            adjust *= 0.99;
                        four = 0;
                        for (i = 0; i < length; i++)
                        {
                            if (bitModes[i] < adjust)
                            {
                                four++;
                            }
                        }
                        fixedM5 = (threshold - four) * 100d / threshold;
                        if (fixedM5 < minError && fixedM5 > 0)
                        {
                            minError = fixedM5;
                            constantAdjust = adjust;
                        }
                        if (adjust < 1)
                            break;
                    }
                    type1 = VoiceEncodingFactor.Bits5;
                    type2 = VoiceEncodingFactor.PCM;
                    if (constantAdjust < 1000)
                        adjust = constantAdjust;
                }
                // Each block of FrameSize samples takes the mode chosen by the score of its first
                // sample; the last block may be shorter.
                int step = constant.FrameSize;
                if (constant.TargetRomSize < Constants.EnocdeConstant[VoiceEncodingFactor.PCM].TargetRomSize)
                {
                    i = 0;
                    while (i < length)
                    {
                        if (length - i < constant.FrameSize)
                            step = length - i;
                        for (int j = 0; j < step; j++)
                        {
                            modes.Add(bitModes[i] < adjust ? type2 : type1);
                        }
                        i += step;
                    }
                }
                else
                {
                    while (i < length)
                    {
                        modes.Add(VoiceEncodingFactor.PCM);
                        i++;
                    }
                }
            }
            else
                modes = Enumerable.Repeat(VoiceEncodingFactor.Bits5, bitModes.Count).ToList();
            return modes;
        }
        /// <summary>
        /// Multiplies every score by the number of sign changes inside its block of frameSize
        /// samples. Only a negative product of neighbours counts, so zeros never count. Example: 4
        /// sign changes turn a score of 3 into 12, and a block without any sign change sets all its
        /// scores to 0.
        /// </summary>
        static void FindZeroCrossingRate(IList<short> totalSampleData, int totalSampleDataLength, IList<int> bitModes, int frameSize, IProgressHandler handler)
        {
            int trulySize;
            for (int i = 0; i < totalSampleDataLength; i += frameSize)
            {
                trulySize = i + frameSize <= totalSampleDataLength ? frameSize : (totalSampleDataLength - i);
                int size = 0;
                for (int trulyindex = 0; trulyindex < trulySize - 1; trulyindex++)
                {
                    if (totalSampleData[i + trulyindex] * totalSampleData[i + trulyindex + 1] < 0)
                        size++;
                }
                for (int trulyindex = 0; trulyindex < trulySize; trulyindex++)
                {
                    bitModes[i + trulyindex] *= size;
                }
                handler.ProgressChange(i * 100 / totalSampleDataLength);
            }
        }
        #endregion
        #region Permutation
        /// <summary>
        /// Concatenates every frame as a 16-bit header followed by its packed codes. A Bits4 or
        /// Bits5 frame right after a PCM frame gets no header of its own, because the PCM frame's
        /// header already takes its scale, magnification and mode flag from nextFrame. Headers and
        /// words are written by BitConverter in the machine's byte order.
        /// </summary>
        internal static List<byte> Permutation(IList<FrameData> frameDatas)
        {
            List<byte> permutationResult = [];
            bool waspcm = false;
            for (int i = 0; i < frameDatas.Count; i++)
            {
                var frame = frameDatas[i];
                var nextFrame = i + 1 < frameDatas.Count ? frameDatas[i + 1] : null;
                switch (frameDatas[i].Mode)
                {
                    case VoiceEncodingFactor.Bits4:
                        if (!waspcm)
                            permutationResult.AddRange(BitConverter.GetBytes(GenerateHead(frame, nextFrame)));
                        else
                            waspcm = false;
                        permutationResult.AddRange(Permutation_Bit4(frame));
                        break;
                    case VoiceEncodingFactor.Bits5:
                        if (!waspcm)
                            permutationResult.AddRange(BitConverter.GetBytes(GenerateHead(frame, nextFrame)));
                        else
                            waspcm = false;
                        permutationResult.AddRange(Permutation_Bit5(frame));
                        break;
                    default://PCM
                        // A PCM frame must be followed by another frame, which GenerateHead reads.
                        permutationResult.AddRange(BitConverter.GetBytes(GenerateHead(frame, nextFrame)));
                        permutationResult.AddRange(Permutation_PCM(frame));
                        waspcm = true;
                        break;
                }
            }
            return permutationResult;
        }
        /// <summary>
        /// Walks the frames like Permutation, but the _SPI helpers emit one 4-bit value per list
        /// entry. The values are then packed two per byte, the earlier one in the low half.
        /// Example: 3 and 10 become 0xA3; an odd count leaves the last high half 0.
        /// </summary>
        internal static List<byte> SPIPermutation(IList<FrameData> frameDatas)
        {
            List<byte> permutationResult = [];
            bool waspcm = false;
            for (int i = 0; i < frameDatas.Count; i++)
            {
                var frame = frameDatas[i];
                var nextFrame = i + 1 < frameDatas.Count ? frameDatas[i + 1] : null;
                switch (frameDatas[i].Mode)
                {
                    case VoiceEncodingFactor.Bits4:
                        if (!waspcm)
                            permutationResult.AddRange(GenerateHead_SPI(frame, nextFrame));
                        else
                            waspcm = false;
                        permutationResult.AddRange(Permutation_Bit4_SPI(frame));
                        break;
                    case VoiceEncodingFactor.Bits5:
                        if (!waspcm)
                            permutationResult.AddRange(GenerateHead_SPI(frame, nextFrame));
                        else
                            waspcm = false;
                        permutationResult.AddRange(Permutation_Bit5_SPI(frame));
                        break;
                    default://PCM
                        permutationResult.AddRange(GenerateHead_SPI(frame, nextFrame));
                        permutationResult.AddRange(Permutation_PCM_SPI(frame));
                        waspcm = true;
                        break;
                }
            }

            List<byte> tempList = [];
            for (int i = 0; i < permutationResult.Count; i += 2)
            {
                byte value = 0;
                for (int j = 0; j < 2; j++)
                    if (i + j < permutationResult.Count)
                        value |= (byte)(permutationResult[i + j] << (4 * j));
                tempList.Add(value);
            }
            return tempList;
        }
        /// <summary>
        /// Packs each group of five 4-bit codes into two 16-bit words. Codes 0 and 1 go to bits 0–3
        /// and 5–8 of the first word, codes 2 and 3 likewise in the second. The four bits of code 4
        /// are spread over bits 4 and 9 of both words. Missing codes read as 0, and the second word
        /// is written only when code 2 exists. Example: 1, 2, 3, 4, 15 give 0x251 and 0x293.
        /// </summary>
        private static IEnumerable<byte> Permutation_Bit4(FrameData frameData)
        {
            List<byte> tempList = [];
            for (int i = 0; i < frameData.DataList.Count; i += 5)
            {
                ushort temp = (ushort)(frameData.DataList[i] & 0xF);
                int before = ((i + 1) >= frameData.DataList.Count) ? 0 : (ushort)(frameData.DataList[i + 1] & 0xf);
                int current = ((i + 4) >= frameData.DataList.Count) ? 0 : (ushort)(frameData.DataList[i + 4] & 0xf);
                tempList.AddRange(BitConverter.GetBytes((ushort)(temp | before << 5 | ((current & 0x1) << 4) | ((current & 0x2) << 8))));
                if (i + 2 < frameData.DataList.Count)
                {
                    temp = (ushort)(frameData.DataList[i + 2] & 0xf);
                    before = ((i + 3) >= frameData.DataList.Count) ? 0 : (ushort)(frameData.DataList[i + 3] & 0xf);
                    tempList.AddRange(BitConverter.GetBytes((ushort)(temp | before << 5 | ((current & 0x4) << 2) | ((current & 0x8) << 6))));
                }
            }
            return tempList;
        }
        /// <summary>
        /// The SPI form keeps one low nibble per code, in order, with no grouping.
        /// </summary>
        private static IEnumerable<byte> Permutation_Bit4_SPI(FrameData frameData)
        {
            return frameData.DataList.Select(code => (byte)(code & 0xf)).ToList();
        }
        /// <summary>
        /// Packs pairs of 5-bit codes into 16-bit words, the first in bits 0–4 and the second in
        /// bits 5–9. It reads code i + 1 for every even i, so the list must be even, which the
        /// control and end codes provide.
        /// </summary>
        private static IEnumerable<byte> Permutation_Bit5(FrameData frameData)
        {
            List<byte> tempList = [];
            for (int i = 0; i < frameData.DataList.Count; i += 2)
            {
                tempList.AddRange(BitConverter.GetBytes((ushort)((frameData.DataList[i] & 31) | ((frameData.DataList[i + 1] & 31) << 5))));
            }
            return tempList;
        }
        /// <summary>
        /// For each group of four codes, writes one value holding bit 4 of each code (code j in bit
        /// j), followed by the low nibbles of the codes. Example: 19, 2, 17, 5 give 5, 3, 2, 1, 5.
        /// </summary>
        private static IEnumerable<byte> Permutation_Bit5_SPI(FrameData frameData)
        {
            List<byte> tempList = [];
            for (int i = 0; i < frameData.DataList.Count; i += 4)
            {
                byte temp = 0;
                for (int j = 0; j < 4; j++)
                    if (i + j < frameData.DataList.Count)
                        temp |= (byte)(((frameData.DataList[i + j] >> 4) & 0x1) << j);
                tempList.Add(temp);
                for (int j = 0; j < 4; j++)
                    if (i + j < frameData.DataList.Count)
                        tempList.Add((byte)(frameData.DataList[i + j] & 15));
            }
            return tempList;
        }
        /// <summary>
        /// Non-mute frames write each 10-bit value as a 16-bit word. A mute frame of n samples
        /// becomes (n / 4 - 1) / 10 zero words, then a word holding 1023 shifted left by the
        /// remainder and cut to 10 bits. For 48 samples that is one zero word followed by 1022.
        /// </summary>
        private static IEnumerable<byte> Permutation_PCM(FrameData frameData)
        {
            List<byte> tempList = [];
            if (frameData.IsMuteMode)
            {
                int temp = frameData.DataList.Count / 4 - 1;
                for (int i = 0; i < temp / 10; i++)
                {
                    tempList.AddRange(BitConverter.GetBytes((ushort)0));
                }
                tempList.AddRange(BitConverter.GetBytes((ushort)((1023 << (temp % 10)) & 1023)));
            }
            else
            {
                foreach (short data in frameData.DataList)
                    tempList.AddRange(BitConverter.GetBytes(data));
            }
            return tempList;
        }
        /// <summary>
        /// Mute frames are written as two 15 nibbles per full 128 samples, then the remainder minus
        /// one as a high and a low nibble; bit 3 of the second-to-last nibble is then cleared.
        /// Example: 200 samples give 15, 15, 4, 7, and 128 samples give 7, 15. Non-mute samples go
        /// in pairs: first a value holding bits 8–9 of each sample (sample j in bits 2j and 2j +
        /// 1), then bits 0–3 and 4–7 of each sample. 0x2A5 contributes 2 to the first value, then 5
        /// and 10.
        /// </summary>
        private static IEnumerable<byte> Permutation_PCM_SPI(FrameData frameData)
        {

            List<byte> tempList = [];
            if (frameData.IsMuteMode)
            {
                int big = frameData.DataList.Count / 128;
                int little = frameData.DataList.Count % 128 - 1;
                for (int i = 0; i < big; i++)
                {
                    tempList.Add(15);
                    tempList.Add(15);
                }
                if (little >= 0)
                {
                    tempList.Add((byte)((little >> 4) & 15));
                    tempList.Add((byte)(little & 15));
                }
                tempList[tempList.Count - 2] &= 0x7;//11-8-T 7-4-T
            }
            else
            {
                for (int i = 0; i < frameData.DataList.Count; i += 2)
                {
                    byte temp = 0;
                    for (int j = 0; j < 2; j++)
                        if (i + j < frameData.DataList.Count)
                            temp |= (byte)((((frameData.DataList[i + j] >> 8) & 0x3) << (2 * j)));
                    tempList.Add(temp);
                    for (int j = 0; j < 2; j++)
                        if (i + j < frameData.DataList.Count)
                        {
                            tempList.Add((byte)(frameData.DataList[i + j] & 15));
                            tempList.Add((byte)(((frameData.DataList[i + j] & (15 << 4)) >> 4)));
                        }
                }
            }
            return tempList;
        }
        /// <summary>
        /// Compresses a whole segment. Each sample first gets the same 12-bit reduction as
        /// CompressSample_PCM12. The segment's largest magnitude then picks Target: 0 below 512, 1
        /// below 1024, otherwise 2. Every value is divided by 2 to the power Target with rounding
        /// and limited to -512..512, and unlike CompressSample_PCM10 it stays centred on 0.
        /// Example: a peak of 700 gives Target 1 and turns 100 into 50.
        /// </summary>
        static Tuple<byte, short[]> CompressFrame_PCM10(IEnumerable<Int16> samples)
        {
            List<short> Temp = [];
            List<short> Temp2 = [];
            int sh_left = 3;
            int mag = (2048);
            int max_val = 4095;
            foreach (short sample in samples)
            {
                bool LRound = true;
                int uns_val = (int)sample;
                if (uns_val >= 0)
                {
                    if (uns_val <= 16) LRound = false;
                    uns_val = uns_val >> (sh_left);
                    if (LRound) uns_val += uns_val & 1;
                    uns_val = uns_val >> 1;
                    uns_val = (int)mag + uns_val;
                    if (uns_val > max_val) uns_val = max_val - 1;
                    Temp.Add((short)(uns_val - mag));

                }
                else
                {
                    uint uns_val1 = (uint)(uns_val * -1);
                    if (uns_val1 <= 16) LRound = false;
                    uns_val1 = uns_val1 >> (sh_left);
                    if (LRound) uns_val1 += uns_val1 & 1;
                    uns_val1 = uns_val1 >> 1;
                    uns_val = (int)uns_val1 * -1;
                    uns_val = (int)mag + uns_val;
                    if (uns_val > max_val) uns_val = max_val - 1;
                    Temp.Add((short)(uns_val - mag));
                }
            }
            int Max = Temp.Select(sample => Math.Abs((int)sample)).Concat(new int[1]).Max();
            byte Target = 2;
            for (int I = 1024; I >= 512; I /= 2)
            {
                if (Max < I) Target--;
            }
            //Target 0为10Bit 1为9bit 2为8Bit
            foreach (short sample in Temp)
            {
                short vol = sample;

                if (Target != 0)
                {
                    vol = (short)(vol + (512 << Target));
                    vol = (short)(vol >> (Target - 1));
                    vol = (short)(vol + (vol & 1));
                    vol = (short)(vol >> 1);
                    vol = (short)(vol - 512);
                    if (vol > 512) vol = 512;
                    else if (vol < -512) vol = -512;
                }
                Temp2.Add(vol);
            }
            return new(Target, [.. Temp2]);
        }
        /// <summary>
        /// End and control codes are values sample data never takes. 16 and 8 are the sign bit with
        /// zero magnitude in the 5-bit and 4-bit fields, which ChangeData never produces, and 1023
        /// lies above the range PCM values are clamped to. QIOCode uses the same 8 and 16 as
        /// markers.
        /// </summary>
        static IEnumerable<short> Bit5EndCode => [(short)16, (short)16];
        static IEnumerable<short> Bit4EndCode => [(short)8, (short)8];
        static IEnumerable<short> PCMCtrlCCode => [(short)1023];
        static IEnumerable<short> Bit5CtrlCode => [(short)16];
        static IEnumerable<short> Bit4CtrlCode => [(short)8];
        /// <summary>
        /// Requires an even list, so with the two end codes a Bits5 frame still packs into whole
        /// words; otherwise a plain Exception is thrown.
        /// </summary>
        internal static void AddBit5EndCode(FrameData frameData)
        {
            if ((frameData.DataList.Count % 2) != 0)
                throw new Exception("不合法");
            frameData.DataList.AddRange(Bit5EndCode);
        }
        /// <summary>
        /// Inserts one Bits5 control code before the last two codes; the list needs at least two.
        /// </summary>
        internal static void AddADCtrlCode(FrameData frameData)
        {
            frameData.DataList.InsertRange(frameData.DataList.Count - 2, Bit5CtrlCode);
        }
        /// <summary>
        /// Requires an odd list longer than 1, which the control code makes even.
        /// </summary>
        internal static void AddBit5CtrlCode(FrameData frameData)
        {
            if (((frameData.DataList.Count % 2) != 1) || frameData.DataList.Count == 1)
                throw new Exception("不合法");
            frameData.DataList.AddRange(Bit5CtrlCode);
        }
        /// <summary>
        /// Allowed lengths are 0 or 2 modulo 5, so after the pair the frame ends 2 or 4 codes into
        /// a group of five, which Permutation_Bit4 writes as one or two whole words.
        /// </summary>
        internal static void AddBit4EndCode(FrameData frameData)
        {
            if (((frameData.DataList.Count % 5) != 0) && ((frameData.DataList.Count % 5) != 2))
                throw new Exception("不合法");
            frameData.DataList.AddRange(Bit4EndCode);
        }
        /// <summary>
        /// Allowed lengths are 1 or 3 modulo 5, but not 1 itself; after the control code the frame
        /// ends 2 or 4 codes into a group, as with the end code.
        /// </summary>
        internal static void AddBit4CtrlCode(FrameData frameData)
        {
            if ((((frameData.DataList.Count % 5) != 1) && ((frameData.DataList.Count % 5) != 3)) || frameData.DataList.Count == 1)
                throw new Exception("不合法");
            frameData.DataList.AddRange(Bit4CtrlCode);
        }
        /// <summary>
        /// PCM frames take the 1023 control code with no length rule.
        /// </summary>
        internal static void AddPCMCtrlCode(FrameData frameData)
        {
            frameData.DataList.AddRange(PCMCtrlCCode);
        }
        /// <summary>
        /// Builds the 16-bit frame header: scale in the low bits, bit 6 set when the described
        /// frame is not Bits4, bit 7 set for non-mute PCM, and magnification from bit 8 up. For a
        /// PCM frame, the scale, magnification and mode flag come from the next frame, which must
        /// exist. Mute frames are refused. Example: a Bits5 frame with scale 5 and magnification 2
        /// gives 0x245.
        /// </summary>
        static ushort GenerateHead(FrameData frameData, FrameData nextFrameData)
        {
            byte scale = (byte)(frameData.Mode != VoiceEncodingFactor.PCM ? frameData.Scale : (byte)(!frameData.IsMuteMode ? nextFrameData.Scale : (byte)63));
            if (frameData.Mode == VoiceEncodingFactor.PCM && frameData.IsMuteMode)
                throw new Exception("Not support mute mode in NY5+ series");
            byte magnification = frameData.Mode == VoiceEncodingFactor.PCM ? nextFrameData.Magnification : frameData.Magnification;
            bool hasFeedback = frameData.Mode == VoiceEncodingFactor.PCM && !frameData.IsMuteMode;
            bool nextIsNot4Bit = (frameData.Mode == VoiceEncodingFactor.PCM ? nextFrameData : frameData).Mode != VoiceEncodingFactor.Bits4;
            return (ushort)(scale | (nextIsNot4Bit ? 1 : 0) << 6 | (hasFeedback ? 1 : 0) << 7 | magnification << 8);
        }
        /// <summary>
        /// Gives the same header fields as 4-bit values. The first is magnification's low two bits
        /// with bit 2 set. The second holds scale bits 4–5, the not-Bits4 flag in bit 2 and the PCM
        /// flag in bit 3. The third holds the low four scale bits. Example: a Bits5 frame with
        /// scale 21 and magnification 2 gives 6, 5, 5.
        /// </summary>
        static IEnumerable<byte> GenerateHead_SPI(FrameData frameData, FrameData nextFrameData)
        {
            List<byte> returnValue = [];
            byte scale = (byte)(frameData.Mode != VoiceEncodingFactor.PCM ? frameData.Scale : (!frameData.IsMuteMode ? nextFrameData.Scale : (byte)63));
            if (frameData.Mode == VoiceEncodingFactor.PCM && frameData.IsMuteMode)
                throw new Exception("Not support mute mode in NY5+ series");
            byte magnification = frameData.Mode == VoiceEncodingFactor.PCM ? nextFrameData.Magnification : frameData.Magnification;
            bool hasFeedback = frameData.Mode == VoiceEncodingFactor.PCM && !frameData.IsMuteMode;
            bool nextIsNot4Bit = (frameData.Mode == VoiceEncodingFactor.PCM ? nextFrameData : frameData).Mode != VoiceEncodingFactor.Bits4;
            if (frameData.IsMuteMode)
            {
                returnValue.Add((byte)((magnification & 3) | 12));
                returnValue.Add((byte)(0x3 | (nextIsNot4Bit ? 1 : 0) << 2 | (hasFeedback ? 1 : 0) << 3));
            }
            else
            {
                returnValue.Add((byte)((magnification & 3) | 4));
                returnValue.Add((byte)(((scale >> 4) & 3) | (nextIsNot4Bit ? 1 : 0) << 2 | (hasFeedback ? 1 : 0) << 3));
                returnValue.Add((byte)(scale & 15));
            }
            return returnValue;
        }
        #endregion
    }
}
