/*
 * Names the chip pins as port letter plus number. NY5 code reads the first two characters as the
 * port and the third as the pin digit. RGBLed holds the three pins of one RGB LED, one pin for
 * each colour.
 */
using System;

namespace Quaneno.QFan.Converter {
    public enum PinId {
        PA0,
        PA1,
        PA2,
        PA3,
        PA4,
        PA5,
        PA6,
        PA7,
        PA8,
        PA9,
        PA10,
        PA11,
        PA12,
        PA13,
        PA14,
        PA15,
        PB0,
        PB1,
        PB2,
        PB3,
        PB4,
        PB5,
        PB6,
        PB7,
        PB8,
        PB9,
        PB10,
        PB11,
        PB12,
        PB13,
        PB14,
        PB15,
        PC0,
        PC1,
        PC2,
        PC3,
        PD0,
        PD1,
        PD2,
        PD3,
        PE0,
        PE1,
        PE2,
        PE3,
        PF0,
        PF1,
        PF2,
        PF3,
        PG0,
        PG1,
        PG2,
        PG3,
        PH0,
        PH1,
        PH2,
        PH3,
        P_Fill_Space_0
    }

    internal struct RGBLed {
        public PinId R, G, B;
    }
}
