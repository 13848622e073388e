/*
 * Binds the item's LEDData0 to a choice among four fixed LEDDataType values, read and written
 * through the base class on each load and each change.
 */
using System.Collections.Generic;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;

namespace Quaneno.QFan.Wpf.ViewModel.Option.LED
{
    /// <summary>
    /// The timing of a 0 bit of the LED data.
    /// </summary>
    public class ViewModel_LedData0 : LedOptionViewModelBase<LEDDataType>
    {
        public ViewModel_LedData0(DataService service) : base(service)
        {
        }

        /// <summary>
        /// Only these four members are offered. A loaded value outside the list is still held in
        /// Value, but no entry here matches it.
        /// </summary>
        public IList<LEDDataType> Items { get; } = new List<LEDDataType>
        {
            LEDDataType.T0H300L900,
            LEDDataType.T0H400L800,
            LEDDataType.T0H500L700,
            LEDDataType.T0H600L600,
        };

        protected override LEDDataType Read(DataItem item) => item.LEDData0;

        protected override void Write(DataItem item, LEDDataType value) => item.LEDData0 = value;
    }
}
