/*
 * Holds short-debounce pin text and turns such text into pins.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Core
{
    public class ShortDebounceData
    {
        public string Content { get; set; } = string.Empty;

        /// <summary>
        /// Splits on commas and spaces and keeps every token IoPin.Create accepts. Bad tokens are
        /// skipped and duplicates kept, so "PA1, bad PB.2" gives two pins if those ports exist.
        /// </summary>
        public static IList<IoPin> GetPins( string value)
        {
            var pins = new List<IoPin>();

            if (!string.IsNullOrWhiteSpace(value))
            {
                foreach (var item in value.Split(new char[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    IoPin pin;
                    if (IoPin.Create(item, out pin))
                        pins.Add(pin);
                }
            }

            return pins;
        }
    }

}
