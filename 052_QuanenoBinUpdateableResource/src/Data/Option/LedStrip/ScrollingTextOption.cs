/*
 * Option holder for scrolling text. Matrix width, length and unit default to 8, while format,
 * rotation and color order keep their type defaults.
 */
using Quaneno.Action;
using Quaneno.Core;

namespace Quaneno.Bin.UpdateableResource.Data.Option.LedStrip
{
    public class ScrollingTextOption
    {
        public int MatrixWidth { get; set; } = 8;

        public int MatrixLength { get; set; } = 8;

        public int MatrixUnit { get; set; } = 8;

        public int MatrixFormat { get; set; }

        public MatrixRotate MatrixRotate { get; set; }

        public ActionEncodingColorOrder ColorOrder { get; set; }
    }
}
