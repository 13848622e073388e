namespace Quaneno.Core
{
    /// <summary>
    /// Provides OTP programming trim information.
    /// </summary>
    public interface ITrimInformation
    {
        /// <summary>
        /// Gets the frequency by the buffer and option address offset.
        /// </summary>
        /// <param name="buffer">The program ROM byte buffer.</param>
        /// <param name="optionStartAddressByWord">The address in word.</param>
        /// <returns>The frequency value.</returns>
        int GetFrequency(byte[] buffer, long optionStartAddressByWord);
        /// <summary>
        /// Gets the frequecy by option value.
        /// </summary>
        /// <param name="value">The option value.</param>
        /// <returns>The frequency value.</returns>
        int GetFrequency(byte value);
        /// <summary>
        /// Gets the trim command by the buffer and option address.
        /// </summary>
        /// <param name="buffer">The program ROM byte buffer.</param>
        /// <param name="optionStartAddressByWord">The option address in word.</param>
        /// <returns>The trim command.</returns>
        byte GetCommnad(byte[] buffer, long optionStartAddressByWord);
    }
}
