/*
 * Binds the item's RGB field to a choice among the RGBType values, read and written through the
 * base class on each load and each change.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;

namespace Quaneno.QFan.Wpf.ViewModel.Option.LED
{
    /// <summary>
    /// The channel order of the addressable LEDs.
    /// </summary>
    public class ViewModel_RGB : LedOptionViewModelBase<RGBType>
    {
        public ViewModel_RGB(DataService service) : base(service)
        {
        }

        /// <summary>
        /// Lists every RGBType member, in declaration order.
        /// </summary>
        public IList<RGBType> Items { get; } = System.Enum.GetValues(typeof(RGBType)).Cast<RGBType>().ToList();

        protected override RGBType Read(DataItem item) => item.RGB;

        protected override void Write(DataItem item, RGBType value) => item.RGB = value;
    }
}
