namespace Quaneno.Core
{
    /// <summary>
    /// Provides the conversion between config block and micron mask rom.
    /// </summary>
    internal interface IConfigBlockConverter
    {
        /// <summary>
        /// Converts config block to byte array.
        /// </summary>
        /// <returns>The byte array.</returns>
        byte[] Convert();
        /// <summary>
        /// Deserializes byte array to micron mask rom.
        /// </summary>
        /// <param name="block">The byte array.</param>
        /// <param name="index">The index of beginning of mask.</param>
        /// <returns>The mask.</returns>
        IMaskRom ConvertBack(byte[] block, int index);
    }
}
