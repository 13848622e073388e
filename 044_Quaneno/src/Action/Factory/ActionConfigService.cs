/*
 * Builds an XML description of one or more LED strip encoding settings and returns it as bytes. A
 * root element carries the 1.1 format version and reader version 0. Each configure object that
 * matches one of four concrete types becomes a Config element tagged with its strip format. That
 * element holds OPTION children, and each child stores one setting as name and value attributes.
 * GenerateOption makes every such child, and all element, attribute and option names come from
 * LEDStripConfigNode.
 */
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using Quaneno.Core;
using System.IO;
using System.Xml.Linq;

namespace Quaneno.Action.Factory
{
    public static class ActionConfigService
    {
        /// <summary>
        /// A new Version is built on each read. Its Major and Minor become the root's version
        /// attributes, so changing it changes every generated document.
        /// </summary>
        internal static System.Version Version { get => new System.Version(1, 1); }
        internal static int XmlReaderDefaultVersion { get => 0; }

        /// <summary>
        /// The type checks are tried in order. An object that matches none of them, or a null
        /// entry, adds no Config element. Called with no arguments, the result is a root element
        /// with only its three version attributes.
        /// </summary>
        public static byte[] GenerateLEDStriConfigData(params ILEDStripEncodingConfigure[] stripEncodingConfigures)
        {
            XElement root = new XElement(LEDStripConfigNode.XDOCUMENT);
            XDocument xDocument = new XDocument(root);

            root.SetAttributeValue(LEDStripConfigNode.MAJOR_VERSION, Version.Major);
            root.SetAttributeValue(LEDStripConfigNode.MINOR_VERSION, Version.Minor);
            root.SetAttributeValue(LEDStripConfigNode.READER_VERSION, XmlReaderDefaultVersion);

            foreach (var stripConfigure in stripEncodingConfigures)
            {
                // Each branch writes LEDColorOrder first, then the options its format uses, in a
                // fixed order.
                if (stripConfigure is SingleStringEncodingConfigure single)
                {
                    XElement xElement = new XElement(LEDStripConfigNode.CONFIG);
                    xElement.SetAttributeValue(LEDStripConfigNode.LED_STRIP_FORMAT, ActionEncodingLEDStripFormat.SingleString);

                    xElement.Add(GenerateOption(LEDStripConfigNode.LED_COLOR_ORDER, single.LEDColorOrder));

                    root.Add(xElement);
                }
                else if (stripConfigure is SyncPlayEncodingConfigure syncPlay)
                {
                    XElement xElement = new XElement(LEDStripConfigNode.CONFIG);
                    xElement.SetAttributeValue(LEDStripConfigNode.LED_STRIP_FORMAT, ActionEncodingLEDStripFormat.SyncPlay);

                    xElement.Add(GenerateOption(LEDStripConfigNode.LED_COLOR_ORDER, syncPlay.LEDColorOrder));
                    // Integer lists are stored as comma-joined text, and a null list becomes an
                    // empty string; for example, pin counts {30, 60} are written as "30,60".
                    xElement.Add(GenerateOption(LEDStripConfigNode.LED_PIN_COUNTS, string.Join(",", syncPlay.LEDPinCounts ?? new int[] { })));
                    xElement.Add(GenerateOption(LEDStripConfigNode.REORDER_INDEXS, string.Join(",", syncPlay.ReorderIndexs ?? new int[] { })));

                    root.Add(xElement);
                }
                else if (stripConfigure is ScrollingTextEncodingConfigure scrolling)
                {
                    XElement xElement = new XElement(LEDStripConfigNode.CONFIG);
                    xElement.SetAttributeValue(LEDStripConfigNode.LED_STRIP_FORMAT, ActionEncodingLEDStripFormat.ScrollingText);

                    xElement.Add(GenerateOption(LEDStripConfigNode.LED_COLOR_ORDER, scrolling.LEDColorOrder));
                    xElement.Add(GenerateOption(LEDStripConfigNode.MATRIX_FORMAT, scrolling.MatrixFormat));
                    xElement.Add(GenerateOption(LEDStripConfigNode.MATRIX_UNIT, scrolling.MatrixUnit));
                    xElement.Add(GenerateOption(LEDStripConfigNode.LED_WIDTH, scrolling.LEDWidth));
                    xElement.Add(GenerateOption(LEDStripConfigNode.LED_LENGTH, scrolling.LEDLength));
                    xElement.Add(GenerateOption(LEDStripConfigNode.REORDER_INDEXS, string.Join(",", scrolling.ReorderIndexs ?? new int[] { })));
                    xElement.Add(GenerateOption(LEDStripConfigNode.MATRIX_ROTATE, scrolling.MatrixRotate));

                    root.Add(xElement);
                }
                else if (stripConfigure is POVPendulumEncodingConfigure povPendulum)
                {
                    XElement xElement = new XElement(LEDStripConfigNode.CONFIG);
                    xElement.SetAttributeValue(LEDStripConfigNode.LED_STRIP_FORMAT, ActionEncodingLEDStripFormat.POVPendulum);

                    xElement.Add(GenerateOption(LEDStripConfigNode.LED_COLOR_ORDER, povPendulum.LEDColorOrder));
                    xElement.Add(GenerateOption(LEDStripConfigNode.LED_PIN_COUNT, povPendulum.LEDPinCount));
                    xElement.Add(GenerateOption(LEDStripConfigNode.LED_COUNT, povPendulum.LEDCount));
                    xElement.Add(GenerateOption(LEDStripConfigNode.RESOLUTION, povPendulum.Resolution));
                    xElement.Add(GenerateOption(LEDStripConfigNode.POLARITY, povPendulum.Polarity));
                    xElement.Add(GenerateOption(LEDStripConfigNode.LED_SEQUENCE, povPendulum.LEDSequence));
                    xElement.Add(GenerateOption(LEDStripConfigNode.REORDER_INDEXS, string.Join(",", povPendulum.ReorderIndexs ?? new int[] { })));

                    root.Add(xElement);
                }
            }

            // MemoryStream.ToArray still returns the written bytes after Close, so the stream can
            // be closed before the copy is taken.
            MemoryStream memoryStream = new MemoryStream();
            xDocument.Save(memoryStream);
            memoryStream.Close();

            return memoryStream.ToArray();
        }

        /// <summary>
        /// SetAttributeValue stores the value's string form. A null value removes the attribute
        /// instead, so a null setting yields an OPTION element that carries only its name.
        /// </summary>
        private static XElement GenerateOption(string name, object value)
        {
            XElement xElement = new XElement(LEDStripConfigNode.OPTION);
            xElement.SetAttributeValue(LEDStripConfigNode.NAME, name);
            xElement.SetAttributeValue(LEDStripConfigNode.VALUE, value);
            return xElement;
        }
    }
}
