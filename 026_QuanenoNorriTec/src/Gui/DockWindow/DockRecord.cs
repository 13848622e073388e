/*
 * Saves the current docking layout of DockContainer.mainControl to record.xml in the application's
 * startup folder, and LoadDockRecord reads that file back. The constructor does all the work: it
 * walks the top-level controls in collection order and appends one element per recognised control
 * under a DockRecord root. Split containers and tab controls recurse into the Record methods for
 * their children, so the XML mirrors the control tree. Every element must be created from the same
 * xmlDoc, which is why the Record methods are instance methods that share it.
 */
using System.Windows.Forms;
using System.Xml;

namespace Quaneno.NorriTec.Gui.DockWindow
{
    public class DockRecord
    {
        /// <summary>
        /// Owner document for every node the Record methods create; nodes made from another
        /// XmlDocument could not be appended here.
        /// </summary>
        XmlDocument xmlDoc;
        XmlElement rootElement;
        /// <summary>
        /// Scratch fields reused by RecordSplitter, RecordDockControl and RecordCenterControl. Each
        /// call creates a fresh element and returns it before any other call overwrites the field,
        /// so callers still receive distinct elements.
        /// </summary>
        XmlElement xmlElement;
        XmlAttribute xmlAttr;

        public DockRecord()
        {
            xmlDoc = new XmlDocument();
            rootElement = xmlDoc.CreateElement("DockRecord");
            xmlDoc.AppendChild(rootElement);
            // Elements are written in mainControl.Controls order, and LoadDockRecord adds controls
            // back in document order, so the restored collection keeps the same order and the same
            // docking sequence.
            for (int i = 0; i < DockContainer.mainControl.Controls.Count; i++)
            {
                // Matching is on the short runtime type name, so any control whose type is not
                // listed, including the sensors added after loading, produces no element.
                switch (DockContainer.mainControl.Controls[i].GetType().Name)
                {
                    case "DockControl":
                        rootElement.AppendChild(RecordDockControl((DockControl)DockContainer.mainControl.Controls[i]));
                        break;
                    case "CenterControl":
                        rootElement.AppendChild(RecordCenterControl((CenterControl)DockContainer.mainControl.Controls[i]));
                        break;
                    case "Splitter":
                    // DockSplitter derives from Splitter, so the cast succeeds; it is written as a
                    // plain "Splitter" element, and the loader rebuilds every Splitter element as
                    // a DockSplitter.
                    case "DockSplitter":
                        rootElement.AppendChild(RecordSplitter((Splitter)DockContainer.mainControl.Controls[i]));
                        break;
                    case "SplitContainer":
                        rootElement.AppendChild(RecordSplitContainer((SplitContainer)DockContainer.mainControl.Controls[i]));
                        break;
                    case "DockTabControl":
                        rootElement.AppendChild(RecordDockTabControl((DockTabControl)DockContainer.mainControl.Controls[i]));
                        break;
                }
            }
            // Overwrites any earlier record file each time a DockRecord is constructed.
            xmlDoc.Save(Application.StartupPath + "//record.xml");
        }

        /// <summary>
        /// Writes size, dock, visibility, orientation and splitter distance, then one child per
        /// panel, Panel1 first and Panel2 second; GetSplitContainer depends on that order, reading
        /// ChildNodes[0] as Panel1 and ChildNodes[1] as Panel2. Only Controls[0] of each panel is
        /// recorded, and a panel with no controls makes the indexer throw.
        /// </summary>
        public XmlElement RecordSplitContainer(SplitContainer split)
        {
            XmlElement element = null;
            XmlAttribute attr = null;

            element = xmlDoc.CreateElement("SplitContainer");
            attr = xmlDoc.CreateAttribute("Name");
            attr.Value = split.Name;
            element.Attributes.Append(attr);
            attr = xmlDoc.CreateAttribute("Width");
            attr.Value = split.Width.ToString();
            element.Attributes.Append(attr);
            attr = xmlDoc.CreateAttribute("Height");
            attr.Value = split.Height.ToString();
            element.Attributes.Append(attr);
            attr = xmlDoc.CreateAttribute("Dock");
            attr.Value = split.Dock.ToString();
            element.Attributes.Append(attr);
            attr = xmlDoc.CreateAttribute("Visible");
            attr.Value = split.Visible.ToString();
            element.Attributes.Append(attr);
            attr = xmlDoc.CreateAttribute("Orientation");
            attr.Value = split.Orientation.ToString();
            element.Attributes.Append(attr);
            attr = xmlDoc.CreateAttribute("SplitterDistance");
            attr.Value = split.SplitterDistance.ToString();
            element.Attributes.Append(attr);

            // If the panel's first control matches none of these names, no child element is
            // written for this panel.
            if (split.Panel1.Controls[0].GetType().Name == "DockControl")
            {
                element.AppendChild(RecordDockControl((DockControl)split.Panel1.Controls[0]));
            }
            else if (split.Panel1.Controls[0].GetType().Name == "CenterControl")
            {
                element.AppendChild(RecordCenterControl((CenterControl)split.Panel1.Controls[0]));
            }
            else if (split.Panel1.Controls[0].GetType().Name == "SplitContainer")
            {
                element.AppendChild(RecordSplitContainer((SplitContainer)split.Panel1.Controls[0]));
            }
            else if (split.Panel1.Controls[0].GetType().Name == "DockTabControl")
            {
                element.AppendChild(RecordDockTabControl((DockTabControl)split.Panel1.Controls[0]));
            }

            if (split.Panel2.Controls[0].GetType().Name == "DockControl")
            {
                element.AppendChild(RecordDockControl((DockControl)split.Panel2.Controls[0]));
            }
            else if (split.Panel2.Controls[0].GetType().Name == "CenterControl")
            {
                element.AppendChild(RecordCenterControl((CenterControl)split.Panel2.Controls[0]));
            }
            else if (split.Panel2.Controls[0].GetType().Name == "SplitContainer")
            {
                element.AppendChild(RecordSplitContainer((SplitContainer)split.Panel2.Controls[0]));
            }
            else if (split.Panel2.Controls[0].GetType().Name == "DockTabControl")
            {
                element.AppendChild(RecordDockTabControl((DockTabControl)split.Panel2.Controls[0]));
            }

            return element;
        }

        public XmlElement RecordSplitter(Splitter split)
        {
            xmlElement = xmlDoc.CreateElement("Splitter");
            xmlAttr = xmlDoc.CreateAttribute("Name");
            xmlAttr.Value = split.Name;
            xmlElement.Attributes.Append(xmlAttr);
            xmlAttr = xmlDoc.CreateAttribute("Dock");
            xmlAttr.Value = split.Dock.ToString();
            xmlElement.Attributes.Append(xmlAttr);
            xmlAttr = xmlDoc.CreateAttribute("Visible");
            xmlAttr.Value = split.Visible.ToString();
            xmlElement.Attributes.Append(xmlAttr);

            return xmlElement;
        }

        /// <summary>
        /// The Name written here is what GetDockControl later parses as an index into
        /// DockContainer.DockContents, so the stored name must be that numeric index, for example
        /// "3".
        /// </summary>
        public XmlElement RecordDockControl(DockControl dockControl)
        {
            xmlElement = xmlDoc.CreateElement("DockControl");
            xmlAttr = xmlDoc.CreateAttribute("Name");
            xmlAttr.Value = dockControl.Name;
            xmlElement.Attributes.Append(xmlAttr);
            xmlAttr = xmlDoc.CreateAttribute("Width");
            xmlAttr.Value = dockControl.Width.ToString();
            xmlElement.Attributes.Append(xmlAttr);
            xmlAttr = xmlDoc.CreateAttribute("Height");
            xmlAttr.Value = dockControl.Height.ToString();
            xmlElement.Attributes.Append(xmlAttr);
            xmlAttr = xmlDoc.CreateAttribute("Dock");
            xmlAttr.Value = dockControl.Dock.ToString();
            xmlElement.Attributes.Append(xmlAttr);
            xmlAttr = xmlDoc.CreateAttribute("InitialDock");
            // InitialDock comes from the control's content object rather than from the control, so
            // both states are restored on load.
            xmlAttr.Value = dockControl.content.InitialDock.ToString();
            xmlElement.Attributes.Append(xmlAttr);
            xmlAttr = xmlDoc.CreateAttribute("Visible");
            xmlAttr.Value = dockControl.Visible.ToString();
            xmlElement.Attributes.Append(xmlAttr);
            return xmlElement;
        }

        /// <summary>
        /// Only the name is stored; GetCenterControl ignores any size or dock and always sets Dock
        /// to Fill.
        /// </summary>
        public XmlElement RecordCenterControl(CenterControl dockControl)
        {
            xmlElement = xmlDoc.CreateElement("CenterControl");
            xmlAttr = xmlDoc.CreateAttribute("Name");
            xmlAttr.Value = dockControl.Name;
            xmlElement.Attributes.Append(xmlAttr);

            return xmlElement;
        }

        /// <summary>
        /// Writes one child per tab page in page order. A page is classified by the Name of its
        /// first control: "Center" is recorded as a CenterControl, and any other name is cast to
        /// DockControl.
        /// </summary>
        public XmlElement RecordDockTabControl(DockTabControl tabs)
        {
            XmlElement element = null;
            XmlAttribute attr = null;

            element = xmlDoc.CreateElement("DockTabControl");
            attr = xmlDoc.CreateAttribute("Name");
            attr.Value = tabs.Name;
            element.Attributes.Append(attr);
            attr = xmlDoc.CreateAttribute("Width");
            attr.Value = tabs.Width.ToString();
            element.Attributes.Append(attr);
            attr = xmlDoc.CreateAttribute("Height");
            attr.Value = tabs.Height.ToString();
            element.Attributes.Append(attr);
            attr = xmlDoc.CreateAttribute("Dock");
            attr.Value = tabs.Dock.ToString();
            element.Attributes.Append(attr);
            attr = xmlDoc.CreateAttribute("Visible");
            attr.Value = tabs.Visible.ToString();
            element.Attributes.Append(attr);

            for (int i = 0; i < tabs.TabPages.Count; i++)
            {
                if (tabs.TabPages[i].Controls[0].Name == "Center")
                {
                    element.AppendChild(RecordCenterControl((CenterControl)tabs.TabPages[i].Controls[0]));
                }
                else
                {
                    element.AppendChild(RecordDockControl((DockControl)tabs.TabPages[i].Controls[0]));
                }
            }

            return element;
        }
    }
}
