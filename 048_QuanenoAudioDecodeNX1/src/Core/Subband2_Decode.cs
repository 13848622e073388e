/*
 * Decodes a subband-coded stream into 16-bit PCM, 320 samples per frame. Decode parses the header,
 * finds the payload and derives the region count, then loops over frames. For each frame it copies
 * the frame's words into a buffer, lays a Bit_Obj cursor over them, and lets decoder read the
 * envelope and then the coefficients through that same cursor. rmlt_coefs_to_samples then turns
 * the coefficients into samples through dct_type_iv_s and a windowed overlap with gOld_Samples.
 * The overlap history and the random state carry from frame to frame, so frames must be decoded in
 * stream order.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Audio.Decode.NX1.Core
{
    /// <summary>
    /// NX1 decoders.
    /// </summary>
    internal class Subband2_Decode : Subband_Decode
    {
        #region Overrides of Subband_Decode

        /// <summary>
        /// Decode the NX1 formats MLT voice data.
        /// </summary>
        public override DecodingResult Decode(NX1DecodingConfigure configure)
        {
            RequireTables();
            var sampleDatas = new List<short>();
            var qioPosition = new List<int>();
            // The header length comes from byte 3, and the sample count from bytes 8..11 in
            // machine byte order.
            int sbc2HeaderLen = configure.EncodeData[3];
            var byteData2Header = configure.EncodeData[27];
            var numOfSamples = BitConverter.ToInt32(configure.EncodeData, 8);

            // For streams longer than 320 samples whose byte 27 is 6, the payload starts 320 bytes
            // further on.
            if (numOfSamples > 320 &&
                byteData2Header == 6)
            {
                sbc2HeaderLen += 320;
            }

            var encodedDataLength = BitConverter.ToInt32(configure.EncodeData, 12);
            var availableLength = configure.EncodeData.Length - sbc2HeaderLen;
            if (availableLength < 0 ||
                encodedDataLength < 0 ||
                encodedDataLength > availableLength)
            {
                throw new ArgumentOutOfRangeException("configure", "Encoded data length exceeds the available data.");
            }

            // A zero payload length means every byte after the header is used.
            var encodedData = new byte[encodedDataLength != 0 ? encodedDataLength : availableLength];
            Buffer.BlockCopy(configure.EncodeData, sbc2HeaderLen, encodedData, 0, encodedData.Length);

            var currentWordIndex = 0;
            var byteData1 = BitConverter.ToInt16(configure.EncodeData, 16);
            var byteData2 = BitConverter.ToInt16(configure.EncodeData, 18);
            var byteData3 = BitConverter.ToInt16(configure.EncodeData, 20);
            var samplingRate = BitConverter.ToUInt16(configure.EncodeData, 22);
            var bitrate = BitConverter.ToUInt16(configure.EncodeData, 24);

            // These working arrays are allocated again on every call, so nothing from an earlier
            // stream leaks in. Sixteen slots cover the largest region count allowed below.
            dec_absolute_region_power_index = new short[16];
            dec_decoder_power_categories = new short[16];
            dec_decoder_region_standard_deviation = new short[16];
            outputBuf = new short[320];
            gDecoder_MLT_Coefs = new short[320];
            gOld_Samples = new short[160];

            // The low 15 bits of byteData3 give the bits per frame, and the top bit marks
            // variable-rate frames. In that mode len and tmp2Idx are the bit adjustments that
            // frame flags 2 and 0 apply.
            var tmp = byteData3 & 0x7fff;
            var len = byteData1;
            var tmp2Idx = byteData2;
            var vbrMode = (byte)(byteData3 >> 15);
            // Regions at 500 bit/s each, rounded. For example, 16000 gives 16256 / 500 = 32. For
            // 5200, 5456 / 500 = 10, which is under 5200 / 500, so it is raised to 11.
            var numberOfRegions = (short)((bitrate + 256) / 500);
            if (bitrate == 5200 &&
                numberOfRegions * 500 < bitrate)
            {
                ++numberOfRegions;
                bitrate = (ushort)(numberOfRegions * 500);
            }

            // This rescales the region count to the sampling rate, with 16000 Hz giving v22 = 256
            // and so no change. For example, 11 regions at 16000 Hz stay 11, and 32 is capped to
            // 16. A sampling rate of zero throws DivideByZeroException.
            var v22 = (int)(4096000L / samplingRate);
            numberOfRegions = (short)((numberOfRegions * v22 + 128) >> 8);
            if (numberOfRegions > 16)
            {
                numberOfRegions = 16;
            }

            // Four-word state for get_rand, seeded with ones for each call and advanced by every
            // noise fill.
            var v23 = new short[] { 1, 1, 1, 1 };
            do
            {
                // 60 words (120 bytes) hold one frame, so a frame's word count must not exceed 60
                // or the copies below throw.
                var decodedData = new short[60];
                int numOfBits;
                var tmp2 = 0;
                var flag = 0;
                if (vbrMode != 0)
                {
                    if (encodedData.Length < currentWordIndex + 2)
                    {
                        break;
                    }

                    decodedData = new short[60];
                    // The top two bits of the frame's first word pick its size: 2 adds len bits, 0
                    // removes tmp2Idx bits, 1 keeps tmp, and 3 marks a position with no audio.
                    flag = (BitConverter.ToInt16(encodedData, currentWordIndex) >> 14) & 3;
                    Buffer.BlockCopy(encodedData, currentWordIndex, decodedData, 0, 2);
                    switch (flag)
                    {
                        case 2:
                            numOfBits = tmp + len;
                            break;
                        case 0:
                            numOfBits = tmp - tmp2Idx;
                            break;
                        case 3:
                            numOfBits = 0;
                            // A marker records the sample count reached so far and then skips only
                            // its own 2-byte word.
                            qioPosition.Add(sampleDatas.Count);
                            break;
                        default:
                            numOfBits = tmp;
                            break;
                    }

                    if (flag != 3)
                    {
                        // Whole 16-bit words in the frame. For example, 640 bits gives 40 words,
                        // or 80 bytes.
                        tmp2 = (short)(numOfBits / 16);
                        if (encodedData.Length < currentWordIndex + tmp2 * 2)
                        {
                            break;
                        }

                        // The first word is already in place, so only the remaining words are
                        // copied after it.
                        Buffer.BlockCopy(encodedData, currentWordIndex + 2, decodedData, 2, (tmp2 - 1) * 2);
                    }
                }
                else
                {
                    numOfBits = tmp;
                    tmp2 = (short)(numOfBits / 16);
                    if (encodedData.Length < currentWordIndex + tmp2 * 2)
                    {
                        break;
                    }

                    Buffer.BlockCopy(encodedData, currentWordIndex, decodedData, 0, tmp2 * 2);
                }

                if (flag != 3)
                {
                    currentWordIndex += tmp2 * 2;
                    short bitsLeft;
                    // The cursor starts with no bits loaded (code_bit_count 0), so the first bit
                    // read loads words[0] and moves code_word_ptr to 1.
                    var bitObj = new Bit_Obj()
                    {
                        code_word_ptr = 0,
                        current_word = decodedData[0],
                        words = decodedData,
                        code_bit_count = 0,
                        number_of_bits_left = (short)numOfBits,
                    };
                    // The coefficients are cleared for every frame. Decoding writes only the coded
                    // slots, and low-region noise fill adds onto whatever values are already
                    // present.
                    for (var i = 0; i < 320; i++)
                    {
                        gDecoder_MLT_Coefs[i] = 0;
                    }

                    // bitsLeft actually receives the magnitude shift chosen by the envelope
                    // decode, and the synthesis uses it to rescale.
                    decoder(bitObj, v23, numberOfRegions, gDecoder_MLT_Coefs, out bitsLeft, vbrMode);
                    rmlt_coefs_to_samples(gDecoder_MLT_Coefs, gOld_Samples, outputBuf, 320, bitsLeft);
                    // Output is cut off at the declared sample count, so the last frame may add
                    // fewer than 320 samples.
                    for (var i = 0; i < 320 && sampleDatas.Count < numOfSamples; i++)
                    {
                        sampleDatas.Add(outputBuf[i]);
                    }
                }
                else
                {
                    currentWordIndex += 2;
                }
            } while (encodedData.Length != currentWordIndex);

            return new DecodingResult()
            {
                SampleDatas = sampleDatas.ToArray(),
                SamplesPerSecond = samplingRate,
                QIOPosition = qioPosition.ToArray(),
                Success = true
            };
        }

        #endregion

        /// <summary>
        /// The envelope is decoded before the coefficients because both read, in order, from the
        /// same bit cursor. The envelope fills the shared power, category and standard-deviation
        /// arrays that the coefficient decode then reads, and it sets p_mag_shift.
        /// </summary>
        private static void decoder(Bit_Obj bitobj, short[] randobj, short number_of_regions, short[] decoder_mlt_coefs, out short p_mag_shift, short vbrMode)
        {
            var absolute_region_power_index = Subband_Decode.dec_absolute_region_power_index;
            var decoder_power_categories = Subband_Decode.dec_decoder_power_categories;
            var decoder_region_standard_deviation = Subband_Decode.dec_decoder_region_standard_deviation;
            decode_envelope(
                bitobj,
                number_of_regions,
                decoder_region_standard_deviation,
                absolute_region_power_index,
                out p_mag_shift,
                vbrMode,
                decoder_power_categories);
            decode_vector_quantized_mlt_indices(bitobj, randobj, number_of_regions, decoder_region_standard_deviation, decoder_power_categories, decoder_mlt_coefs);
        }

        private static void decode_envelope(
            Bit_Obj bitobj,
            short number_of_regions,
            IList<short> decoder_region_standard_deviation,
            IList<short> absolute_region_power_index,
            out short p_mag_shift,
            short vbrMode,
            IList<short> decoder_power_categories)
        {
            short j;
            var power_index = new short[number_of_regions];
            // In variable-rate mode, the 2 flag bits that Decode already inspected are read again
            // so the cursor moves past them.
            if (vbrMode != 0)
            {
                // If true VBR is in use
                get_bits(bitobj, 2); // Not used by SBC-2
            }

            // The 2-bit charge against the bit budget is applied in both modes.
            bitobj.number_of_bits_left = (short)(bitobj.number_of_bits_left - 2);

            // Categories are read in pairs of 3 bits each.
            for (j = 0; j < number_of_regions; j += 2)
            {
                decoder_power_categories[j] = get_bits(bitobj, 3);
                decoder_power_categories[j + 1] = get_bits(bitobj, 3);
            }

            var absolute_index = get_bits(bitobj, 5);
            // The budget is charged 3 bits per region plus 5 for the first power index.
            bitobj.number_of_bits_left = (short)(bitobj.number_of_bits_left - ((number_of_regions * 3) + 5));
            // The first region's power is stored relative to 7, which gives -7..24.
            power_index[0] = (short)(absolute_index - 7);
            for (j = 1; j < number_of_regions; j++)
            {
                absolute_index = 0;
                // The code walks a binary tree one bit at a time. A positive entry is the next
                // node, and a zero or negative entry is a leaf whose negation is the differential.
                // Regions above 13 all share the tree for region 13.
                do
                {
                    // Once the 16 bits of a word are used up, the next word is loaded and bits are
                    // taken from the most significant end.
                    if (bitobj.code_bit_count == 0)
                    {
                        bitobj.current_word = bitobj.words[bitobj.code_word_ptr++];
                        bitobj.code_bit_count = 16;
                    }

                    bitobj.code_bit_count = (short)(bitobj.code_bit_count - 1);
                    var code_bit = (short)(shr(bitobj.current_word, (short)bitobj.code_bit_count) & 1);
                    absolute_index =
                        j > 13 ?
                            differential_region_power_decoder_tree[13][absolute_index][code_bit] :
                            differential_region_power_decoder_tree[(int)j][absolute_index][code_bit];
                    bitobj.number_of_bits_left = (short)(bitobj.number_of_bits_left - 1);
                }
                while (absolute_index > 0);
                power_index[j] = (short)-absolute_index;
            }

            absolute_region_power_index[0] = power_index[0];
            for (j = 1; j < number_of_regions; j++)
            {
                // Each absolute power is the previous one plus the differential minus 12. For
                // example, a first index of 10 gives 3, and a differential of 14 then gives 3 + 14
                // - 12 = 5.
                var tmp = L_add(absolute_region_power_index[j - 1], power_index[j] + -12);
                absolute_region_power_index[j] = extract_l(tmp);
            }

            short v24 = 0;
            short v26 = 0;
            short v30 = 0;
            short index;
            // v26 tracks the largest power + 24. v24 sums the table entries for indices 22..53,
            // which covers table positions 0..31.
            for (j = 0; j < number_of_regions; j++)
            {
                index = (short)(absolute_region_power_index[j] + 24);
                v30 = (short)(index - v26);
                if (v30 > 0)
                {
                    v26 = index;
                }

                if (index > 21 &&
                    index < 54)
                {
                    v24 += int_region_standard_deviation_table_R[index - 22];
                }
            }

            // Starting from 9, each step halves the sum and lowers the peak by 2 until the sum is
            // under 8 and the peak is at most 28. Because the loop tests index before
            // decrementing, the shift can end as low as -1.
            index = 9;
            while (index >= 0 && (v24 >= 8 || v26 > 28))
            {
                --index;
                v24 >>= 1;
                v26 -= 2;
            }

            p_mag_shift = index;
            // Table index = power + 2 + 2*shift. For example, shift 9 and power 3 give 23. Indices
            // outside 1..31 give a standard deviation of 0.
            var v33 = (short)(24 + (index * 2));
            for (j = 0; j < number_of_regions; j++)
            {
                index = (short)(absolute_region_power_index[j] + v33 - 22);
                decoder_region_standard_deviation[j] =
                    index > 0 && index < 32
                        ? int_region_standard_deviation_table_R[index]
                        : (short)0;
            }
        }

        /// <summary>
        /// Each region holds 20 coefficients. Regions with category below 7 decode 10 Huffman
        /// symbols, each yielding two coefficient magnitudes plus their sign bits. Categories 5..7
        /// then get noise fill, and regions from number_of_regions up to 16 are filled with
        /// decaying noise.
        /// </summary>
        private static void decode_vector_quantized_mlt_indices(Bit_Obj bitobj, short[] randobj, short number_of_regions, IList<short> decoder_region_standard_deviation, IList<short> decoder_power_categories, IList<short> decoder_mlt_coefs)
        {
            var array = new short[5];
            short data = 0;
            short mask = 0;
            var j_1 = 0;
            var mlt_coef_ptr = 0;
            for (short j = 0; j < number_of_regions; j++)
            {
                short decoder_power_category = decoder_power_categories[j];
                if (decoder_power_category > 7)
                {
                    decoder_power_category = 7;
                }

                var index = (short)(decoder_power_category - 7);
                if (index < 0)
                {
                    for (short k = 0; k < 10; k++)
                    {
                        short n = 0;
                        short v17;
                        do
                        {
                            // Once the budget is used up, the region is treated as category 7,
                            // which stops further symbols and sends it to full noise fill.
                            if (bitobj.number_of_bits_left <= 0)
                            {
                                decoder_power_category = 7;
                                break;
                            }

                            if (bitobj.code_bit_count == 0)
                            {
                                bitobj.current_word = bitobj.words[bitobj.code_word_ptr++];
                                bitobj.code_bit_count = 16;
                            }

                            bitobj.code_bit_count = (short)(bitobj.code_bit_count - 1);
                            var code_bit = (short)(shr(bitobj.current_word, (short)bitobj.code_bit_count) & 1);
                            index = (short)((n << 1) + code_bit);
                            // This is the same tree walk as in the envelope, with one tree per
                            // category. Node n and the bit select table[n][bit], and a leaf leaves
                            // -symbol in n.
                            n = table_of_decoder_tables[decoder_power_category][index >> 1][index & 1];
                            bitobj.number_of_bits_left = (short)(bitobj.number_of_bits_left - 1);
                        }
                        while (n > 0 && decoder_power_category < 7);

                        if (decoder_power_category == 7)
                        {
                            break;
                        }

                        n = (short)-n;
                        // The symbol is split into two bin values, and v17 is the number of
                        // non-zero bins, which is also the number of sign bits to read.
                        v17 = index_to_array(n, array, decoder_power_category);
                        index = (short)(bitobj.number_of_bits_left - v17);
                        if (index >= 0)
                        {
                            if (v17 != 0)
                            {
                                // All sign bits are read at once. mask starts at the top bit, so
                                // the first non-zero coefficient uses the first bit read, and a 0
                                // bit makes a coefficient negative.
                                data = get_bits(bitobj, v17);
                                bitobj.number_of_bits_left = (short)(bitobj.number_of_bits_left - v17);
                                mask = (short)(1 << (v17 - 1));
                            }

                            for (var l = 0; l < 2; l++)
                            {
                                // Magnitude = standard deviation × centroid for the bin, >> 12,
                                // with the bin taken one-based.
                                var v19 =
                                    array[l] != 0
                                        ? (short)((decoder_region_standard_deviation[j_1] * mlt_quant_centroid[decoder_power_category][array[l] - 1]) >> 12)
                                        : (short)0;
                                if (v19 != 0)
                                {
                                    if ((data & mask) == 0)
                                    {
                                        v19 = (short)-v19;
                                    }

                                    mask >>= 1;
                                }

                                decoder_mlt_coefs[mlt_coef_ptr++] = v19;
                            }
                        }
                        else
                        {
                            // If too few bits remain for the sign bits, the region is treated as
                            // category 7 from here on.
                            decoder_power_category = 7;
                            break;
                        }
                    }
                }

                index = (short)(decoder_power_category - 5);
                if (index >= 0)
                {
                    // Noise restarts at the region's first slot, j * 20.
                    mlt_coef_ptr = j * 20;
                    // The factor is indexed by category - 5, using the normal table above 14
                    // regions and the low table otherwise.
                    var v20 = number_of_regions > 14 ? sbc2_noise_fill_factor_normal[index] : sbc2_noise_fill_factor_low[index];

                    // One random word gives the signs. Each low bit maps to +1 or -1 through (bit
                    // << 1) - 1 and then scales the amplitude v21.
                    var v21 = mult(decoder_region_standard_deviation[j_1], v20);
                    var v22 = get_rand(randobj);
                    int v23;
                    for (v23 = 10; v23 > 0; v23--)
                    {
                        if (number_of_regions > 14)
                        {
                            for (var l = 0; l < 2; l++)
                            {
                                // With more than 14 regions, noise only fills slots that decoded
                                // to zero, except in category 7, where it replaces every slot.
                                if (decoder_mlt_coefs[mlt_coef_ptr] == 0 || decoder_power_category == 7)
                                {
                                    decoder_mlt_coefs[mlt_coef_ptr] = (short)(((((v22 & 1) << 1) - 1) * v21));
                                    v22 >>= 1;
                                }

                                mlt_coef_ptr++;
                            }
                        }
                        else
                        {
                            for (var l = 0; l < 2; l++)
                            {
                                // With 14 or fewer regions, noise is added onto every slot,
                                // including decoded ones.
                                decoder_mlt_coefs[mlt_coef_ptr] = (short)(decoder_mlt_coefs[mlt_coef_ptr] + ((((v22 & 1) << 1) - 1) * v21));
                                v22 >>= 1;
                                mlt_coef_ptr++;
                            }
                        }
                    }
                }

                j_1++;
            }

            var flag = false;
            int noise_fill_factor = sbc2_noise_fill_factor_low[0];
            if (number_of_regions < 16)
            {
                // j_1 now points at the last coded region, and the starting level is the average
                // of the last two regions' standard deviations. This needs at least two regions.
                j_1--;
                var v24 = (short)(decoder_region_standard_deviation[j_1 - 1] + decoder_region_standard_deviation[j_1]);
                v24 >>= 1;
                for (var i = number_of_regions; i < 16; i++)
                {
                    // flag is only ever true inside this branch, so in effect from region 11 on
                    // the level halves for each region and the factor drops by 15/16.
                    if (flag ||
                        i > 10)
                    {
                        v24 >>= 1;
                        flag = !flag;
                        noise_fill_factor = (noise_fill_factor * 15) >> 4;
                    }

                    // From region 13 on, the halved level is scaled by 5/4 and the factor becomes
                    // 1594 × (16 - i). For example, i = 13 gives 4782.
                    if (i > 12 && number_of_regions < 16)
                    {
                        v24 = (short)((v24 * 5) >> 2);
                        flag = false;
                        noise_fill_factor = sbc2_noise_fill_factor_low[1] * (16 - i);
                    }

                    var v25 = mult(v24, (short)noise_fill_factor);
                    var v26 = get_rand(randobj);
                    int v27;
                    for (v27 = 10; v27 > 0; v27--)
                    {
                        for (var b = 0; b < 2; b++)
                        {
                            // The extension regions write 20 noise values each, continuing from
                            // wherever mlt_coef_ptr stopped.
                            decoder_mlt_coefs[mlt_coef_ptr++] = (short)((((v26 & 1) << 1) - 1) * v25);
                            v26 >>= 1;
                        }
                    }
                }
            }
        }

        private static void rmlt_coefs_to_samples(
            short[] coefs,
            short[] old_samples,
            short[] out_samples,
            short dct_length,
            short mag_shift)
        {
            var max_idx = (short)(dct_length >> 1);

            // out_samples is used as scratch by the transform and is then overwritten by the
            // overlap below.
            dct_type_iv_s(coefs, coefs, dct_length, out_samples);

            // A positive shift scales the transform output down and a negative one scales it up,
            // undoing the envelope's magnitude shift.
            if (mag_shift > 0)
            {
                for (var i = 0; i < dct_length; i++)
                {
                    coefs[i] = (short)(coefs[i] >> mag_shift);
                }
            }
            else if (mag_shift < 0)
            {
                for (var i = 0; i < dct_length; i++)
                {
                    coefs[i] = shl(coefs[i], (short)-mag_shift);
                }
            }

            var out_ptr1 = 0;
            var out_ptr2 = 160;
            var idx = 0;
            var v13 = (short)(dct_length - 1);
            var v14 = max_idx;
            var v15 = max_idx;
            var v16 = 0;
            var v38 = (short)(max_idx - 1);
            var v36 = (short)(max_idx - 1);
            var v17 = 0;
            for (var n = max_idx; n > 0; n--)
            {
                long v40;
                // The first half is out[n] = round((w[n]*c[159-n] + w[319-n]*old[n]) << 3),
                // combining the reversed first half of the coefficients with the saved history
                // (for dct_length 320).
                v40 = (0L + (samples_to_rmlt_window[idx++] * coefs[v38--]));
                v40 = (v40 + (samples_to_rmlt_window[v13--] * old_samples[v16++]));
                out_samples[out_ptr1++] = g7221_round(L_shl(v40, 3));
                v40 = 0L;
                // The second half is out[160+n] = round((w[160+n]*c[n] - w[159-n]*old[159-n]) <<
                // 3).
                v40 = (v40 + (samples_to_rmlt_window[v14++] * coefs[v17++]));
                v40 = (v40 - (samples_to_rmlt_window[--v15] * old_samples[v36--]));
                out_samples[out_ptr2++] = g7221_round(L_shl(v40, 3));
            }

            // The second half of the transform output becomes the history for the next frame. It
            // is copied in groups of four, so max_idx must be a multiple of 4.
            var v20 = max_idx;
            var v21 = 0;
            for (var n = max_idx; n > 0; n -= 4)
            {
                for (var loopCtr = 0; loopCtr < 4; loopCtr++)
                {
                    old_samples[v21++] = coefs[v20++];
                }
            }
        }

        /// <summary>
        /// A fixed 320-point transform built on 320-long input and pTempBuf. It runs a split stage,
        /// four more sum/difference levels, a 10×10 core matrix on 32 blocks, and five rotation
        /// levels that end in output.
        /// </summary>
        private static void dct_type_iv_s(short[] input, short[] output, short dct_length, short[] pTempBuf)
        {
            var flag = false;

            var data1 = new DataBuffer(pTempBuf, 0);
            var data2 = new DataBuffer(input, 0);
            var data3 = new DataBuffer(input, 0);
            var data4 = new DataBuffer(pTempBuf, 0);
            var data5 = new DataBuffer(pTempBuf, (short)pTempBuf.Length);

            var v9 = 0;
            do
            {
                ++v9;
                // 160 input pairs (20 × 8): the halved sum (a[k+1] + a[k]) >> 1 goes forward from
                // the start of pTempBuf, and the halved difference (a[k] - a[k+1]) >> 1 goes
                // backward from its end.
                for (var i = 0; i < 8; i++)
                {
                    var input_1 = data3.Data[data3.Index + 1] + data3.Data[data3.Index++];
                    data4.Data[data4.Index++] = (short)(input_1 >> 1);
                    input_1 -= data3.Data[data3.Index++] << 1;
                    data5.Data[--data5.Index] = (short)(input_1 >> 1);
                }
            }
            while (v9 < 20);

            var data6 = new DataBuffer(pTempBuf, 0);
            var data7 = new DataBuffer(input, 0);
            var level = 0;
            // Levels 1..4 use block sizes 160, 80, 40 and 20. Inside each block, pair sums are
            // written forward and differences backward. Source and destination swap between input
            // and pTempBuf after every level.
            for (var i = 1; i < 5; i++)
            {
                var v14 = (short)(dct_length >> i);
                var v15 = (short)(1 << i);
                data3 = new DataBuffer(data6);
                var data8 = new DataBuffer(data7);
                for (var j = v15; j > 0; j--)
                {
                    // When the running offset reaches 160, the cursor is moved onto pTempBuf at
                    // 160.
                    if (level == 160)
                    {
                        data8 = new DataBuffer(pTempBuf, 160);
                    }

                    if (flag)
                    {
                        level += v14;
                    }

                    if (!flag &&
                        j * v9 == 160)
                    {
                        data3 = new DataBuffer(pTempBuf, 160);
                    }

                    data4 = new DataBuffer(data8);
                    data8.Index += v14;
                    data5 = new DataBuffer(data8);
                    v9 = 0;
                    do
                    {
                        for (var k = 0; k < 5; k++)
                        {
                            data4.Data[data4.Index++] = (short)(data3.Data[data3.Index] + data3.Data[data3.Index + 1]);
                            data5.Data[--data5.Index] = (short)(data3.Data[data3.Index] - data3.Data[data3.Index + 1]);
                            data3.Index += 2;
                        }

                        v9 += 10;
                    }
                    while (v9 < v14);
                }

                data6 = new DataBuffer(data7);
                data7 = new DataBuffer(!flag ? data1 : data2);
                flag = !flag;
                level = 0;
            }

            var data9 = new DataBuffer(pTempBuf, 0);
            var data10 = new DataBuffer(data2);
            for (var j = 32; j > 0; j--)
            {
                var v17 = 0;
                if (j == 16)
                {
                    data9 = new DataBuffer(pTempBuf, 160);
                }

                // Each output is the dot product of ten inputs with a matrix row. A row entry k >
                // 0 takes dct_core_s_I[k-1], and k < 0 takes its negation at -k-1. The sum is
                // rounded from Q15 by adding 16384 and shifting right by 15.
                do
                {
                    long v18 = 0L;
                    var v19 = dct_core_s_II[v17];
                    for (var k = 0; k < 10; k++)
                    {
                        int v20 = v19[k];
                        v20 = v20 >= 0 ? dct_core_s_I[v20 - 1] : -dct_core_s_I[-v20 - 1];
                        v18 += data9.Data[data9.Index + k] * v20;
                    }

                    data10.Data[data10.Index + v17] = (short)((v18 + 16384L) >> 15);
                    ++v17;
                }
                while (v17 < 10);

                data9.Index += 10;
                data10.Index += 10;
            }

            var data11 = new DataBuffer(pTempBuf, 0);
            var data12 = new DataBuffer(input, 0);
            // All 320 core results are copied from input back into pTempBuf, the first half to
            // offset 0 and the second half to offset 160.
            for (v9 = 0; v9 < 32; v9++)
            {
                if (v9 == 16)
                {
                    data11 = new DataBuffer(pTempBuf, 160);
                }

                for (var i = 0; i < 10; i++)
                {
                    data11.Data[data11.Index++] = data12.Data[data12.Index++];
                }
            }

            var v21 = 0;
            // Rotation levels i = 4..0 work on blocks of 20, 40, 80, 160 and 320. Each pass pairs
            // the first and second half of a block with coefficient pairs and writes toward the
            // middle from both ends until the two write cursors meet.
            for (var i = 4; i >= 0; i--)
            {
                v9 = 0;
                var v22 = (short)(dct_length >> i);
                var v23 = (short)(1 << i);
                data3 = new DataBuffer(data6);
                var data13 = i == 0 ? new DataBuffer(output, 0) : new DataBuffer(data7);
                for (var j = v23; j > 0; j--)
                {
                    if (v9 == 160)
                    {
                        if (i == 4 ||
                            i == 2)
                        {
                            data3 = new DataBuffer(pTempBuf, 160);
                        }
                        else if (i == 3 ||
                                 i == 1)
                        {
                            data13 = new DataBuffer(pTempBuf, 160);
                        }
                    }

                    var data14 = new DataBuffer(data3);
                    var v25 = (short)(v22 >> 1);
                    var data15 = new DataBuffer(data14.Data, (short)(data14.Index + v25));
                    if (i == 0)
                    {
                        data15 = new DataBuffer(pTempBuf, 160);
                    }

                    data3.Index += v22;
                    data4 = new DataBuffer(data13);
                    data13.Index += v22;
                    data5 = new DataBuffer(data13);
                    var index = 0;
                    v9 += v22;
                    do
                    {
                        int v26, v27, v28, v29;
                        // Levels 3 and 1 average two adjacent table entries for each coefficient,
                        // so they consume table entries twice as fast as levels 4, 2 and 0.
                        if (i == 1 ||
                            i == 3)
                        {
                            v26 = (s_cos_msin_table[v21][index + 1][0] + s_cos_msin_table[v21][index][0]) >> 1;
                            v27 = (s_cos_msin_table[v21][index + 1][1] + s_cos_msin_table[v21][index][1]) >> 1;
                            index += 2;
                            v28 = (s_cos_msin_table[v21][index + 1][0] + s_cos_msin_table[v21][index][0]) >> 1;
                            v29 = (s_cos_msin_table[v21][index + 1][1] + s_cos_msin_table[v21][index][1]) >> 1;
                            index += 2;
                        }
                        else
                        {
                            v26 = s_cos_msin_table[v21][index][0];
                            v27 = s_cos_msin_table[v21][index][1];
                            v28 = s_cos_msin_table[v21][index + 1][0];
                            v29 = s_cos_msin_table[v21][index + 1][1];
                            index += 2;
                        }

                        // With (c, s) = (v26, v27): front = (c*a - s*b) >> 14 and back = (s*a +
                        // c*b) >> 14. The second pair uses the opposite signs on its b terms.
                        int v30 = v26 * data14.Data[data14.Index];
                        v30 -= v27 * data15.Data[data15.Index];
                        data4.Data[data4.Index++] = (short)(v30 >> 14);
                        v30 = v27 * data14.Data[data14.Index++];
                        v30 += v26 * data15.Data[data15.Index++];
                        data5.Data[--data5.Index] = (short)(v30 >> 14);
                        v30 = v28 * data14.Data[data14.Index];
                        v30 += v29 * data15.Data[data15.Index];
                        data4.Data[data4.Index++] = (short)(v30 >> 14);
                        v30 = v29 * data14.Data[data14.Index++];
                        v30 -= v28 * data15.Data[data15.Index++];
                        data5.Data[--data5.Index] = (short)(v30 >> 14);
                    }
                    while (data4.Index < data5.Index);
                }

                data10 = new DataBuffer(data6);
                data6 = new DataBuffer(data7);
                data7 = new DataBuffer(data10);
                // v21 advances only after levels 4, 2 and 0, so level 4 uses the first table,
                // levels 3 and 2 the second, and levels 1 and 0 the third.
                if (i != 1 &&
                    i != 3)
                {
                    ++v21;
                }
            }
        }

        /// <summary>
        /// Splits a symbol into two digits in base max_bin + 1 for the category. cq serves as the
        /// quotient, and array[1] = index - cq*number_of_bins. For example, with 3 bins, index 7
        /// and cq 2, array[1] = 1 and array[0] = 2. The return value counts the non-zero digits.
        /// </summary>
        private static short index_to_array(short index, short[] array, short category)
        {
            short category_1 = category;
            var result = (short)0;
            var rest_after_removed_first_bin = index;
            var number_of_bins = (short)(Subband_Decode.max_bin[category_1] + 1);
            var inverse = Subband_Decode.max_bin_plus_one_inverse[category_1];
            var cq = mult(rest_after_removed_first_bin, inverse);
            var index_1 = extract_l(Subband_Decode.L_mult0(cq, number_of_bins));
            array[1] = Subband_Decode.sub(rest_after_removed_first_bin, index_1);
            rest_after_removed_first_bin = cq;
            index_1 = array[1];
            if (index_1 != 0)
            {
                result = (short)(result + 1);
            }

            index_1 = extract_l(Subband_Decode.L_mult0(mult(rest_after_removed_first_bin, inverse), number_of_bins));
            array[0] = Subband_Decode.sub(rest_after_removed_first_bin, index_1);
            index_1 = array[0];
            if (index_1 != 0)
            {
                result = (short)(result + 1);
            }

            return result;
        }

        /// <summary>
        /// A lagged generator over four words: the new value is word 0 plus word 3, with 1 added
        /// when the result is negative, and the history then shifts. Seeded with ones, it yields 2,
        /// then 3.
        /// </summary>
        protected static short get_rand(short[] randobj)
        {
            var cq = extract_l(L_add(randobj[0], randobj[3]));
            if ((cq & 0x8000) != 0)
            {
                cq = Subband_Decode.add(cq, 1);
            }

            randobj[3] = randobj[2];
            randobj[2] = randobj[1];
            randobj[1] = randobj[0];
            randobj[0] = cq;
            return cq;
        }

        /// <summary>
        /// Saturating 32-bit addition. Overflow is only possible when the operands share a sign and
        /// the result's sign differs, and then the result clamps toward the operands' sign. For
        /// example, int.MaxValue + 1 stays int.MaxValue.
        /// </summary>
        protected static int L_add(int L_var1, int L_var2)
        {
            var L_var_out = L_var1 + L_var2;
            if (((L_var1 ^ L_var2) & int.MinValue) == 0 &&
                ((L_var_out ^ L_var1) & int.MinValue) != 0)
            {
                L_var_out = L_var1 < 0 ? int.MinValue : int.MaxValue;
            }

            return L_var_out;
        }

        /// <summary>
        /// Indexed by category 0..6. Categories 3 and 4 use the category-6 tree, and the others use
        /// the category-0 tree.
        /// </summary>
        private static readonly short[][][] table_of_decoder_tables = new short[][][]
        {
            mlt_decoder_tree_category_0,
            mlt_decoder_tree_category_0,
            mlt_decoder_tree_category_0,
            mlt_decoder_tree_category_6,
            mlt_decoder_tree_category_6,
            mlt_decoder_tree_category_0,
            mlt_decoder_tree_category_0
        };

        /// <summary>
        /// Noise factors by category - 5, used when there are more than 14 regions.
        /// </summary>
        protected static readonly short[] sbc2_noise_fill_factor_normal = new short[]
        {
            1593,
            3089,
            13670
        };

        /// <summary>
        /// Noise factors for 14 or fewer regions. Entries 0 and 1 also set the level for the
        /// extension regions.
        /// </summary>
        protected static readonly short[] sbc2_noise_fill_factor_low = new short[]
        {
            746,
            1594,
            3835
        };

        /// <summary>
        /// Ten pairs read as [0] and [1] by the rotation passes. A 20-sample block at level 4 makes
        /// five passes of two pairs, so it uses exactly these ten.
        /// </summary>
        private static readonly short[][] s_cos_msin_2 = new short[][]
        {
            new short[]{ 0x47ED, -0x02D3 },
            new short[]{ 0x477B, -0x0875 },
            new short[]{ 0x4699, -0x0E0A },
            new short[]{ 0x4547, -0x1389 },
            new short[]{ 0x4388, -0x18E8 },
            new short[]{ 0x415E, -0x1E21 },
            new short[]{ 0x3ECD, -0x232A },
            new short[]{ 0x3BD9, -0x27FB },
            new short[]{ 0x3887, -0x2C8D },
            new short[]{ 0x34DB, -0x30D9 },
        };

        /// <summary>
        /// Selected by v21 in dct_type_iv_s, from the smallest table to the largest as the block
        /// size grows.
        /// </summary>
        private static readonly short[][][] s_cos_msin_table = new[]
        {
            s_cos_msin_2,
            s_cos_msin_8,
            s_cos_msin_32
        };
    }
}
