/*
 * Circle is 0 and so is the default; Rectangle is 1.
 */
using System.ComponentModel;

namespace Quaneno.QFan.Wpf.NYEnum
{
    public enum ImageType
    {
        [Description( "Circle" )]
        Circle = 0,
        [Description( "Rectangle" )]
        Rectangle = 1,
    }
}
