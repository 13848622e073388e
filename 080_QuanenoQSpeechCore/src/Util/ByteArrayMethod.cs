/*
 * Fills byte ranges with a padding value, 0xFF by default.
 */
namespace Quaneno.QSpeech.Core.Util
{
    public class ByteArrayMethod
    {
        public static void Clear(byte[] array, int index, int length, byte padding)
        {
            for (int i = index; i < index + length; i++)
            {
                array[i] = padding;
            }
        }

        public static void Clear(byte[] array, int index, int length)
        {
            Clear(array, index, length, 0xFF);
        }

        /// <summary>
        /// Writes padding backwards from the end: padding {1,2} on 5 bytes sets bytes 0–2 to 0xFF,
        /// data[4] to 1 and data[3] to 2.
        /// </summary>
        public static void Clear(byte[] data, byte[] padding)
        {
            Clear(data, 0, data.Length - padding.Length);
            for (int i = 0; i < padding.Length; i++)
            {
                data[data.Length - (i + 1)] = padding[i];
            }
        }
    }
}
