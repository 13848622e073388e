/*
 * Holds the fixed element, attribute and option names used when ActionConfigService writes an LED
 * strip configuration document; changing any value changes the XML that is produced.
 */
namespace Quaneno.Action.Factory
{
    internal class LEDStripConfigNode
    {
        /// <summary>
        /// The root element name and the names of its three version attributes.
        /// </summary>
        internal const string XDOCUMENT = "LEDStriConfig";
        internal const string MAJOR_VERSION = "major_version";
        internal const string MINOR_VERSION = "minor_version";
        internal const string READER_VERSION = "reader_version";
        /// <summary>
        /// One Config element is written per strip, and its format is stored in the
        /// led_strip_format attribute.
        /// </summary>
        internal const string CONFIG = "Config";
        internal const string LED_STRIP_FORMAT = "led_strip_format";

        /// <summary>
        /// Each setting is an OPTION element whose name attribute holds one of the option names
        /// below and whose value attribute holds the setting's text.
        /// </summary>
        internal const string OPTION = "OPTION";
        internal const string NAME = "name";
        internal const string VALUE = "value";

        /// <summary>
        /// Option names; several strip formats share LEDColorOrder and ReorderIndexs.
        /// </summary>
        internal const string LED_COLOR_ORDER = "LEDColorOrder";
        internal const string LED_PIN_COUNTS = "LEDPinCounts";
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
        internal const string MATRIX_ROTATE = "MatrixRotate";
    }
}
