/*
 * Numeric attribute identifiers for the file format, each with a Description string. None, Level
 * and Version are -1, 0 and 1, and the rest form gap-free runs from 0x1000 to 0x1022, 0x2000 to
 * 0x200B and 0x3000 to 0x3004. Every value is set explicitly, so reordering members changes no
 * number. The 0x2000 run holds the same names that the sentence import copies onto each action,
 * such as Duration, Frequency and Invert.
 */
using System;
using System.ComponentModel;

namespace Quaneno.QFan.Wpf.Files
{
    enum AttributeType
    {
        /// <summary>
        /// None is -1, outside every run, so 0 stays a real attribute (Level).
        /// </summary>
        [Description( "" )]
        None = -1,
        [Description( "Level" )]
        Level = 0,
        [Description( "Version" )]
        Version = 1,
        /// <summary>
        /// Name opens the 0x1000 run at 4096, and since the run has no gaps, the next free value
        /// there is 0x1023.
        /// </summary>
        [Description( "Name" )]
        Name = 0x1000,
        [Description( "Chip" )]
        Chip = 0x1001,
        [Description( "ClientName" )]
        ClientName = 0x1002,
        [Description( "DetectPin" )]
        DetectPin = 0x1003,
        [Description( "PowerOnDelay" )]
        PowerOnDelay = 0x1004,
        [Description( "PinCount" )]
        PinCount = 0x1005,
        [Description( "PinMapping" )]
        PinMapping = 0x1006,
        [Description( "LedSize" )]
        LedSize = 0x1007,
        [Description( "Inside" )]
        Inside = 0x1008,
        [Description( "Outside" )]
        Outside = 0x1009,
        [Description( "MotorDirection" )]
        MotorDirection = 0x100A,
        [Description( "Angle" )]
        Angle = 0x100B,
        [Description( "Resolution" )]
        Resolution = 0x100C,
        [Description( "Oscillator" )]
        Oscillator = 0x100D,
        [Description( "RXEnabled" )]
        RX_Enabled = 0x100E,
        [Description( "RXBit" )]
        RX_BIT = 0x100F,
        /// <summary>
        /// RX_PIN has an empty Description, as do None, Func1 and Func2.
        /// </summary>
        [Description( "" )]
        RX_PIN = 0x1010,
        [Description( "LEDGAP" )]
        LED_Gap = 0x1011,
        [Description( "PowerOnPlay" )]
        PowerOnPlay = 0x1012,
        [Description( "VDD" )]
        VDD = 0x1013,
        [Description( "EnabledPowerOnPlay" )]
        EnabledPowerOnPlay = 0x1014,
        /// <summary>
        /// Description strings are independent of member names, e.g. ExternalASM carries "ExtASM",
        /// so renaming a member leaves its text unchanged.
        /// </summary>
        [Description( "ExtASM" )]
        ExternalASM = 0x1015,
        [Description( "EnabledExtASM" )]
        EnabledExternalASM = 0x1016,
        [Description( "R" )]
        R = 0x1017,
        [Description( "G" )]
        G = 0x1018,
        [Description( "B" )]
        B = 0x1019,
        [Description( "Index" )]
        Index = 0x101A,
        [Description( "Brightness" )]
        Brightness = 0x101B,
        [Description( "LEDType" )]
        LED_Type = 0x101C,
        [Description( "RXBit" )]
        IRCRC = 0x101D,
        [Description( "ImageType" )]
        ImageType = 0x101E,
        [Description("LVR")]
        LVR = 0x101F,
        [Description("ColorMode")]
        ColorMode = 0x1020,
        [Description("LEDDATA0")]
        LED_DTAT0 = 0x1021,
        [Description("LEDDATA1")]
        LED_DATA1 = 0x1022,
        /// <summary>
        /// Type opens the 0x2000 run, which ends at VixenDuration (0x200B), so a new member there
        /// would take 0x200C.
        /// </summary>
        [Description( "Type" )]
        Type = 0x2000,
        [Description( "Duration" )]
        Duration = 0x2001,
        [Description( "Frequency" )]
        Frequency = 0x2002,
        [Description( "Step" )]
        Step = 0x2003,
        [Description( "Direction" )]
        Direction = 0x2004,
        [Description( "FlowingEffect" )]
        FlowingEffect = 0x2005,
        [Description( "RotationEffect" )]
        RotationEffect = 0x2006,
        [Description( "PIC" )]
        Pic = 0x2007,
        [Description( "StepNo" )]
        StepNo = 0x2008,
        [Description( "Loop" )]
        Loop = 0x2009,
        [Description( "Invert" )]
        Invert = 0x200A,
        [Description( "VixenDuration" )]
        VixenDuration = 0x200B,
        /// <summary>
        /// The 0x3000 run ends at RGBType (0x3004), so the next free value is 0x3005.
        /// </summary>
        [Description( "" )]
        Func1 = 0x3000,
        [Description( "" )]
        Func2 = 0x3001,
        [Description( "LED" )]
        LED = 0x3002,
        [Description( "File" )]
        File = 0x3003,
        [Description("RGBType")]
        RGBType = 0x3004,
    }
}
