/*
 * Holds red, green and blue offsets that start at 1 and are kept between -100 and 100 by every
 * property setter.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent.Dialog
{
    public class OffsetSettings
    {
        private double redOffset;
        public double RedOffset
        {
            get { return redOffset; }
            set
            {
                // The other two setters follow the same store-then-clamp step.
                redOffset = value;
                redOffset = CheckValue(redOffset);
            }
        }
        private double greenOffset;
        public double GreenOffset
        {
            get { return greenOffset; }
            set
            {
                greenOffset = value;
                greenOffset = CheckValue(greenOffset);
            }
        }
        private double blueOffset;
        public double BlueOffset
        {
            get { return blueOffset; }
            set
            {
                blueOffset = value;
                blueOffset = CheckValue(blueOffset);
            }
        }
        /// <summary>
        /// Fields are set directly here, skipping the clamp, because 1 already lies in range.
        /// </summary>
        public OffsetSettings()
        {
            redOffset = 1;
            greenOffset = 1;
            blueOffset = 1;
        }
        /// <summary>
        /// Clamps to -100..100, so 150 becomes 100, -250 becomes -100, and 42.5 is returned
        /// unchanged.
        /// </summary>
        private double CheckValue(double Value)
        {
            if(Value >= 100)  Value = 100;
            else
            {
                if(Value < -100) Value = -100;
            }
            return Value;
        }
    }
}
