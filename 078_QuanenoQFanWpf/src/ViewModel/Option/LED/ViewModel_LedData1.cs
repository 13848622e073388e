/*
 * Binds the item's LEDData1 to a choice among four fixed LEDDataType values, read and written
 * through the base class on each load and each change.
 */
using System.Collections.Generic;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;

namespace Quaneno.QFan.Wpf.ViewModel.Option.LED
{
    /// <summary>
    /// The timing of a 1 bit of the LED data.
    /// </summary>
    public class ViewModel_LedData1 : LedOptionViewModelBase<LEDDataType>
    {
        public ViewModel_LedData1(DataService service) : base(service)
        {
        }

        /// <summary>
        /// Only these four members are offered. A loaded value outside the list is still held in
        /// Value, but no entry here matches it.
        /// </summary>
        public IList<LEDDataType> Items { get; } = new List<LEDDataType>
        {
            LEDDataType.T1H600L600,
            LEDDataType.T1H700L500,
            LEDDataType.T1H800L400,
            LEDDataType.T1H900L300,
        };

        protected override LEDDataType Read(DataItem item) => item.LEDData1;

        protected override void Write(DataItem item, LEDDataType value) => item.LEDData1 = value;
    }
}
