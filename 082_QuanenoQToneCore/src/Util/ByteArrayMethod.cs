/*
 * Fills byte arrays: a range gets a padding byte, 0xff by default, or a whole array gets 0xff
 * except its tail, which receives a padding array in reverse order.
 */
namespace Quaneno.QTone.Core.Util
{
	public class ByteArrayMethod
	{
		public static void Clear(byte[] array, int index, int length, byte padding) {
			for (int i = index; i < index + length; i++) {
				array[i] = padding;
			}
		}

		public static void Clear(byte[] array, int index, int length) {
			Clear(array, index, length, 0xff);
		}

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
