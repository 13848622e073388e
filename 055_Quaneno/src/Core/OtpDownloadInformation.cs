/*
 * Collects OTP download settings. Raw text values and option objects share one key space, and trim
 * tolerance rows are stored as tuples. Options are exposed as read-only snapshots, text values are
 * parsed into numbers on request, and tolerances are looked up by chip ID pair or by revision.
 * UpdateOptionAddressOffset sets the offset that each OtpOption adds to its address.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Windows;

namespace Quaneno.Core
{
    internal class OtpDownloadInformation : IOtpDownloadInformation, IOtpDownloadTrimInformation
    {
        #region Properties

        private Dictionary<string, string> FileTypes { get; } = new Dictionary<string, string>();

        private Dictionary<string, IOtpOption> FileOptions { get; } = new Dictionary<string, IOtpOption>();

        /// <summary>
        /// Tuple items are the revision, chip ID 0, chip ID 1 and the tolerance for each trim type.
        /// A row whose two IDs are both 0 applies to its whole revision.
        /// </summary>
        public List<Tuple<ChipRevision, int, int, Dictionary<TrimType, double>>> TrimTolerances { get; } = new List<Tuple<ChipRevision, int, int, Dictionary<TrimType, double>>>();

        #endregion

        #region IOtpDownloadInformation

        /// <summary>
        /// Each read copies the current values into a new list, so later AddOption calls do not
        /// change a collection already returned.
        /// </summary>
        public ReadOnlyCollection<IOtpOption> Options => new ReadOnlyCollection<IOtpOption>(
            this.FileOptions.Select(keyValuePair => keyValuePair.Value).ToList());


        public ReadOnlyCollection<IOtpOption> ChipProbeOptions => new ReadOnlyCollection<IOtpOption>(
            this.FileOptions.Where(keyValuePair => keyValuePair.Value.ChipProbeOption).Select(keyValuePair => keyValuePair.Value).ToList());
        #endregion
        #region IOtpDownloadTrimInformation
        public int OptionAddressOffset { get; private set; }
        public ITrimInformation IHRCTrimInformation { get; internal set; }

        public ITrimInformation VHRCTrimInformation { get; internal set; }
        #endregion

        #region Methods
        /// <summary>
        /// A key already used in either dictionary is refused, so a name maps to a text value or an
        /// option object, never both. The catch turns a null key, which ContainsKey rejects, into
        /// false.
        /// </summary>
        internal bool AddOption(string key, string value)
        {
            try
            {
                if (FileTypes.ContainsKey(key) || FileOptions.ContainsKey(key))
                {
                    return false;
                }
                this.FileTypes.Add(key, value);
                return true;
            }
            catch
            {
                return false;
            }
        }

        internal bool AddOption(string key, IOtpOption value)
        {
            try
            {
                if (FileTypes.ContainsKey(key) || FileOptions.ContainsKey(key))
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

        /// <summary>
        /// Only IOtpOption and ulong are served. Any other T returns false and leaves value at its
        /// default.
        /// </summary>
        public bool TryGetOption<T>(string key, out T value)
        {
            value = default;
            if (typeof(T) == typeof(IOtpOption))
            {
                if (this.FileOptions.ContainsKey(key))
                {
                    value = (T)(this.FileOptions[key] as object);
                    return true;
                }
                return false;
            }
            if (typeof(T) == typeof(ulong))
            {
                if (this.FileTypes.ContainsKey(key))
                {
                    // The hex digits after the first "0x" are taken from anywhere in the text. If
                    // there is no such match, or the hex parse fails, the whole text is parsed as
                    // decimal instead. For example, "0x1F" gives 31 and "100" gives 100.
                    Match match = Regex.Match(this.FileTypes[key], @"0[xX](?<VALUE>[0-9a-zA-Z]+)");
                    System.Text.RegularExpressions.Group group = match.Groups["VALUE"];
                    if ((group.Success && ulong.TryParse(group.Value, System.Globalization.NumberStyles.HexNumber, SystemInfo.ENGLISH_CULTUREINFO, out ulong result))
                        || (ulong.TryParse(this.FileTypes[key], System.Globalization.NumberStyles.Integer, SystemInfo.ENGLISH_CULTUREINFO, out result)))
                    {
                        value = (T)Convert.ChangeType(result, typeof(T));
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        public bool TryGetTrimTolerance(ChipRevision revision, int chipId0, int chipId1, TrimType type, out double tolerance)
        {
            tolerance = 0;
            // This takes the first row in list order that either matches both chip IDs, whatever
            // its revision, or is a revision-wide row for this revision. A revision-wide row
            // listed earlier therefore wins over an exact-ID row. When both IDs passed in are 0,
            // any row with IDs 0 and 0 matches regardless of revision.
            Tuple<ChipRevision, int, int, Dictionary<TrimType, double>> tuple =
                TrimTolerances.FirstOrDefault(trimTolerance => (trimTolerance.Item2 == chipId0 && trimTolerance.Item3 == chipId1) ||
                  (trimTolerance.Item1 == revision && trimTolerance.Item2 == 0 && trimTolerance.Item3 == 0));
            // If the matched row lacks the requested type, the result is false and no later row is
            // searched.
            if (tuple != null && tuple.Item4.ContainsKey(type))
            {
                tolerance = tuple.Item4[type];
                return true;
            }
            else
            {
                return false;
            }
        }
        internal void UpdateOptionAddressOffset(Otp body)
        {
            // Only the NY3B family in its fifth generation gets a nonzero offset. All other chips
            // use 0.
            OptionAddressOffset = (body.Family == ChipFamily.NY3B) && (body.Generation == ChipGeneration.FIFTH) ? -480 : 0;
        }
        #endregion
    }
}
