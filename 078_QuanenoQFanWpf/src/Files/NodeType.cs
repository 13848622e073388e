/*
 * Node kind identifiers for the file format, numbered 0 to 17 with one Description string each.
 */
using System;
using System.ComponentModel;

namespace Quaneno.QFan.Wpf.Files
{
    /// <summary>
    /// DefaultValue names None, but a NodeType field that is never assigned holds 0, which is
    /// Product; only code that reads this attribute sees None.
    /// </summary>
    [DefaultValue(NodeType.None)]
    enum NodeType
    {
        [Description( "Product" )]
        Product = 0,
        [Description( "OptionGroup" )]
        OptionGroup = 1,
        [Description( "Option" )]
        Option = 2,
        [Description( "PictureGroup" )]
        PictureGroup = 3,
        [Description( "Picture" )]
        Picture = 4,
        [Description( "Picture2" )]
        Picture2 = 5,
        [Description( "Picture3" )]
        Picture3 = 6,
        [Description( "ActionGroup" )]
        ActionGroup = 7,
        [Description( "Action" )]
        Action = 8,
        [Description( "Array" )]
        Array = 9,
        [Description( "PicArray" )]
        PicArray = 10,
        [Description( "LED" )]
        LED = 11,
        [Description( "Resolution" )]
        Resolution = 12,
        [Description( "PIN" )]
        PIN = 13,
        [Description( "IOMapping" )]
        IOMapping = 14,
        /// <summary>
        /// None is 15, between IOMapping and Pixel, not at the end of the numbering.
        /// </summary>
        [Description( "" )]
        None = 15,
        [Description( "Pixel" )]
        Pixel = 16,
        [Description("Vixen")]
        Vixen = 17,
    }
}
