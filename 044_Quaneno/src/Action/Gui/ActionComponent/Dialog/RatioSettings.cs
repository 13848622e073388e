/*
 * Holds red, green and blue ratios that start at 99 and are kept between 0 and 100 by every
 * property setter.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent.Dialog
{
    public class RatioSettings
    {
        private double redRatio;
        public double RedRatio
        {
            get { return redRatio; }
            set
            {
                redRatio = value;
                redRatio = CheckValue(redRatio);
            }
        }

        private double greenRatio;
        public double GreenRatio
        {
            get { return greenRatio; }
            set
            {
                greenRatio = value;
                greenRatio = CheckValue(greenRatio);
            }
        }
        private double blueRatio;
        public double BlueRatio
        {
            get { return blueRatio; }
            set
            {
                blueRatio = value;
                blueRatio = CheckValue(blueRatio);
            }
        }
        /// <summary>
        /// Fields are set directly here, skipping the clamp, because 99 already lies in range.
        /// </summary>
        public RatioSettings()
        {
            this.redRatio = 99;
            this.greenRatio = 99;
            this.blueRatio = 99;
        }
        /// <summary>
        /// Clamps to 0..100, so 120 becomes 100, -5 becomes 0, and 50 is returned unchanged; unlike
        /// the offset clamp, no negative value is kept.
        /// </summary>
        private double CheckValue(double value)
        {
            if (value > 100) return 100;
            else if (value < 0) return 0;
            else return value;
        }
    }
}
