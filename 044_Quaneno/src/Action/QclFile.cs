/*
 * Reads and writes a color-effect project as XML: a Project root with version, product and
 * product-version attributes, QColor groups, and per QColorSettings element a Ratio, Offset and
 * Target element, a MarkGroup of Mark elements each with a Color child, and a CustomColors list.
 * Load fills Settings from a file and reports any exception as false. Save writes Settings back to
 * FilePath through an XmlWriter and lets exceptions propagate. SaveAs and Load both set FilePath
 * first, so a later Save targets the last path used. Lengths, ratios, offsets and mark offsets are
 * written and read with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.Action
{
    public class QclFile
    {
        public string FilePath { get; set; } = string.Empty;
        /// <summary>
        /// Only Load changes this. Save writes the default 1.0 as "1.00" through the F2 format.
        /// </summary>
        public float FileFormatVersion { get; private set; } = 1.0f;
        public string ProductName { get; set; } = string.Empty;
        public string ProductVersion { get; set; } = string.Empty;
        /// <summary>
        /// Load replaces this list with a new instance rather than clearing it, so a reference a
        /// caller already holds keeps the previous contents.
        /// </summary>
        public List<QColorDialogSettings> Settings { get; set; } = new List<QColorDialogSettings>();

        public QclFile() { }

        public QclFile(string FilePath) {
            this.FilePath = FilePath;
        }

        /// <summary>
        /// Lowercases the text and removes every "beta" before searching for '['. When no bracket
        /// is present the method returns -1.0 without parsing anything.
        /// </summary>
        private double GetProductVersionNumber(string productVersion) {
            double number = -1.0;
            productVersion = productVersion.ToLower();
            if (productVersion.Contains("beta"))
                productVersion = productVersion.Replace("beta", "");
            var upper_index = productVersion.IndexOf("[", StringComparison.Ordinal);
            if (upper_index != -1) {
                productVersion = productVersion.Substring(0, upper_index + 1);
                number = Convert.ToDouble(productVersion);
            }
            return number;
        }

        /// <summary>
        /// FilePath is updated before the read, so it keeps the new path even when Load returns
        /// false. Any exception is swallowed and reported as false: a missing file, malformed XML,
        /// an unparsable number or an out-of-range color. Settings may by then hold the entries
        /// parsed before the failure, or the old list if the failure came before the reset below.
        /// </summary>
        public bool Load(string filePath) {
            FilePath = filePath;
            try {
                var document = new XmlDocument();
                document.Load(this.FilePath);
                var nodeProject = document.DocumentElement;
                if (nodeProject?.Attributes != null) {
                    foreach (XmlAttribute attribute in nodeProject.Attributes)
                        if (string.Compare(attribute.Name, "version", StringComparison.OrdinalIgnoreCase) == 0)
                            FileFormatVersion = (float)Convert.ToDouble(attribute.Value);
                        else if (string.Compare(attribute.Name, "product", StringComparison.OrdinalIgnoreCase) == 0)
                            ProductName = attribute.Value;
                        else if (string.Compare(attribute.Name, "productversion", StringComparison.OrdinalIgnoreCase) == 0)
                            ProductVersion = attribute.Value;
                    // The list is reset only here, after the header attributes, so a file with no
                    // QColor or QColorSettings elements yields an empty list.
                    Settings = new List<QColorDialogSettings>();
                    // Every QColor child of the root is read, and their QColorSettings are
                    // appended in document order.
                    var colorNodes = nodeProject.SelectNodes("QColor");
                    foreach (XmlNode colorNode in colorNodes) {
                        var settingNodes = colorNode.SelectNodes("QColorSettings");
                        foreach (XmlNode settingNode in settingNodes) {
                            var singleSetting = new QColorDialogSettings();
                            // Loop changes only for the exact strings "True" and "False", the
                            // spellings Save writes. "true" or any other text leaves the value
                            // QColorDialogSettings starts with.
                            foreach (XmlAttribute attribute in settingNode.Attributes) {
                                if (string.Compare(attribute.Name, "name", StringComparison.OrdinalIgnoreCase) == 0)
                                    singleSetting.Name = attribute.Value;
                                if (string.Compare(attribute.Name, "length", StringComparison.OrdinalIgnoreCase) == 0)
                                    singleSetting.Length = Convert.ToDouble(attribute.Value, CultureInfo.InvariantCulture);
                                else if (string.Compare(attribute.Name, "loop", StringComparison.OrdinalIgnoreCase) == 0)
                                    if (attribute.Value == "True")
                                        singleSetting.Loop = true;
                                    else if (attribute.Value == "False")
                                        singleSetting.Loop = false;
                            }
                            // The ratio is taken only when there is exactly one Ratio element.
                            // Zero or duplicate elements leave the defaults. Values are parsed
                            // with the invariant culture, the same culture Save writes them with.
                            var ratioNodes = settingNode.SelectNodes("Ratio");
                            if (ratioNodes.Count == 1)
                                foreach (XmlAttribute attribute in ratioNodes[0].Attributes)
                                    if (string.Compare(attribute.Name, "red", StringComparison.OrdinalIgnoreCase) == 0)
                                        singleSetting.Ratios.RedRatio = Convert.ToDouble(attribute.Value, CultureInfo.InvariantCulture);
                                    else if (string.Compare(attribute.Name, "green", StringComparison.OrdinalIgnoreCase) == 0)
                                        singleSetting.Ratios.GreenRatio = Convert.ToDouble(attribute.Value, CultureInfo.InvariantCulture);
                                    else if (string.Compare(attribute.Name, "blue", StringComparison.OrdinalIgnoreCase) == 0)
                                        singleSetting.Ratios.BlueRatio = Convert.ToDouble(attribute.Value, CultureInfo.InvariantCulture);
                            // Offset follows the same single-element rule as Ratio.
                            var offsetNodes = settingNode.SelectNodes("Offset");
                            if (offsetNodes.Count == 1)
                                foreach (XmlAttribute attribute in offsetNodes[0].Attributes)
                                    if (string.Compare(attribute.Name, "red", StringComparison.OrdinalIgnoreCase) == 0)
                                        singleSetting.Offsets.RedOffset = Convert.ToDouble(attribute.Value, CultureInfo.InvariantCulture);
                                    else if (string.Compare(attribute.Name, "green", StringComparison.OrdinalIgnoreCase) == 0)
                                        singleSetting.Offsets.GreenOffset = Convert.ToDouble(attribute.Value, CultureInfo.InvariantCulture);
                                    else if (string.Compare(attribute.Name, "blue", StringComparison.OrdinalIgnoreCase) == 0)
                                        singleSetting.Offsets.BlueOffset = Convert.ToDouble(attribute.Value, CultureInfo.InvariantCulture);
                            // Target follows the same rule. Its values are kept as raw strings
                            // with no parsing.
                            var pinNodes = settingNode.SelectNodes("Target");
                            if (pinNodes.Count == 1)
                                foreach (XmlAttribute attribute in pinNodes[0].Attributes)
                                    if (string.Compare(attribute.Name, "red", StringComparison.OrdinalIgnoreCase) == 0)
                                        singleSetting.Pins.RedPin = attribute.Value;
                                    else if (string.Compare(attribute.Name, "green", StringComparison.OrdinalIgnoreCase) == 0)
                                        singleSetting.Pins.GreenPin = attribute.Value;
                                    else if (string.Compare(attribute.Name, "blue", StringComparison.OrdinalIgnoreCase) == 0)
                                        singleSetting.Pins.BluePin = attribute.Value;
                            // All MarkGroup elements contribute. Within each, every child node is
                            // visited, but only those named Mark (compared case-insensitively)
                            // become marks, so comments and other elements are skipped.
                            var markGroupNodes = settingNode.SelectNodes("MarkGroup");
                            foreach (XmlNode markGroupNode in markGroupNodes)
                                foreach (XmlNode markNode in markGroupNode)
                                    if (string.Compare(markNode.Name, "Mark", StringComparison.OrdinalIgnoreCase) == 0) {
                                        var mark = new HexagonColorMark();
                                        foreach (XmlAttribute attribute in markNode.Attributes) {
                                            if (string.Compare(attribute.Name, "id", StringComparison.OrdinalIgnoreCase) == 0)
                                                mark.ID = attribute.Value;
                                            else if (string.Compare(attribute.Name, "type", StringComparison.OrdinalIgnoreCase) == 0) {
                                                // Type text must match exactly. An unknown or
                                                // differently cased value leaves mark.Type at
                                                // whatever HexagonColorMark starts with.
                                                var typeS = attribute.Value;
                                                switch (typeS) {
                                                    case "NoChange":
                                                        mark.Type = ColorMarkType.NoChange;
                                                        break;
                                                    case "GradualChange":
                                                        mark.Type = ColorMarkType.GradualChange;
                                                        break;
                                                    case "OnRoute":
                                                        mark.Type = ColorMarkType.OnRoute;
                                                        break;
                                                }
                                            }
                                            else if (string.Compare(attribute.Name, "offset", StringComparison.OrdinalIgnoreCase) == 0)
                                                mark.Offset = Convert.ToDouble(attribute.Value, CultureInfo.InvariantCulture);
                                        }

                                        // Each Color child overwrites mark.Color, so with several
                                        // the last one wins, and with none the mark keeps its
                                        // initial color. Missing channels count as 0: red="255"
                                        // green="128" gives (255, 128, 0).
                                        var colorNodes_m = markNode.SelectNodes("Color");
                                        foreach (XmlNode colorNode_in_m in colorNodes_m) {
                                            var red    = 0;
                                            var green  = 0;
                                            var blue   = 0;
                                            foreach (XmlAttribute attribute in colorNode_in_m.Attributes)
                                                if (string.Compare(attribute.Name, "red", StringComparison.OrdinalIgnoreCase) == 0)
                                                    red = Convert.ToInt32(attribute.Value);
                                                else if (string.Compare(attribute.Name, "green", StringComparison.OrdinalIgnoreCase) == 0)
                                                    green = Convert.ToInt32(attribute.Value);
                                                else if (string.Compare(attribute.Name, "blue", StringComparison.OrdinalIgnoreCase) == 0)
                                                    blue = Convert.ToInt32(attribute.Value);
                                            // Color.FromArgb throws ArgumentException for channels
                                            // outside 0 to 255, and the outer catch turns that
                                            // into a false result.
                                            mark.Color = Color.FromArgb(red, green, blue);
                                        }

                                        singleSetting.ColorMarks.Add(mark);
                                    }
                            // As with marks, only children named Color count, and every
                            // CustomColors element is read, appending to the same list in document
                            // order.
                            var customColorsNodes = settingNode.SelectNodes("CustomColors");
                            foreach (XmlNode customColorsNode in customColorsNodes)
                                foreach (XmlNode colorNode_m in customColorsNode)
                                    if (string.Compare(colorNode_m.Name, "Color", StringComparison.OrdinalIgnoreCase) == 0) {
                                        int    red       = 0, green = 0, blue = 0;
                                        Color color;
                                        foreach (XmlAttribute attribute in colorNode_m.Attributes)
                                            if (string.Compare(attribute.Name, "red", StringComparison.OrdinalIgnoreCase) == 0)
                                                red = Convert.ToInt32(attribute.Value);
                                            else if (string.Compare(attribute.Name, "green", StringComparison.OrdinalIgnoreCase) == 0)
                                                green = Convert.ToInt32(attribute.Value);
                                            else if (string.Compare(attribute.Name, "blue", StringComparison.OrdinalIgnoreCase) == 0)
                                                blue = Convert.ToInt32(attribute.Value);
                                        // All three channels at -1 is the marker Save writes for
                                        // Color.Empty, so empty slots survive a round trip. A mix
                                        // such as -1, 0, 0 goes to FromArgb, which throws and
                                        // makes Load return false.
                                        if (red == -1 && green == -1 && blue == -1)
                                            color = Color.Empty;
                                        else
                                            color = Color.FromArgb(red, green, blue);
                                        singleSetting.CustomColors.Add(color);
                                    }

                            // A setting is added only after all its child elements have parsed, so
                            // a failure partway through drops that setting entirely.
                            Settings.Add(singleSetting);
                        }
                    }
                }
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Exceptions from creating or writing the file are not caught here, so the method returns
        /// true only when every write has completed.
        /// </summary>
        public bool Save() {
            var settings = new XmlWriterSettings { Indent = true, IndentChars = "    " };
            // XmlWriter.Create overwrites any existing file at FilePath.
            var writer   = XmlWriter.Create(FilePath, settings);
            writer.WriteStartElement("Project");
            // F2 fixes two decimals, for example 1.5 becomes "1.50".
            writer.WriteAttributeString("version", FileFormatVersion.ToString("F2"));
            writer.WriteAttributeString("product", ProductName);
            writer.WriteAttributeString("productversion", ProductVersion);
            writer.WriteStartAttribute("xsi", "noNamespaceSchemaLocation");
            writer.WriteString("project.xsd");
            writer.WriteEndAttribute();
            // All settings go into a single QColor element.
            writer.WriteStartElement("QColor");
            foreach (var singleSetting in Settings) {
                writer.WriteStartElement("QColorSettings");
                writer.WriteAttributeString("name", singleSetting.Name);
                writer.WriteAttributeString("length", singleSetting.Length.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("loop", singleSetting.Loop ? "True" : "False");
                // Ratio, Offset and Target are always written exactly once each, which meets the
                // one-element condition Load requires before reading them.
                writer.WriteStartElement("Ratio");
                writer.WriteAttributeString("red", singleSetting.Ratios.RedRatio.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("green", singleSetting.Ratios.GreenRatio.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("blue", singleSetting.Ratios.BlueRatio.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();
                writer.WriteStartElement("Offset");
                writer.WriteAttributeString("red", singleSetting.Offsets.RedOffset.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("green", singleSetting.Offsets.GreenOffset.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("blue", singleSetting.Offsets.BlueOffset.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();
                writer.WriteStartElement("Target");
                writer.WriteAttributeString("red", singleSetting.Pins.RedPin);
                writer.WriteAttributeString("green", singleSetting.Pins.GreenPin);
                writer.WriteAttributeString("blue", singleSetting.Pins.BluePin);
                writer.WriteEndElement();
                writer.WriteStartElement("MarkGroup");
                foreach (var mark in singleSetting.ColorMarks) {
                    writer.WriteStartElement("Mark");
                    writer.WriteAttributeString("id", mark.ID);
                    // Only the three known types produce a type attribute. Any other value omits
                    // it, and Load then keeps the mark's default type.
                    switch (mark.Type) {
                        case ColorMarkType.NoChange:
                            writer.WriteAttributeString("type", "NoChange");
                            break;
                        case ColorMarkType.GradualChange:
                            writer.WriteAttributeString("type", "GradualChange");
                            break;
                        case ColorMarkType.OnRoute:
                            writer.WriteAttributeString("type", "OnRoute");
                            break;
                    }

                    writer.WriteAttributeString("offset", mark.Offset.ToString(CultureInfo.InvariantCulture));
                    // Only R, G and B are written, so alpha is not stored. Load rebuilds an opaque
                    // color from the three channels.
                    writer.WriteStartElement("Color");
                    writer.WriteAttributeString("red", mark.Color.R.ToString());
                    writer.WriteAttributeString("green", mark.Color.G.ToString());
                    writer.WriteAttributeString("blue", mark.Color.B.ToString());
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteStartElement("CustomColors");
                foreach (var color in singleSetting.CustomColors)
                    if (color == Color.Empty) {
                        writer.WriteStartElement("Color");
                        writer.WriteAttributeString("red", "-1");
                        writer.WriteAttributeString("green", "-1");
                        writer.WriteAttributeString("blue", "-1");
                        writer.WriteEndElement();
                    }
                    else {
                        writer.WriteStartElement("Color");
                        writer.WriteAttributeString("red", color.R.ToString());
                        writer.WriteAttributeString("green", color.G.ToString());
                        writer.WriteAttributeString("blue", color.B.ToString());
                        writer.WriteEndElement();
                    }

                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.Flush();
            writer.Close();
            return true;
        }

        /// <summary>
        /// FilePath changes before saving, so the new path sticks for later Save calls even if this
        /// write throws.
        /// </summary>
        public bool SaveAs(string filePath) {
            FilePath = filePath;
            return Save();
        }
    }
}
