/*
 * Holds shared hex editor display values: bytes per line, font size, and a comma-separated font
 * family fallback list.
 */
namespace Quaneno.Gui.Wpf
{
    using System.Windows.Media;


    public class HexEditorSettings
    {
        public HexEditorSettings() {}


        public const int BYTE_PER_LINE = 16;

        public const double FontSize = 12;

        public static FontFamily FontFamily = new FontFamily("Arial, 微軟正黑體, Arial Unicode MS");
    }
}
