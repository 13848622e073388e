/*
 * Defines the literal names of the LED strip configuration XML document, from its root and version
 * fields through the per-strip settings, so code using them shares one spelling of each name.
 */
namespace Quaneno.Action.Factory
{
    /// <summary>
    /// LED Strip Configure Node XML File Factory Node Define
    /// </summary>
    internal class LEDStriConfigNode
    {
        /// <summary>
        /// Name of the document's root.
        /// </summary>
        internal const string XDOCUMENT = "LEDStriConfig";

        /// <summary>
        /// Names for the three version fields, separate from the configuration content.
        /// </summary>
        internal const string MAJOR_VERSION = "major_version";
        internal const string MINOR_VERSION = "minor_version";
        internal const string READER_VERSION = "reader_version";
        internal const string CONFIG = "Config";

        /// <summary>
        /// The values are exact names, so changing one changes it everywhere the constant is used,
        /// and XML names are case-sensitive.
        /// </summary>
        internal const string LED_STRIP_FORMAT = "led_strip_format";
        internal const string OPTION = "OPTION";
        internal const string NAME = "name";
        internal const string VALUE = "value";
        internal const string LED_COLOR_ORDER = "LEDColorOrder";
        internal const string LED_PIN_COUNTS = "LEDPinCounts";
        /// <summary>
        /// Differs from LED_PIN_COUNTS only by the trailing S, so the two are easy to confuse.
        /// </summary>
        internal const string LED_PIN_COUNT = "LEDPinCount";
        internal const string LED_COUNT = "LEDCount";
        internal const string RESOLUTION = "Resolution";
        internal const string POLARITY = "Polarity";
        internal const string MATRIX_FORMAT = "MatrixFormat";
        internal const string MATRIX_UNIT = "MatrixUnit";
        internal const string LED_WIDTH = "LEDWidth";
        internal const string LED_LENGTH = "LEDLength";
        internal const string REORDER_INDEXS = "ReorderIndexs";
        internal const string LED_SEQUENCE = "LEDSequence";
    }
}
