/*
 * Reads and writes an XML project file that holds product metadata and a set of named gamma-adjust
 * curves, each made of a list of dots. Load first reads the root element's attributes, then builds
 * a fresh GammaAdjustSettings from the GammaAdjust children, and assigns it to Settings only once
 * the whole parse has succeeded. Save writes the same layout back to FilePath, rounding each
 * coordinate to four decimals and tagging each dot by its position in the curve. SaveAs only
 * redirects FilePath before saving. The path, the metadata and Settings are shared state: Load
 * overwrites them and Save reads them.
 */
using System.Xml;

namespace Quaneno.Action
{
    public class GacFile
    {
        public string FilePath { get; set; } = string.Empty;
        /// <summary>
        /// Only Load changes this value. A file whose root has no version attribute leaves the
        /// previous value, which starts at 1.0, and Save writes it with two decimals.
        /// </summary>
        public float FileFormatVersion { get; private set; } = 1.0F;
        public string ProductName { get; set; } = string.Empty;
        public string ProductVersion { get; set; } = string.Empty;

        public GacFile()
        {
        }

        public GacFile(string FilePath)
        {
            this.FilePath = FilePath;
        }
        /// <summary>
        /// Rounds to four decimal places, with ties going away from zero, before a coordinate is
        /// written; for example 1.23456 is saved as 1.2346.
        /// </summary>
        private double GetValidValue(double Value)
        {
            return System.Math.Round(Value, 4, System.MidpointRounding.AwayFromZero);
        }

        public bool Load(string FilePath)
        {
            // The path is stored before parsing starts, so it stays changed even when Load returns
            // false.
            this.FilePath = FilePath;

            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver set, external resources that the file refers to are not fetched
                // while loading.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(this.FilePath);

                XmlNode xmlNode;

                xmlNode = xmlDocument.DocumentElement;

                foreach (XmlAttribute xmlAttribute in xmlNode.Attributes)
                {
                    // Attribute names match case-insensitively. Unknown attributes are ignored,
                    // and a missing attribute leaves the current property value.
                    if (string.Compare(xmlAttribute.Name, "version", System.StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // This parses with the current culture, while the dot coordinates below
                        // use the invariant culture. A value that fails to parse throws, and Load
                        // then returns false.
                        this.FileFormatVersion = (float)System.Convert.ToDouble(xmlAttribute.Value);
                    }
                    else if (string.Compare(xmlAttribute.Name, "product", System.StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        this.ProductName = xmlAttribute.Value;
                    }
                    else if (string.Compare(xmlAttribute.Name, "productversion", System.StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        this.ProductVersion = xmlAttribute.Value;
                    }
                }

                Gui.ActionComponent.Dialog.GammaAdjustSettings GammaAdjustSettings = new Gui.ActionComponent.Dialog.GammaAdjustSettings();
                // Only direct children of the root named GammaAdjust are read. Each child node of
                // those becomes one curve, whatever its element name is.
                System.Xml.XmlNodeList node_GammaAdjust = xmlNode.SelectNodes("GammaAdjust");
                foreach (XmlNode item_GammaAdjust_Pin in node_GammaAdjust)
                {
                    foreach (XmlNode node_Pin in item_GammaAdjust_Pin)
                    {
                        Gui.ActionComponent.Dialog.GammaAdjustCurve GammaAdjustCurve = new Gui.ActionComponent.Dialog.GammaAdjustCurve();
                        foreach (XmlAttribute item_Pin_Attribute in node_Pin.Attributes)
                        {
                            if (string.Compare(item_Pin_Attribute.Name, "Name", System.StringComparison.OrdinalIgnoreCase) == 0) GammaAdjustCurve.Name = item_Pin_Attribute.Value;
                            if (string.Compare(item_Pin_Attribute.Name, "Text", System.StringComparison.OrdinalIgnoreCase) == 0) GammaAdjustCurve.Text = item_Pin_Attribute.Value;
                        }

                        // Each curve gets its own PathCurve and its own dot list.
                        Core.ICurve ICurve = new Core.PathCurve();
                        System.Collections.Generic.List<Core.IDot> IDots = new System.Collections.Generic.List<Core.IDot>();
                        foreach (XmlNode item_Pin_Dot in node_Pin)
                        {
                            // Only Dot children become points; other children of a pin are
                            // skipped. The Type attribute that Save writes is never read back.
                            if (string.Compare(item_Pin_Dot.Name, "Dot", System.StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // A dot that is missing X or Y gets 0 for that coordinate.
                                double X = 0;
                                double Y = 0;
                                foreach (XmlAttribute item_Pin_Dot_Attribute in item_Pin_Dot.Attributes)
                                {
                                    if (string.Compare(item_Pin_Dot_Attribute.Name, "X", System.StringComparison.OrdinalIgnoreCase) == 0) X = System.Convert.ToDouble(item_Pin_Dot_Attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                                    else if (string.Compare(item_Pin_Dot_Attribute.Name, "Y", System.StringComparison.OrdinalIgnoreCase) == 0) Y = System.Convert.ToDouble(item_Pin_Dot_Attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                                }
                                Core.IDot IDot = new Core.Dot(X, Y);
                                IDots.Add(IDot);
                            }
                        }
                        ICurve.PathDots = IDots;
                        GammaAdjustCurve.Curve = ICurve;
                        GammaAdjustSettings.GammaAdjustCurves.Add(GammaAdjustCurve);
                    }
                }
                // Settings is assigned only after every curve has parsed, so a failure partway
                // through the file leaves the previous Settings untouched.
                this.Settings = GammaAdjustSettings;
            }
            catch
            {
                // Any exception, such as a missing file, malformed XML or an unparsable number,
                // becomes a false result.
                return false;
            }

            return true;
        }

        public bool Save()
        {
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings
            {
                Indent = true,
                IndentChars = "    ",
            };

            // Exceptions from here on are not caught, so a failed write throws instead of
            // returning false.
            System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(this.FilePath, settings);

            writer.WriteStartElement("Project");
            writer.WriteAttributeString("version", this.FileFormatVersion.ToString("F2"));
            writer.WriteAttributeString("product", this.ProductName);
            writer.WriteAttributeString("productversion", this.ProductVersion);
            // Adds an xsi-prefixed attribute that names project.xsd as the schema location.
            writer.WriteStartAttribute("xsi", "noNamespaceSchemaLocation");
            writer.WriteString("project.xsd");
            writer.WriteEndAttribute(); ;

            writer.WriteStartElement("GammaAdjust");
            // When there are no Settings, the file still gets an empty GammaAdjust element.
            if (this.Settings != null)
            {
                foreach (Gui.ActionComponent.Dialog.GammaAdjustCurve GammaAdjustCurve in Settings.GammaAdjustCurves)
                {
                    writer.WriteStartElement("Pin");
                    writer.WriteAttributeString("Name", GammaAdjustCurve.Name);
                    writer.WriteAttributeString("Text", GammaAdjustCurve.Text);

                    for (int i = 0; i < GammaAdjustCurve.Curve.PathDots.Count; i++)
                    {
                        writer.WriteStartElement("Dot");
                        Core.IDot item = GammaAdjustCurve.Curve.PathDots[i];
                        writer.WriteAttributeString("X", GetValidValue(item.Abscissa).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        writer.WriteAttributeString("Y", GetValidValue(item.Ordinate).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        // End points are typed General and interior points Curve. With four dots
                        // the types are General, Curve, Curve, General, and a single dot is
                        // General.
                        if (i == 0 || i == GammaAdjustCurve.Curve.PathDots.Count - 1)
                            writer.WriteAttributeString("Type", "General");
                        else
                            writer.WriteAttributeString("Type", "Curve");
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();

            writer.Flush();
            writer.Close();

            // Returns true whenever no exception was thrown.
            return true;
        }

        public bool SaveAs(string filePath)
        {
            // The new path is kept, so later Save calls also write there.
            this.FilePath = filePath;
            return this.Save();
        }

        public Gui.ActionComponent.Dialog.GammaAdjustSettings Settings { get; set; }
    }
}
