/*
 * Holds a mask-ROM profile's chip family and series and an ordered list of pins. Subclasses build
 * pins with CreatePin and store them with AddPin. Supports returns false for every hardware
 * function.
 */
using System.Collections.Generic;
using Quaneno.Chips;
using Quaneno.Chips.Asics;

namespace Quaneno.Core.ChipsLoader
{
    internal abstract class AsicMaskRomProfileBase : IMaskRomProfile
    {
        private readonly List<AsicPin> pins = new List<AsicPin>();

        protected AsicMaskRomProfileBase(ChipFamily family, ChipSeries series)
        {
            Family = family;
            Series = series;
        }

        /// <summary>
        /// 品牌。
        /// </summary>
        public ChipFamily Family { get; private set; }

        /// <summary>
        /// 系列。
        /// </summary>
        public ChipSeries Series { get; private set; }

        public bool Supports(HardwareFunction function)
        {
            return false;
        }

        internal abstract AsicPin CreatePin(AsicPortType portType, int feet, AsicPortModeType asicPortModeType);

        internal void AddPin(AsicPin pin)
        {
            pins.Add(pin);
        }

        /// <summary>
        /// Each read copies the list into a new array, so changing that array leaves the stored
        /// pins unchanged.
        /// </summary>
        internal AsicPin[] Pins
        {
            get { return pins.ToArray(); }
        }
    }
}
