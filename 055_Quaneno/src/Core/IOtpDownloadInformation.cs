using System.Collections.ObjectModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Provides the information for OTP programming.
    /// </summary>
    public interface IOtpDownloadInformation
    {
        /// <summary>
        /// Determine whether it could get or not the option by its key id.
        /// </summary>
        /// <typeparam name="T">The value type.</typeparam>
        /// <param name="key">The key id.</param>
        /// <param name="value">The value.</param>
        /// <returns>If get the option, then return true, else false.</returns>
        bool TryGetOption<T>(string key, out T value);
        /// <summary>
        /// Gets the options.
        /// </summary>
        ReadOnlyCollection<IOtpOption> Options { get; }
        /// <summary>
        /// Gets the chip probe options.
        /// </summary>
        ReadOnlyCollection<IOtpOption> ChipProbeOptions { get; }
        /// <summary>
        /// Gets an offset that is the beginning of mask options and chip probe option to the EEPROM address in word.
        /// </summary>
        int OptionAddressOffset { get; }
        /// <summary>
        /// The IHRC trim information.
        /// </summary>
        ITrimInformation IHRCTrimInformation { get; }
        /// <summary>
        /// The VHRC trim information.
        /// </summary>
        ITrimInformation VHRCTrimInformation { get; }
    }
}
