/*
 * Decodes a CELP-coded NX1 stream into 16-bit samples. Decode reads the header and clamps the
 * sample count, then CELPDecode takes 12-byte frames in turn. Each frame is unpacked into 22
 * parameters by DecodeFrame. DecodeAi turns its line spectral pairs into three interpolated LP
 * filters, and DecodeResidu then builds three subframes (54+53+53 = 160 samples). It does this
 * through adaptive and fixed excitation, a pitch prefilter, LP synthesis and a peak limiter.
 * Decoder state lives in instance fields: offsets into long_term_ram and short_term_ram, the
 * filter memory zz and the previous LSPs lsp0. Init must run before the first frame.
 */
using System;
namespace Quaneno.Audio.Decode.NX1.Core
{
    /// <summary>
    /// CELP解码类
    /// </summary>
    class CELP_Decode : IDecode
    {
        #region 公开方法
        /// <summary>
        /// CELP解码器
        /// </summary>
        /// <param name="configure">解码配置</param>
        /// <returns></returns>
        public DecodingResult Decode(NX1DecodingConfigure configure)
        {
            // The header is read without checking configure.HasHeader: an int32 sample count at
            // byte 8, a uint16 sample rate at byte 22, and byte 3 as the offset where frame data
            // starts.
            int SampleCount = BitConverter.ToInt32(configure.EncodeData, 8);
            ushort SamplesPerSecond = BitConverter.ToUInt16(configure.EncodeData, 22);
            byte offset = configure.EncodeData[3];

            byte[] psrc = new byte[configure.EncodeData.Length - offset];
            Buffer.BlockCopy(configure.EncodeData, offset, psrc, 0, psrc.Length);

            // Each 12 bytes is one frame of 160 samples. Clamping to whole frames keeps CELPDecode
            // from reading past psrc; for example, 100 bytes gives 8 frames and at most 1280
            // samples. A negative header count becomes 0.
            int maxSampleCount = psrc.Length / 12 * 160;
            SampleCount = Math.Max(0, Math.Min(SampleCount, maxSampleCount));

            short[] data = new short[SampleCount];
            // Init resets the buffer offsets, the limiter and the LSP memory. It does not clear
            // long_term_ram, short_term_ram or zz, so their contents carry over between Decode
            // calls on the same instance.
            this.Init();
            this.CELPDecode(SampleCount, psrc, data);

            DecodingResult result = new DecodingResult();
            result.Success = true;
            result.SampleDatas = data;
            result.SamplesPerSecond = SamplesPerSecond;
            return result;
        }
        #endregion
        /**************************
        * Constant & Declaration
        **************************/
        private const int MIN_PITCH = 17;     /* Minimum pitch lag                      */
        /// <summary>
        /// LP filters have 10 coefficients plus a leading unity term, so each filter occupies 11
        /// slots.
        /// </summary>
        private const int LPC_ORDER = 10;     /* Order of LP filter                     */
        private const int HALF_ORDER = 5;     /* Half order of LP filter                */
        /// <summary>
        /// The first subframe is one sample longer so that 54 + 53 + 53 = 160 samples fill one
        /// frame.
        /// </summary>
        private const int LEN_SUBFR1 = 54;    /* Length of frame1                       */
        private const int LEN_SUBFR = 53;     /* Length of subframe                     */
        /// <summary>
        /// The history window holds 145 past excitation samples; the first subframe's lag is at
        /// most 17 + 127 = 144.
        /// </summary>
        private const int LEN_LTMEM = 145;    /* Length buffer of long term memory      */
        /// <summary>
        /// Peak-limiter state used by PostFilter. The peak is carried across subframes and frames,
        /// and it is never set below the threshold.
        /// </summary>
        private int LimPeak;
        private int LimTh;
        /// <summary>
        /// Sum of the three subframe lags, divided by 3 at the end of DecodeResidu.
        /// </summary>
        private int pitchMean;
        private int ctrSubFrame;
        /// <summary>
        /// 54 for subframe 0 and 53 otherwise.
        /// </summary>
        private int lenSubFrame;
        /// <summary>
        /// Code index offset of the current subframe: 0, 4 or 8.
        /// </summary>
        private int depl;
        private int pitch;
        /// <summary>
        /// Adaptive-codebook gain in Q13, taken from bv. PreFilterSynt rescales it in place.
        /// </summary>
        private int gltp;
        /// <summary>
        /// ee indexes long_term_ram[0..144], which holds the combined excitation history. eee
        /// indexes long_term_ram[148..292], which holds the pitch-prefiltered excitation history.
        /// </summary>
        private int ee;       /* long term decoded excitation address   */
        private int eee;      /* long term overall excitation address   */
        /// <summary>
        /// a1, a2 and a3 are 11-slot filters in short_term_ram. Subframe 0 uses the a1 built by
        /// DecodeAi. DecodeLtp overwrites a1 with a2 for subframe 1 and with a3 for subframe 2,
        /// because synthesis always filters through a1.
        /// </summary>
        private int a1;       /* decoded LP filter in 4th subframe address */
        private int a2;       /* decoded LP filter in 4th subframe address */
        private int a3;       /* decoded LP filter in 4th subframe address */
        /// <summary>
        /// Working area of 54 samples in short_term_ram where each subframe's excitation, and later
        /// its output, is built.
        /// </summary>
        private int e;        /* short term decoded excitation address  */

        /// <summary>
        /// Used in pairs and shifted right by 15, so the pair gives a 2/3 and 1/3 weighting of old
        /// and new LSPs.
        /// </summary>
        private readonly Int32 LSP_CONST1 = 10922; /* 16384 * 2./3.   */
        private readonly Int32 LSP_CONST2 = 21844; /* 16384 * 4./3. */

        /// <summary>
        /// Even-LSP codebooks, stored back to back in groups of 8, 16, 16, 8 and 8 entries as
        /// listed in nbEvenLsp.
        /// </summary>
        private readonly Int16[] quantEvenLsp = {
            819, 1392, 1843, 2048, 2293, 2785, 3440, 4096,
            3440, 3768, 4096, 4423, 4792, 5242, 5775, 6348, 6963, 7782, 8601, 9420, 10240, 11059, 11878, 12697,
            8192, 8601, 9256, 9912, 10526, 11059, 11714, 12369, 13025, 13680, 14336, 15155, 15974, 16793, 17612, 18432,
            14745, 15400, 16056, 17203, 18841, 20316, 22118, 23756,
            22609, 23592, 24576, 25395, 26214, 27115, 28098, 29081 };

        /// <summary>
        /// Odd-LSP fractions in Q15, in groups of 2*nbOddLsp[i]-2 entries. Indices below
        /// nbOddLsp[i] measure up from the lower even neighbour; the rest measure down from the
        /// upper one.
        /// </summary>
        private readonly Int16[] quantOddLsp = {
            1604, 3522, 5816, 8559, 11839, 15761, 20451, 26060,
            32767,
            1825, 4057, 6787, 10125, 14207, 19199, 25303,
            3110, 7402, 13324, 21494,
            32767,
            4057, 10125, 19199,
            3110, 7402, 13324, 21494,
            32767,
            4057, 10125, 19199,
            5816, 15761,
            32767,
            10125,
            10125,
            32767 };

        /// <summary>
        /// Previous-frame LSPs used to interpolate the first frame.
        /// </summary>
        private readonly Int16[] lspInit = { 1638, 4915, 8192, 11468, 14745, 18022, 21299, 24576, 27852, 31129 };

        /// <summary>
        /// 129 ascending angle breakpoints, paired with tabCos1, whose values fall by 256 per
        /// entry; Cosine interpolates between them.
        /// </summary>
        private readonly Int16[] tabAng1 = {
                0, 1304, 1846, 2262, 2614, 2924, 3206, 3465, 3707, 3934, 4150, 4355, 4552, 4741, 4923, 5100, 5271, 5437,
                5598, 5755, 5909, 6059, 6206, 6350, 6491, 6630, 6766, 6899, 7031, 7160, 7288, 7414, 7538,
                7660, 7781, 7900, 8018, 8135, 8250, 8364, 8477, 8589, 8699, 8809, 8917, 9025, 9131, 9237, 9342,
                9446, 9549, 9651, 9753, 9854, 9954, 10053, 10152, 10251, 10348, 10445, 10542, 10638, 10733, 10828, 10922, 11016, 11109, 11202, 11295, 11387, 11478, 11570, 11660, 11751, 11841, 11931, 12020, 12109, 12198,
                12286, 12374, 12462, 12549, 12637, 12723, 12810, 12896, 12983, 13068, 13154, 13240, 13325,
                13410, 13495, 13579, 13664, 13748, 13832, 13916, 14000, 14083, 14167, 14250, 14333, 14416,
                14499, 14582, 14665, 14747, 14830, 14912, 14994, 15076, 15158, 15240, 15322, 15404, 15486, 15568,
                15650, 15731, 15813, 15894, 15976, 16058, 16139, 16221, 16302, 16384 };

        /// <summary>
        /// LTP gains in Q13, indexed by a 4-bit code.
        /// </summary>
        private readonly Int16[] bv = { -8771, -7215, -5893, -4687, -3611, -2536, -1388, 1388, 2136, 2928, 3575, 4396, 5319, 6344, 7448, 9010 };

        /// <summary>
        /// Fixed-codebook gain magnitudes. A 5-bit code uses bit 4 as the sign.
        /// </summary>
        private readonly Int16[] gv = { 1, 3, 13, 35, 64, 98, 136, 178, 224, 278, 340, 418, 520, 660, 870, 1330 };

        private readonly Int16[] nbOddLsp = { 9, 5, 5, 3, 2 };

        private readonly Int16[] nbEvenLsp = { 8, 16, 16, 8, 8 };

        /// <summary>
        /// Finer breakpoints for small angles, paired with tabCos2, whose values fall by 32 per
        /// entry.
        /// </summary>
        private readonly Int16[] tabAng2 = { 8, 461, 652, 798, 922, 1031, 1129, 1220, 1304, 1383, 1458, 1530, 1598, 1663, 1726, 1787, 1846 };
        private readonly Int16[] tabCos1 = {
                32767, 32512, 32256, 32000, 31744, 31488, 31232, 30976, 30720, 30464, 30208, 29952, 29696, 29440, 29184,
                28928, 28672, 28416, 28160, 27904, 27648, 27392, 27136, 26880,
                26624, 26368, 26112, 25856, 25600, 25344, 25088, 24832, 24576, 24320, 24064, 23808, 23552, 23296, 23040,
                22784, 22528, 22272, 22016, 21760, 21504, 21248, 20992, 20736,
                20480, 20224, 19968, 19712, 19456, 19200, 18944, 18688, 18432, 18176, 17920, 17664, 17408, 17152, 16896,
                16640, 16384, 16128, 15872, 15616, 15360, 15104, 14848, 14592,
                14336, 14080, 13824, 13568, 13312, 13056, 12800, 12544, 12288, 12032, 11776, 11520, 11264, 11008, 10752,
                10496, 10240, 9984, 9728, 9472, 9216, 8960, 8704, 8448, 8192,
                7936, 7680, 7424, 7168, 6912, 6656, 6400, 6144, 5888, 5632, 5376, 5120, 4864, 4608, 4352, 4096,
                3840, 3584, 3328, 3072, 2816, 2560, 2304, 2048, 1792, 1536,
                1280, 1024, 768, 512, 256, 0 };

        private readonly Int16[] tabCos2 = { 32767, 32735, 32703, 32671, 32639, 32607, 32575, 32543, 32511, 32479, 32447, 32415, 32383, 32351, 32319, 32287, 32255 };
        /* ------------------------TABLES & CONSTANTS ENDS------------------------------*/

        private readonly Int16[] long_term_ram = new Int16[296];
        /// <summary>
        /// Layout: a1 at 0..10, a2 at 11..21, a3 at 22..32 and the excitation at 33..86. DecodeAi
        /// also uses 77..87 as LSP scratch before the excitation is written.
        /// </summary>
        private readonly Int16[] short_term_ram = new Int16[88];
        /// <summary>
        /// Unpacked frame parameters. Code[0..9] are LSP indices; for subframe k, Code[10+4k] is
        /// the lag, [11+4k] the LTP gain index, [12+4k] the pulse index and [13+4k] the fixed-gain
        /// index.
        /// </summary>
        private readonly Int16[] Code = new Int16[22];
        /// <summary>
        /// Synthesis filter memory. Between calls, z[54..63] hold the last 10 outputs with the
        /// newest at z[54]; it needs at least 64 slots.
        /// </summary>
        private readonly Int16[] zz = new Int16[66];
        /// <summary>
        /// LSPs of the previous frame, used for interpolation and as a fallback for badly ordered
        /// LSPs.
        /// </summary>
        private readonly Int16[] lsp0 = new Int16[10];
        /***************************************************************************/
        /***************************************************************************/
        /***                      DECODER UTILITIES                              ***/
        /***************************************************************************/
        /***************************************************************************/
        /*************************************
        * DecodeFrame
        * input: input_stream[6]
        * return: code[22]
        *************************************/
        private void DecodeFrame(Int16[] input_stream, Int16[] code)
        {

            // Words are signed, so >> sign-extends; each mask strips the extended bits so that
            // every field is non-negative.
            code[20] = (Int16)(input_stream[0] >> 8 & 0xFF);
            code[18] = (Int16)(input_stream[0] >> 4 & 0x0F);
            code[14] = (Int16)(input_stream[0] & 0x0F);
            code[0] = (Int16)(input_stream[1] >> 13 & 0x07);
            code[1] = (Int16)(input_stream[1] >> 9 & 0x0F);
            code[2] = (Int16)(input_stream[1] >> 5 & 0x0F);
            // MIN_PITCH is used here only as index 17, which receives subframe 1's 5-bit
            // fixed-gain code.
            code[MIN_PITCH] = (Int16)(input_stream[1] & 0x1F);
            code[3] = (Int16)(input_stream[2] >> 13 & 0x07);
            code[21] = (Int16)(input_stream[2] >> 8 & 0x1F);
            code[12] = (Int16)(input_stream[2] & 0xFF);
            code[4] = (Int16)(input_stream[3] >> 12 & 0x0F);
            code[5] = (Int16)(input_stream[3] >> 9 & 0x07);
            code[6] = (Int16)(input_stream[3] >> 6 & 0x07);
            code[7] = (Int16)(input_stream[3] >> 4 & 0x03);
            code[8] = (Int16)(input_stream[3] >> 1 & 0x07);
            code[9] = (Int16)(input_stream[3] & 0x01);
            // Index 10 (LPC_ORDER) gets the 7-bit absolute lag of subframe 0.
            code[LPC_ORDER] = (Int16)(input_stream[4] >> 9 & 0x7F);
            code[11] = (Int16)(input_stream[4] >> 5 & 0x0F);
            code[13] = (Int16)(input_stream[4] & 0x1F);
            code[19] = (Int16)(input_stream[5] >> 12 & 0x0F);
            code[15] = (Int16)(input_stream[5] >> 8 & 0x0F);
            code[16] = (Int16)(input_stream[5] & 0xFF);

            // Later lags are deltas from -7 to +8 on the previous lag. For example, codes 40, 3
            // and 10 give lags 57, 53 and 56.
            code[LPC_ORDER] += MIN_PITCH;//pitch_MIN
            //pitch_(sf1)
            code[14] = (Int16)(code[14] + code[LPC_ORDER] - 7);//pitch_
            //pitch_(sf2)
            code[18] = (Int16)(code[18] + code[14] - 7);//pitch_

        }

        /*****************************************
        * CELPDecode
        * input  : psrc=input_stream[6*12]
        * output : pdst=5*FRAME
        *****************************************/
        private void CELPDecode(long samples, Byte[] psrc, Int16[] pdst)
        {
            // With no samples requested nothing is decoded, so fewer than 12 bytes of frame data
            // yield no output instead of a read past the end of psrc.
            if (samples <= 0)
                return;
            // Byte offset of the current frame. Frame n starts at byte 12n and writes samples from
            // 160n.
            UInt32 srcLocation = 0;
            do
            {
                Int16[] inputStream = new Int16[6];
                // The six 16-bit words take their values from the platform's byte order.
                Buffer.BlockCopy(psrc, (Int32)srcLocation, inputStream, 0, inputStream.Length * 2);
                DecodeFrame(inputStream, Code);
                // Must run before DecodeResidu, which filters through the a1, a2 and a3 set here.
                DecodeAi();//RestituerAi
                Int16[] residu = new Int16[5 * 32];
                this.DecodeResidu(residu);
                long lenbytes = residu.Length * 2;
                // On the last frame only the samples that still fit in pdst are copied.
                if (srcLocation / 12 * 160 + residu.Length > pdst.Length)
                {
                    lenbytes = (pdst.Length - srcLocation / 12 * 160) * 2;
                }
                Buffer.BlockCopy(residu, 0, pdst, (Int32)(srcLocation / 12 * 160) * 2, (Int32)lenbytes);//OUTPUT
                samples = samples - 160;
                srcLocation = srcLocation + 12;
            } while (samples > 0);
        }
        /*****************************************
        * DecodeResidu
        * input  : code[22], long_term_ram[296]
        * output : outbuf[5][FRAME]
        *****************************************/
        private void DecodeResidu(Int16[] outbuf)
        {
            // The output is taken from e after each subframe, before the next subframe reuses that
            // area.
            pitchMean = 0;
            Int32 outbufLocation = 0;
            for (ctrSubFrame = 0; ctrSubFrame < 3; ctrSubFrame++)
            {
                lenSubFrame = ctrSubFrame == 0 ? LEN_SUBFR1 : LEN_SUBFR;
                depl = ctrSubFrame * 4;
                // Order matters. DecodeLtp builds the adaptive part and DecodeDict adds pulses and
                // updates the ee history. PreFilterSynt then sharpens and synthesizes in place,
                // and PostFilter limits the result.
                DecodeLtp();
                DecodeDict();
                PreFilterSynt();
                PostFilter();

                for (int i = 0; i < lenSubFrame; i++)
                    outbuf[i + outbufLocation] = short_term_ram[e + i];
                outbufLocation = outbufLocation + lenSubFrame;
            }
            // Integer average; for example, lags 57, 53 and 56 give 166 / 3 = 55.
            pitchMean /= 3;
        }
        /*****************************************
        * PostFilter
        * input  : NONE
        * output : NONE
        *****************************************/
        private void PostFilter()
        {
            Int32 peak = LimPeak;
            Int32 threshold = LimTh;
            Int32 scale = threshold << 16;
            for (Int32 i = 0; i < lenSubFrame; i++)
            {
                // A fixed boost of 1.4, truncated toward zero. The product can exceed the 16-bit
                // range and is limited below.
                Int32 sample = (Int32)(short_term_ram[e + i] * 1.4);
                Int32 magnitude = Math.Abs(sample);
                // Because peak never drops below threshold, this branch means the limiter is idle
                // and the sample is inside it.
                if (magnitude <= peak && peak <= threshold)
                {
                    short_term_ram[e + i] = (Int16)sample;
                }
                else
                {
                    Int32 gain;
                    if (magnitude > peak)
                    {
                        // A new peak above the threshold sets the gain that brings it back to the
                        // threshold. With threshold 32767 and magnitude 40000, gain =
                        // (32767<<16)/40000 = 53685, and the output is 40000*53685>>16 = 32766.
                        if (magnitude > threshold)
                            peak = magnitude;
                        gain = scale / peak;
                    }
                    else
                    {
                        // While the peak is raised, later samples are scaled by it, and the peak
                        // decays by 20 per sample until it reaches the threshold again.
                        gain = scale / peak;
                        peak -= 20;
                        if (peak < threshold)
                            peak = threshold;
                    }
                    sample = sample * gain >> 16;
                    short_term_ram[e + i] = (Int16)sample;
                }
            }
            // The peak carries into the next subframe.
            LimPeak = peak;
        }
        /*****************************************
        * PreFilterSynt
        * input  : NONE
        * output : NONE
        *****************************************/
        private void PreFilterSynt()
        {
            // Gains under 8192 in magnitude are scaled by 0.35 (4396 becomes 1538); larger ones
            // saturate to ±2867.
            if (Math.Abs(gltp) < 8192)
            {
                gltp = (Int32)(gltp * 0.35);
            }
            if (gltp >= 8192)
            {
                gltp = 2867;
            }
            if (gltp <= -8192)
            {
                gltp = -2867;
            }
            Int32 i = 0;

            // When the lag covers the whole subframe, all terms come from the prefiltered history.
            // Otherwise samples past the lag reuse values just produced in the current subframe.
            if (pitch >= lenSubFrame)
            {
                for (; i < lenSubFrame; i++)
                    short_term_ram[e + i] += (Int16)(gltp * long_term_ram[eee + LEN_LTMEM - pitch + i] + 4096 >> 13);
            }
            else
            { // pitch < lenSubFrame)
                for (; i < pitch; i++)
                    short_term_ram[e + i] += (Int16)(gltp * long_term_ram[eee + LEN_LTMEM - pitch + i] + 4096 >> 13);
                for (i = pitch; i < lenSubFrame; i++)
                    short_term_ram[e + i] += (Int16)(gltp * short_term_ram[e + i - pitch] + 4096 >> 13);
            }
            // The history is shifted left by one subframe and the prefiltered excitation is
            // appended before synthesis overwrites e.
            IntToInt(long_term_ram, eee + lenSubFrame, long_term_ram, eee, (Int16)(LEN_LTMEM - lenSubFrame));
            IntToInt(short_term_ram, e, long_term_ram, eee + LEN_LTMEM - lenSubFrame, (Int16)lenSubFrame);
            // Synthesizes in place through a1, with zz carrying filter memory across subframes and
            // frames.
            Synthese(zz, short_term_ram, a1, short_term_ram, e, short_term_ram, e, (Int16)lenSubFrame, LPC_ORDER, 0);
        }
        /*****************************************
        * Synthese
        * Un-predict the data based on the given pitch lag data params.
        *
        * synthesis filter
        * Signal synthesis : 1/(1-P(z))
        *     
        * input  : *pitch_src=LPC src, *input  input sample data,
        *          winlen=Window size (len_frame)
        * output : *pitch_dst=LPC dst, *output output sample data
        * Note : the length of z must be >= (LEN_SUBFR + LPC_ORDER)
        *****************************************/
        private void Synthese
(Int16[] z,
Int16[] aArray, Int32 a,
Int16[] inputArray, Int32 input,
Int16[] outputArray, Int32 output,
Int16 winlen, Int16 order, Int16 bdgrd)
        {
            Int16 i;
            Int32 accumulator = 0;
            // The leading coefficient is temporarily shifted by bdgrd and restored afterwards;
            // with 0 it is unchanged.
            Int16 tmp_ord = aArray[a];
            aArray[a] >>= bdgrd;
            Int32 inLocation = input;
            Int16[] in_buf = inputArray;
            Int32 outLocation = output;
            Int16[] out_buf = outputArray;
            // Samples are written downward from index 53, so z[zLocation+1..+10] always hold the
            // 10 previous outputs.
            Int32 zLocation = LEN_SUBFR;
            Int16[] zptr = z;
            Int32 aLocation = a;
            Int16[] aptr = aArray;
            i = winlen;
            for (; i > 0; i--)
            {
                zptr[zLocation] = (Int16)(-in_buf[inLocation++]);
                // The leading coefficient is 1024 (unity in Q10), so the sum is 1024*x minus the
                // sum of a[j]*y[n-j].
                for (int j = 0; j < LPC_ORDER + 1; j++)
                {
                    if (j == 0)
                        accumulator = -aptr[aLocation + j] * zptr[zLocation + j];
                    else
                        accumulator -= aptr[aLocation + j] * zptr[zLocation + j];
                }
                // Rounds from Q10 and saturates to the Int16 range.
                int temp = (Int32)(accumulator + 512L >> 10);
                if (temp > Int16.MaxValue)
                    temp = Int16.MaxValue;
                else if (temp < Int16.MinValue)
                    temp = Int16.MinValue;

                out_buf[outLocation++] = (Int16)temp;
                // The output overwrites the negated input slot and becomes history for the next
                // sample.
                zptr[zLocation--] = (Int16)temp;
            }
            aArray[a] = tmp_ord;
            // Copies the 10 newest outputs to z[54..63] so the next call starts from index 53 with
            // its history in place.
            zLocation += order;
            i = (Int16)(order - 1);
            for (; i >= 0; i--)
                z[LEN_SUBFR1 + i] = zptr[zLocation--];//z=[SUBFR1+LPC_orer]
        }
        /*****************************************
        * DecodeLtp
        * input  : code, long_term_ram
        * output : short_term_ram[e]
        *****************************************/
        private void DecodeLtp()
        {
            // Because synthesis always uses a1, the interpolated filter for subframes 1 and 2 is
            // copied into a1 first.
            switch (ctrSubFrame)
            {
                case 1:
                    IntToInt(short_term_ram, a2, short_term_ram, a1, (Int16)(LPC_ORDER + 1));
                    break;
                case 2:
                    IntToInt(short_term_ram, a3, short_term_ram, a1, (Int16)(LPC_ORDER + 1));
                    break;
            }
            pitch = Code[LPC_ORDER + depl];
            pitchMean += pitch;
            // A 4-bit index into the Q13 gain table.
            gltp = bv[Code[11 + depl]];
            Int32 i;
            // For lags shorter than the subframe, one period is copied and then repeated by an
            // ascending overlapping copy before scaling.
            if (pitch < lenSubFrame)
            {
                IntToInt(long_term_ram, ee + LEN_LTMEM - pitch, short_term_ram, e, (Int16)pitch);
                IntToInt(short_term_ram, e, short_term_ram, e + pitch, (Int16)(lenSubFrame - pitch));
                for (i = 0; i < lenSubFrame; i++)
                    short_term_ram[e + i] = (Int16)(gltp * short_term_ram[e + i] + 4096 >> 13);
                return;
            }
            // Otherwise the subframe is the past excitation at the given lag, scaled as (g*x +
            // 4096) >> 13.
            for (i = 0; i < lenSubFrame; i++)
                short_term_ram[e + i] = (Int16)(gltp * long_term_ram[ee + LEN_LTMEM - pitch + i] + 4096 >> 13);
        }
        /*****************************************
        * DecodeDict
        * input  : code
        * output : short_term_ram[e], long_term_ram
        *****************************************/
        private void DecodeDict()
        {
            Int32 i, j;
            Int16 pulseCount = 0;
            Int16 step;
            Int16 startPos = 0;
            Int16 position = 0;
            Int16[] signs = new Int16[LPC_ORDER];
            // Codes 0..15 give +gv[code] and codes 16..31 give -gv[code-16]; for example, 20 gives
            // -64.
            Int16 gain = Code[13 + depl] < 16 ? gv[Code[13 + depl]] : (Int16)(-gv[Code[13 + depl] - 16]);
            Int16 index = Code[12 + depl];
            // Indices below 64 place a pulse train at that start position, spaced by the lag, with
            // four times the gain.
            if (index < 64)
            {
                position = index;
                step = (Int16)pitch;
                gain *= 4;
            }
            else
            {
                // Indices 64..127 give 7 pulses spaced 8 apart from position 3 (3, 11, …, 51);
                // indices 128..255 give 8 pulses spaced 7 apart from 0.
                if (index < 128)
                {
                    pulseCount = 7;
                    step = 8;
                    startPos = 3;
                    i = index - 64;
                }
                else
                {
                    pulseCount = 8;
                    step = 7;
                    startPos = 0;
                    i = index - 128;
                }
                signs[0] = 1;
                for (j = 1; j < pulseCount; j++)
                {
                    // The first pulse is always positive. Later signs come from the remaining
                    // bits, most significant first, with 1 meaning + and 0 meaning -. Index 100
                    // gives i = 36 = 100100b, so the signs are +, +, -, -, +, -, -.
                    signs[j] = (Int16)(i >> pulseCount - j - 1 & 1);
                    if (signs[j] == 0)
                        signs[j] = -1;
                }
            }
            if (index < 64)
            {
                // Start positions at or beyond the subframe length add no pulse.
                if (index < lenSubFrame)
                {
                    i = 0;
                    do
                    {
                        short_term_ram[e + position + i] += gain;
                        i += step;
                    } while (position + i < lenSubFrame);
                }
            }
            else
            {
                for (j = 0; j < pulseCount; j++)
                    short_term_ram[e + step * j + startPos] += (Int16)(signs[j] * gain);
            }
            // The combined adaptive and fixed excitation is appended to the ee history; DecodeLtp
            // reads it back for later lags.
            IntToInt(long_term_ram, ee + lenSubFrame, long_term_ram, ee, (Int16)(LEN_LTMEM - lenSubFrame));
            IntToInt(short_term_ram, e, long_term_ram, ee + LEN_LTMEM - lenSubFrame, (Int16)lenSubFrame);
        }
        /*************************************
        * DecodeAi
        * input: code
        * return: a1,a2,a3,sub frame's ptr of a
        *************************************/
        private void DecodeAi()
        {
            Int32 j;
            // Scratch slots 77..87 hold the 10 LSPs plus the upper sentinel written by DecodeLsp.
            int tabLsp = e + 44;

            DecodeLsp(Code, tabLsp);
            Int32 flag_ord = 0;
            for (j = 1; j < LPC_ORDER; j++)
            {
                // If any neighbour pair is out of order or closer than 5, the whole set is
                // replaced by the previous frame's LSPs.
                if ((short_term_ram[tabLsp + j] - short_term_ram[tabLsp + j - 1]) < 5) flag_ord = 1;
            }
            if (flag_ord != 0)
            {
                for (flag_ord = 0; flag_ord < LPC_ORDER; flag_ord++) short_term_ram[tabLsp + flag_ord] = lsp0[flag_ord];
            }
            IntToInt(short_term_ram, tabLsp, short_term_ram, a3, LPC_ORDER);
            TetaToCos(tabAng1, tabAng2, tabCos1, tabCos2, short_term_ram, a3, short_term_ram, a3, LPC_ORDER, 6);
            // Converts in place. LspToAi reads every input before writing its 11 outputs.
            LspToAi(short_term_ram, a3, short_term_ram, a3);

            for (j = 0; j < LPC_ORDER; j++)
            {
                // a1 = (4/3*old + 2/3*new)/2. For example, an old LSP of 8192 and a new one of
                // 9000 give (21844*8192 + 10922*9000)>>15 = 8460.
                int temp = LSP_CONST2 * lsp0[j];
                int temp1 = LSP_CONST1 * short_term_ram[tabLsp + j];
                temp = temp + temp1 >> 15;
                short_term_ram[a1 + j] = (Int16)temp;
            }

            TetaToCos(tabAng1, tabAng2, tabCos1, tabCos2, short_term_ram, a1, short_term_ram, a1, LPC_ORDER, 6);
            LspToAi(short_term_ram, a1, short_term_ram, a1);

            // a2 weights the LSPs the other way: 1/3 old and 2/3 new.
            for (j = 0; j < LPC_ORDER; j++)
            {
                int temp = LSP_CONST1 * lsp0[j];
                int temp1 = LSP_CONST2 * short_term_ram[tabLsp + j];
                temp = temp + temp1 >> 15;
                short_term_ram[a2 + j] = (Int16)temp;
            }
            TetaToCos(tabAng1, tabAng2, tabCos1, tabCos2, short_term_ram, a2, short_term_ram, a2, LPC_ORDER, 6);
            LspToAi(short_term_ram, a2, short_term_ram, a2);
            // Stores the accepted LSPs as the reference for the next frame.
            IntToInt(short_term_ram, tabLsp, lsp0, LPC_ORDER);
        }
        /*********************************************
        * Init
        * Init part of "DecodeResidu"
        *********************************************/
        private void Init()
        {
            // Sets the fixed offsets: ee=0 and eee=148 in long_term_ram; a1=0, a2=11, a3=22 and
            // e=33 in short_term_ram.
            ee = 0;
            eee = 148;
            a1 = 0;
            a2 = LPC_ORDER + 1;
            a3 = a2 + LPC_ORDER + 1;
            e = a3 + LPC_ORDER + 1;
            // Starting with the peak equal to the threshold leaves the limiter idle until a sample
            // exceeds it.
            LimPeak = Int16.MaxValue; //0x7fff;
            LimTh = Int16.MaxValue; //0x7fff;
            IntToInt(lspInit, lsp0, LPC_ORDER);
        }
        /*********************************************
        * DecodeLsp
        * Decode lsp
        *********************************************/
        private void DecodeLsp(Int16[] code, Int32 lsp)
        {
            Int32 quantEvenLspLocation = 0;
            for (Int32 i = 0; i < HALF_ORDER; i++)
            {
                // Even LSPs are read directly from their codebook group; the group start advances
                // by each group's size.
                short_term_ram[lsp + i * 2] = quantEvenLsp[quantEvenLspLocation + code[i * 2]];
                quantEvenLspLocation += nbEvenLsp[i];
            }
            quantEvenLspLocation = 0;
            // The sentinel gives the last odd LSP an upper neighbour.
            short_term_ram[lsp + LPC_ORDER] = Int16.MaxValue;
            for (Int32 i = 0; i < HALF_ORDER; i++)
            {
                Int32 nbOddLspi = nbOddLsp[i];
                // Half the gap between the even neighbours, rounded.
                Int16 diff_lsp = (Int16)((short_term_ram[lsp + 2 * i + 2] - short_term_ram[lsp + 2 * i] + 1) >> 1);
                Int32 code1i = code[i * 2 + 1];
                // For example, with neighbours 2048 and 4096 the half-gap is 1024. Code 2 gives
                // 2048 + (5816*1024+16384>>15) = 2230, and code 10 gives 4096 - 127 = 3969.
                if (code1i < nbOddLspi)
                {
                    short_term_ram[lsp + 2 * i + 1] = (Int16)(short_term_ram[lsp + 2 * i] + ((quantOddLsp[quantEvenLspLocation + code1i] * diff_lsp + 16384L) >> 15));
                }
                else
                {
                    short_term_ram[lsp + 2 * i + 1] = (Int16)(short_term_ram[lsp + 2 * i + 2] - ((quantOddLsp[quantEvenLspLocation + code1i] * diff_lsp + 16384L) >> 15));
                }
                quantEvenLspLocation += ((nbOddLspi << 1) - 2);

            }
        }
        /*********************************************
        * IntToInt & TetaToCos & Cosine & Division & LspToAi
        * Utilities function
        *********************************************/
        private void IntToInt(Int16[] src, Int16[] dst, Int16 len)
        {
            for (Int32 i = 0; i < len; i++)
                dst[i] = src[i];
        }
        private void IntToInt(Int16[] src, Int32 srcOffset, Int16[] dst, Int16 len)
        {
            for (Int32 i = 0; i < len; i++)
                dst[i] = src[srcOffset + i];
        }
        /// <summary>
        /// The copy runs in ascending order, so an overlapping forward copy repeats the first len
        /// elements periodically, as DecodeLtp relies on.
        /// </summary>
        private void IntToInt(Int16[] src, Int32 srcOffset, Int16[] dst, Int32 dstOffset, Int16 len)
        {
            for (Int32 i = 0; i < len; i++)
                dst[dstOffset + i] = src[srcOffset + i];
        }



        private void TetaToCos(Int16[] tabteta1, Int16[] tabteta2, Int16[] tabcos1, Int16[] tabcos2, Int16[] src, Int32 teta, Int16[] dst, Int32 cos, Int16 len, Int16 ptm1)
        {
            Int16 teta2ptm1 = (Int16)(1 << ptm1);
            Int16 ptm1plus1 = (Int16)(ptm1 + 1);
            // With ptm1 = 6: the search starts at index 64, runs six halving steps and uses a
            // rounding of 64 before shifting right by 7.
            Int16 int_ptm = (Int16)(1 << ptm1plus1 - 1);
            for (Int16 i = 0; i < len; i++)
            {
                Int16 srcteta = 0;
                Int16 flag_sign;
                // Inputs above half scale are folded using cos(π-x) = -cos(x) and negated at the
                // end.
                if (src[teta + i] > 16384)
                {
                    srcteta = (Int16)(Int16.MaxValue - src[teta + i]);
                    flag_sign = 1;
                }
                else
                {
                    srcteta = src[teta + i];
                    flag_sign = 0;
                }
                // Angles up to 1848 use the finer table, with a search from index 8, rounding 512
                // and a shift of 10.
                if (srcteta > 1848)
                {
                    dst[cos + i] = Cosine(tabteta1, tabcos1, srcteta, teta2ptm1, int_ptm, ptm1, ptm1plus1);
                }
                else
                {
                    dst[cos + i] = Cosine(tabteta2, tabcos2, srcteta, 8, 1 << 9, (Int16)3, LPC_ORDER);
                }
                if (flag_sign != 0)
                    dst[cos + i] = (Int16)(-dst[cos + i]);
            }
        }
        private Int16 Cosine(Int16[] tabteta, Int16[] tabcos, Int16 teta, Int16 lts2, Int16 arrondi, Int16 ptm1, Int16 norm)
        {
            Int16 ind = lts2;
            Int16 divstep = ind;
            Int16 i;
            // Binary search: the step halves each round, ending within one slot of the interval
            // that contains teta.
            for (i = ptm1; i > 0; i--)
            {
                divstep >>= 1;
                if (teta > tabteta[ind])
                {
                    ind += divstep;
                }
                else
                {
                    ind -= divstep;
                }
            }
            // After this step tabteta[ind] <= teta, and the interpolation uses the next entry as
            // the interval end.
            if (teta < tabteta[ind])
                ind--;
            Int16 num = (Int16)(teta - tabteta[ind]);
            Int16 den = (Int16)(tabteta[ind + 1] - tabteta[ind]);
            // The Q15 fraction, shifted by norm, matches the cosine table's step (256 or 32). For
            // example, teta 3000 falls between 2924 and 3206 at index 5; the fraction is 8799,
            // which gives 31488 - (8863>>7) = 31419.
            den = Division(num, den);
            // At index 0 the table value is returned without interpolation.
            if (ind != 0)
            {
                return (Int16)(tabcos[ind] - (den + arrondi >> norm));
            }
            else
            {
                return tabcos[ind];
            }
        }
        private Int16 Division(Int16 num, Int16 denom)
        {
            Int16 sign = 0;

            // signes des entrees 
            if ((num < 0) != (denom < 0)) sign = 1;
            if (num < 0) num = (Int16)(-num);
            if (denom < 0) denom = (Int16)(-denom);

            // Q15 quotient of the magnitudes with the denominator increased by 1. For example,
            // 100/200 gives 3276800/201 = 16302.
            Int16 num_denom = (Int16)((num << 15) / (denom + 1));
            // A quotient that wraps to -32768 when cast is saturated to 32767.
            if (num_denom == -32768) num_denom = 32767;
            if (sign != 0)
                num_denom = (Int16)(-num_denom);
            return (num_denom);
        }
        private void LspToAi(Int16[] src, Int32 lsp, Int16[] dst, Int32 ai)
        {
            Int32[] ffp = new Int32[11];
            Int32[] ffq = new Int32[11];
            // P and Q polynomials start at 1.0 scaled by 2^22, built from the even-indexed and
            // odd-indexed cosines respectively.
            ffp[2] = ffq[2] = ffp[0] = ffq[0] = 4194304; //2^22 
            // A Q15 cosine shifted left by 8 is twice the cosine at the 2^22 scale.
            ffp[1] = -(src[lsp] << 8);
            ffq[1] = -(src[lsp + 1] << 8);
            // Each pass multiplies by (1 - 2c z^-1 + z^-2); the new highest coefficient is 1.0.
            for (Int32 i = 2; i < LPC_ORDER; i += 2)
            {
                ffp[i + 2] = 4194304;
                ffp[i + 1] = ffp[i - 1] - (src[lsp + i] << 8);
                Int32 j = i;
                for (; j > 1; j--)
                {
                    // A product shifted right by 14 multiplies by 2c at Q15 in 64-bit arithmetic,
                    // which avoids overflow.
                    Int32 temp_b = (Int32)(((Int64)ffp[j - 1] * src[lsp + i]) >> 14);
                    ffp[j] = ffp[j] + ffp[j - 2] - temp_b;
                }
                ffp[1] -= (Int32)(((Int64)ffp[0] * src[lsp + i]) >> 14);
                ffq[i + 2] = 4194304;
                ffq[i + 1] = ffq[i - 1] - (src[lsp + i + 1] << 8);
                j = i;
                for (; j > 1; j--)
                {
                    Int32 temp_b = (Int32)(((Int64)ffq[j - 1] * src[lsp + i + 1]) >> 14);
                    ffq[j] = ffq[j] + ffq[j - 2] - temp_b;
                }
                ffq[1] -= (Int32)(((Int64)ffq[0] * src[lsp + i + 1]) >> 14);
            }
            // Leading coefficient 1024, unity in the Q10 format that Synthese uses.
            dst[ai] = (1 << 9) << 1;
            for (Int32 i = 1; i <= LPC_ORDER; i++)
            {
                Int32 temp_a = (ffp[i] + ffq[i] + ffp[i - 1] - ffq[i - 1]);
                // A = (P(1+z^-1) + Q(1-z^-1))/2, taken from 2^22 down to Q10 by >>13, with half a
                // step added or subtracted by sign before shifting.
                dst[ai + i] = (Int16)(0 < temp_a ? (temp_a + (1 << 12)) >> 13 : (temp_a - (1 << 12)) >> 13);
            }
        }

    }
}
