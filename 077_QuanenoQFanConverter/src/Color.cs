/*
 * Two enums: the colour schemes, and the order of the three colour channels in an RGB LED.
 */
using System;

namespace Quaneno.QFan.Converter {
    public enum ColorScheme {
        IXBEZO_MONO,
        IXBEZO_RGB8,
        IXBEZO_RGB27,
        RGB
    }

    public enum ColorLEDType {
        G_R_B,
        G_B_R,
        R_G_B,
        R_B_G,
        B_R_G,
        B_G_R
    }
}
