using System;

namespace Quaneno.Audio.Decode.NX1.Core
{
    /// <summary>
    /// Base of the NX1 subband (MLT) decoders: the shared decoder state, the fixed-point basic
    /// operators and the codec tables that Subband2_Decode works with.
    /// The decoding of the first subband format (DecodeType.Subband) and the codec tables
    /// (Huffman decoder trees, quantization centroids, region standard deviations, the RMLT
    /// window and the DCT-IV core and rotation tables) are not part of this source. The tables
    /// stay null, so both subband formats report NotSupportedException instead of decoding.
    /// </summary>
    internal class Subband_Decode : IDecode
    {
        #region decoder state

        protected static short[] dec_absolute_region_power_index;

        protected static short[] dec_decoder_power_categories;

        protected static short[] dec_decoder_region_standard_deviation;

        protected static short[] outputBuf;

        protected static short[] gDecoder_MLT_Coefs;

        protected static short[] gOld_Samples;

        #endregion

        #region tables

        /// <summary>
        /// Number of the highest quantization bin per category.
        /// </summary>
        protected static readonly short[] max_bin = null;

        /// <summary>
        /// 1 / (max_bin + 1) per category, as a Q15 fraction.
        /// </summary>
        protected static readonly short[] max_bin_plus_one_inverse = null;

        /// <summary>
        /// Decoder trees of the region power differences: [region][node][bit].
        /// </summary>
        protected static readonly short[][][] differential_region_power_decoder_tree = null;

        /// <summary>
        /// Region standard deviation for each power index.
        /// </summary>
        protected static readonly short[] int_region_standard_deviation_table_R = null;

        /// <summary>
        /// Decoder trees of the vector indices: [node][bit].
        /// </summary>
        protected static readonly short[][] mlt_decoder_tree_category_0 = null;

        protected static readonly short[][] mlt_decoder_tree_category_6 = null;

        /// <summary>
        /// Reconstruction centroids: [category][bin - 1].
        /// </summary>
        protected static readonly short[][] mlt_quant_centroid = null;

        /// <summary>
        /// Window of the samples-to-RMLT transform, one value per frame sample.
        /// </summary>
        protected static readonly short[] samples_to_rmlt_window = null;

        /// <summary>
        /// DCT-IV core: coefficient values and, per output, the signed 1-based indices into them.
        /// </summary>
        protected static readonly short[] dct_core_s_I = null;

        protected static readonly short[][] dct_core_s_II = null;

        /// <summary>
        /// Cosine / minus sine pairs of the DCT-IV rotation stages.
        /// </summary>
        protected static readonly short[][] s_cos_msin_8 = null;

        protected static readonly short[][] s_cos_msin_32 = null;

        #endregion

        #region IDecode

        public virtual DecodingResult Decode(NX1DecodingConfigure configure)
        {
            throw new NotSupportedException("The decoding of the NX1 subband format is not part of this library.");
        }

        #endregion

        /// <summary>
        /// Throws NotSupportedException while the codec tables are not present.
        /// </summary>
        protected static void RequireTables()
        {
            if (max_bin == null || max_bin_plus_one_inverse == null || differential_region_power_decoder_tree == null ||
                int_region_standard_deviation_table_R == null || mlt_decoder_tree_category_0 == null ||
                mlt_decoder_tree_category_6 == null || mlt_quant_centroid == null || samples_to_rmlt_window == null ||
                dct_core_s_I == null || dct_core_s_II == null || s_cos_msin_8 == null || s_cos_msin_32 == null)
            {
                throw new NotSupportedException("The tables of the NX1 subband codec are not part of this library.");
            }
        }

        #region bit reading

        /// <summary>
        /// Reads the next count bits, most significant first, 16 bits a word. The count of bits
        /// left is not changed here; callers take it off themselves.
        /// </summary>
        protected static short get_bits(Bit_Obj bitobj, short count)
        {
            var value = 0;
            for (var i = 0; i < count; i++)
            {
                if (bitobj.code_bit_count == 0)
                {
                    bitobj.current_word = bitobj.words[bitobj.code_word_ptr++];
                    bitobj.code_bit_count = 16;
                }

                bitobj.code_bit_count = (short)(bitobj.code_bit_count - 1);
                value = (value << 1) | (shr(bitobj.current_word, bitobj.code_bit_count) & 1);
            }

            return (short)value;
        }

        #endregion

        #region fixed-point basic operators

        private static short saturate(int L_var1)
        {
            if (L_var1 > short.MaxValue)
            {
                return short.MaxValue;
            }

            if (L_var1 < short.MinValue)
            {
                return short.MinValue;
            }

            return (short)L_var1;
        }

        protected static short add(short var1, short var2)
        {
            return saturate(var1 + var2);
        }

        protected static short sub(short var1, short var2)
        {
            return saturate(var1 - var2);
        }

        /// <summary>
        /// Arithmetic right shift; a negative count shifts left.
        /// </summary>
        protected static short shr(short var1, short var2)
        {
            if (var2 < 0)
            {
                return shl(var1, (short)-var2);
            }

            if (var2 >= 15)
            {
                return (short)(var1 < 0 ? -1 : 0);
            }

            return (short)(var1 >> var2);
        }

        /// <summary>
        /// Left shift with saturation; a negative count shifts right.
        /// </summary>
        protected static short shl(short var1, short var2)
        {
            if (var2 < 0)
            {
                return shr(var1, (short)-var2);
            }

            if (var2 > 15)
            {
                return var1 == 0 ? (short)0 : (var1 > 0 ? short.MaxValue : short.MinValue);
            }

            return saturate(var1 << var2);
        }

        /// <summary>
        /// Q15 product: (var1 * var2) >> 15, saturated.
        /// </summary>
        protected static short mult(short var1, short var2)
        {
            return saturate((var1 * var2) >> 15);
        }

        /// <summary>
        /// Integer product without the doubling of L_mult.
        /// </summary>
        protected static int L_mult0(short var1, short var2)
        {
            return var1 * var2;
        }

        /// <summary>
        /// The low 16 bits.
        /// </summary>
        protected static short extract_l(int L_var1)
        {
            return unchecked((short)L_var1);
        }

        /// <summary>
        /// Left shift to a 32-bit result with saturation; a negative count shifts right.
        /// </summary>
        protected static int L_shl(long L_var1, short var2)
        {
            var value = var2 >= 0 ? L_var1 << Math.Min((int)var2, 32) : L_var1 >> Math.Min(-var2, 63);
            if (var2 > 0 && (L_var1 > int.MaxValue || L_var1 < int.MinValue || value > int.MaxValue || value < int.MinValue))
            {
                return L_var1 < 0 ? int.MinValue : int.MaxValue;
            }

            return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, value));
        }

        /// <summary>
        /// Rounds a 32-bit value to its high 16 bits (adds 0x8000 with saturation, keeps the high
        /// half).
        /// </summary>
        protected static short g7221_round(int L_var1)
        {
            var rounded = (long)L_var1 + 0x8000;
            if (rounded > int.MaxValue)
            {
                rounded = int.MaxValue;
            }

            return (short)((int)rounded >> 16);
        }

        #endregion
    }

    /// <summary>
    /// Reading position in the code words of one frame.
    /// </summary>
    internal class Bit_Obj
    {
        /// <summary>
        /// Index of the next word to load.
        /// </summary>
        public int code_word_ptr;

        /// <summary>
        /// The word the bits are read from.
        /// </summary>
        public short current_word;

        public short[] words;

        /// <summary>
        /// Bits still unread in current_word.
        /// </summary>
        public short code_bit_count;

        public short number_of_bits_left;
    }

    /// <summary>
    /// A position in a sample buffer; copies keep the buffer and move their own index.
    /// </summary>
    internal class DataBuffer
    {
        public DataBuffer(short[] data, int index)
        {
            Data = data;
            Index = index;
        }

        public DataBuffer(DataBuffer other)
            : this(other.Data, other.Index)
        {
        }

        public short[] Data { get; }

        public int Index { get; set; }
    }
}
