namespace Quaneno.Core
{
    using Quaneno.Windows;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Holds the options that belong to an Otp download, indexed by key.
    /// </summary>
    internal class OtpDonwloadInformation : IOtpDownloadInformation
    {
        #region Private Properties

        #region FileTypes

        /// <summary>
        /// Gets the dictionary of option values stored as text.
        /// </summary>
        private Dictionary<string, string> FileTypes { get; } = new Dictionary<string, string>();

        #endregion

        #region FileOptions

        /// <summary>
        /// Gets the dictionary of options by instance.
        /// </summary>
        private Dictionary<string, IOtpOption> FileOptions { get; } = new Dictionary<string, IOtpOption>();

        #endregion

        #endregion

        #region Public Methods

        #region TryGetOption

        #region TryGetOption(key, out value)

        /// <summary>
        /// Gets the option value using TryGet semantics.
        /// </summary>
        /// <typeparam name="T">Type of object to get from the dictionary.</typeparam>
        /// <param name="key">Key used to query the dictionary.</param>
        /// <param name="value">Option object resulting from search of given type and key (default if not found).</param>
        /// <returns>True if the expected value is found, false otherwise.</returns>
        /// <exception cref="System.ArgumentNullException">The parameter 'key' is null.</exception>
        public bool TryGetOption<T>(string key, out T value)
        {
            value = default(T);

            // Only the exact types IOtpOption and ulong are served; any other T, even a type
            // deriving from IOtpOption, returns false with the default value.
            if (typeof(T) == typeof(IOtpOption))
            {
                if (this.FileOptions.ContainsKey(key))
                {
                    value = (T)(object)this.FileOptions[key];
                    return true;
                }

                return false;
            }

            if (typeof(T) == typeof(ulong))
            {
                if (this.FileTypes.ContainsKey(key))
                {
                    // The pattern is unanchored, so "0x" anywhere in the text is found, and since
                    // letters up to z are captured, a value such as "0x1G" fails the hex parse and
                    // then falls back to the decimal parse, which also fails.
                    var m = Regex.Match(this.FileTypes[key], "0[xX](?<VALUE>[0-9a-zA-Z]+)").Groups["VALUE"];

                    ulong temp;
                    // Hex is tried first because "0x10" would never parse as a decimal integer; a
                    // plain "16" has no match and is read as decimal 16, while "0x10" gives 16 as
                    // well.
                    if ((m.Success && ulong.TryParse(m.Value, NumberStyles.HexNumber, SystemInfo.ENGLISH_CULTUREINFO, out temp))
                        || ulong.TryParse(this.FileTypes[key], NumberStyles.Integer, SystemInfo.ENGLISH_CULTUREINFO, out temp))
                    {
                        // Convert.ChangeType is needed because a ulong cannot be cast to the
                        // generic T directly; at this point T is known to be ulong.
                        value = (T)Convert.ChangeType(temp, typeof(T));
                        return true;
                    }
                }

                return false;
            }

            return false;
        }

        #endregion

        #endregion

        #region Options

        /// <summary>
        /// Gets the list of options.
        /// </summary>
        public ReadOnlyCollection<IOtpOption> Options
        {
            // A new list is copied on each call, so later additions do not show up in a collection
            // already returned.
            get { return new ReadOnlyCollection<IOtpOption>(this.FileOptions.Select(keyValuePair => keyValuePair.Value).ToList()); }
        }

        #endregion

        #endregion

        #region Internal Methods

        #region AddOption(string, string)

        /// <summary>
        /// Adds the option to the information.
        /// </summary>
        /// <param name="key">The key which indexes the option.</param>
        /// <param name="value">The option value.</param>
        internal bool AddOption(string key, string value)
        {
            try
            {
                // A key is unique across both dictionaries, so a text setting and an option object
                // never share a name.
                if (this.FileTypes.ContainsKey(key) || this.FileOptions.ContainsKey(key))
                {
                    return false;
                }

                this.FileTypes.Add(key, value);
                return true;
            }
            catch
            {
                // A null key makes the dictionary throw; it is reported as false instead of an
                // exception.
                return false;
            }
        }

        #endregion

        #region AddOption(string, IOtpOption)

        /// <summary>
        /// Adds the option to the information.
        /// </summary>
        /// <param name="key">The key which indexes the option.</param>
        /// <param name="value">The option value.</param>
        internal bool AddOption(string key, IOtpOption value)
        {
            try
            {
                if (this.FileTypes.ContainsKey(key) || this.FileOptions.ContainsKey(key))
                {
                    return false;
                }

                this.FileOptions.Add(key, value);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #endregion
    }
}
