/*
 * Holds one RGB color, white by default, and clamps every channel into 0 to 255 after the
 * constructor and after each setter, so out-of-range values are pinned rather than rejected. For
 * example, setting R to 300 reads back 255, and setting it to -5 reads back 0.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent.ColorPreviewBar
{
    public class ColorSpaceRGB
    {
        #region Private fields

        private int r = 255;

        private int g = 255;

        private int b = 255;

        #endregion


        #region Constructor

        public ColorSpaceRGB()
        {
        }


        /// <summary>
        /// All three values are stored first and clamped together, so (300, -1, 128) becomes (255,
        /// 0, 128).
        /// </summary>
        public ColorSpaceRGB(int R, int G, int B)
        {
            r = R;
            g = G;
            b = B;
            CheckRGB();
        }

        #endregion


        #region Public properties

        public int R
        {
            get => r;
            set
            {
                r = value;
                CheckRGB();
            }
        }


        public int G
        {
            get => g;
            set
            {
                g = value;
                CheckRGB();
            }
        }


        public int B
        {
            get => b;
            set
            {
                b = value;
                CheckRGB();
            }
        }

        #endregion


        #region Private function implementation

        /// <summary>
        ///     檢查是否數值超出界限
        /// </summary>
        private void CheckRGB()
        {
            // Each call rechecks all three channels, and channels already in range are left
            // unchanged.
            if (r > 255)
                r = 255;
            else if (r < 0) r = 0;

            if (g > 255)
                g = 255;
            else if (g < 0) g = 0;

            if (b > 255)
                b = 255;
            else if (b < 0) b = 0;
        }

        #endregion
    }
}
