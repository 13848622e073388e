/*
 * Names differ from Descriptions: Single is "Mono", Multicolor is "RGB" and RGB is "Addressable
 * RGB".
 */
using System;
using System.ComponentModel;

namespace Quaneno.QFan.Wpf.NYEnum
{
    public enum ColorMode
    {
        [Description( "Mono" )]
        Single = 0,
        [Description( "RGB" )]
        Multicolor = 1,
        [Description( "Addressable RGB" )]
        RGB = 2,
    }
}
