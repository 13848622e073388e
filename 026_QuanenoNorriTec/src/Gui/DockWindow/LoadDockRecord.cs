/*
 * Rebuilds the docking layout inside DockContainer.mainControl, either from record.xml written by
 * DockRecord or, if that file is absent, from a fixed default arrangement. The constructor does
 * the work. It reads each child of the DockRecord root in order and turns it into a control
 * through the Get methods, which recurse for split containers and tab pages. DockControl and
 * CenterControl instances are not created here; they are taken from DockContainer.DockContents and
 * reparented, while split containers, splitters and tab controls are built new. Both paths end by
 * adding the nine DockContainer sensor controls after the layout.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Xml;

namespace Quaneno.NorriTec.Gui.DockWindow
{
    public class LoadDockRecord
    {
        public LoadDockRecord()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the document's external references such as a DTD are not fetched
            // while loading.
            xmlDoc.XmlResolver = null;
            if (File.Exists(Application.StartupPath + "//record.xml"))
            {
                xmlDoc.Load(Application.StartupPath + "//record.xml");
            }
            else
            {
                // The default path adds the sensors itself, so the constructor returns here to
                // avoid adding them twice.
                DefaultDockWindowStyle();
                return;
            }
            // The root element must be named DockRecord. Its children are processed in saved
            // order, and child names not listed in the switch are ignored.
            XmlNodeList nodeList = xmlDoc.SelectSingleNode("DockRecord").ChildNodes;
            for (int i = 0; i < nodeList.Count; i++)
            {
                switch (nodeList[i].Name)
                {
                    case "DockControl":
                        DockContainer.mainControl.Controls.Add(GetDockControl(nodeList[i]));
                        break;

                    case "CenterControl":
                        DockContainer.mainControl.Controls.Add(GetCenterControl(nodeList[i]));
                        break;

                    case "Splitter":
                        DockContainer.mainControl.Controls.Add(GetSplitter(nodeList[i]));
                        break;

                    case "SplitContainer":
                        DockContainer.mainControl.Controls.Add(GetSplitContainer(nodeList[i]));
                        break;

                    case "DockTabControl":
                        DockContainer.mainControl.Controls.Add(GetDockTabControl(nodeList[i]));
                        break;
                }
            }
            // The sensors go in after every restored control, so they end up at the back of
            // mainControl.Controls.
            DockContainer.mainControl.Controls.Add(DockContainer.topSensor);
            DockContainer.mainControl.Controls.Add(DockContainer.bottomSensor);
            DockContainer.mainControl.Controls.Add(DockContainer.leftSensor);
            DockContainer.mainControl.Controls.Add(DockContainer.rightSensor);
            DockContainer.mainControl.Controls.Add(DockContainer.localTopSensor);
            DockContainer.mainControl.Controls.Add(DockContainer.localBottomSensor);
            DockContainer.mainControl.Controls.Add(DockContainer.localLeftSensor);
            DockContainer.mainControl.Controls.Add(DockContainer.localRightSensor);
            DockContainer.mainControl.Controls.Add(DockContainer.localCenterSensor);
        }

        /// <summary>
        /// Rebuilds a split container and its two panels, recursing for nested SplitContainer
        /// elements; the child order matches RecordSplitContainer.
        /// </summary>
        public SplitContainer GetSplitContainer(XmlNode node)
        {
            SplitContainer split = new SplitContainer();
            split.Name = node.Attributes["Name"].Value;
            // Numbers are parsed with Convert.ToInt16, so "300" becomes 300. A value outside
            // -32768..32767 throws OverflowException, and non-numeric text throws FormatException.
            split.Size = new Size(Convert.ToInt16(node.Attributes["Width"].Value), Convert.ToInt16(node.Attributes["Height"].Value));
            split.Dock = StringToDockStyle(node.Attributes["Dock"].Value);
            split.Visible = StringToBool(node.Attributes["Visible"].Value);
            split.Orientation = StringToOrientation(node.Attributes["Orientation"].Value);
            split.SplitterDistance = Convert.ToInt16(node.Attributes["SplitterDistance"].Value);

            // Needs at least two child elements; ChildNodes[0] fills Panel1 and ChildNodes[1]
            // fills Panel2.
            if (node.ChildNodes[0].Name == "DockControl")
            {
                split.Panel1.Controls.Add(GetDockControl(node.ChildNodes[0]));
            }
            else if (node.ChildNodes[0].Name == "CenterControl")
            {
                split.Panel1.Controls.Add(GetCenterControl(node.ChildNodes[0]));
            }
            else if (node.ChildNodes[0].Name == "DockTabControl")
            {
                split.Panel1.Controls.Add(GetDockTabControl(node.ChildNodes[0]));
            }
            else if (node.ChildNodes[0].Name == "SplitContainer")
            {
                split.Panel1.Controls.Add(GetSplitContainer(node.ChildNodes[0]));
            }

            if (node.ChildNodes[1].Name == "DockControl")
            {
                split.Panel2.Controls.Add(GetDockControl(node.ChildNodes[1]));
            }
            else if (node.ChildNodes[1].Name == "CenterControl")
            {
                split.Panel2.Controls.Add(GetCenterControl(node.ChildNodes[1]));
            }
            else if (node.ChildNodes[1].Name == "DockTabControl")
            {
                split.Panel2.Controls.Add(GetDockTabControl(node.ChildNodes[1]));
            }
            else if (node.ChildNodes[1].Name == "SplitContainer")
            {
                split.Panel2.Controls.Add(GetSplitContainer(node.ChildNodes[1]));
            }
            return split;
        }
        /// <summary>
        /// The Name attribute is an index into DockContainer.DockContents: Name "2" reuses
        /// DockContents[2].DockControl and also updates that entry's InitialDock. The existing
        /// control is returned, so adding it to a new parent moves it there.
        /// </summary>
        public DockControl GetDockControl(XmlNode node)
        {
            DockControl dock = DockContainer.DockContents[Convert.ToInt16(node.Attributes["Name"].Value)].DockControl;

            DockContainer.DockContents[Convert.ToInt16(node.Attributes["Name"].Value)].InitialDock = StringToDockStyle(node.Attributes["InitialDock"].Value);

            dock.Name = node.Attributes["Name"].Value;
            // Both DefaultSize and Size take the saved width and height.
            dock.DefaultSize = new Size(Convert.ToInt16(node.Attributes["Width"].Value), Convert.ToInt16(node.Attributes["Height"].Value));
            dock.Size = new Size(Convert.ToInt16(node.Attributes["Width"].Value), Convert.ToInt16(node.Attributes["Height"].Value));
            dock.Dock = StringToDockStyle(node.Attributes["Dock"].Value);
            dock.Visible = StringToBool(node.Attributes["Visible"].Value);
            return dock;
        }
        /// <summary>
        /// Searches every DockContents entry for a control named "Center", keeping the last match
        /// and casting it to CenterControl. If there is no match, center stays null and setting
        /// Name throws NullReferenceException. Dock is always Fill because the record holds only
        /// the name.
        /// </summary>
        public CenterControl GetCenterControl(XmlNode node)
        {
            CenterControl center = null;
            for (int i = 0; i < DockContainer.DockContents.Count; i++)
            {
                if (DockContainer.DockContents[i].DockControl.Name == "Center")
                {
                    center = (CenterControl)DockContainer.DockContents[i].DockControl;
                }
            }
            center.Name = node.Attributes["Name"].Value;
            center.Dock = DockStyle.Fill;
            return center;
        }

        public Splitter GetSplitter(XmlNode node)
        {
            Splitter pane = new DockSplitter();
            pane.Name = node.Attributes["Name"].Value;
            pane.Dock = StringToDockStyle(node.Attributes["Dock"].Value);
            pane.Visible = StringToBool(node.Attributes["Visible"].Value);
            return pane;
        }

        /// <summary>
        /// Builds one TabPage per child element, in order. A DockControl child is looked up by
        /// index; any other element name is loaded as the center control.
        /// </summary>
        public DockTabControl GetDockTabControl(XmlNode node)
        {
            DockTabControl tabs = new DockTabControl();
            tabs.Name = node.Attributes["Name"].Value;
            tabs.Size = new Size(Convert.ToInt16(node.Attributes["Width"].Value), Convert.ToInt16(node.Attributes["Height"].Value));
            tabs.Dock = StringToDockStyle(node.Attributes["Dock"].Value);
            tabs.Visible = StringToBool(node.Attributes["Visible"].Value);

            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                TabPage page = new TabPage();

                if (node.ChildNodes[i].Name == "DockControl")
                {
                    page.Controls.Add(GetDockControl(node.ChildNodes[i]));
                    // The tab caption comes from the content object's Text, not from the saved
                    // record.
                    page.Text = ((DockControl)page.Controls[0]).content.Text;
                    // The hosted control is made visible whatever Visible value was saved for it.
                    page.Controls[0].Visible = true;
                }
                else
                {
                    // When a tab control hosts the center control, its tabs are placed on top.
                    tabs.Alignment = TabAlignment.Top;
                    page.Controls.Add(GetCenterControl(node.ChildNodes[i]));
                    page.Text = ((CenterControl)page.Controls[0]).content.Text;
                    page.Controls[0].Visible = true;
                }

                tabs.TabPages.Add(page);
            }
            return tabs;
        }

        /// <summary>
        /// "Vertical" and any unrecognised text both map to Vertical.
        /// </summary>
        public Orientation StringToOrientation(string s)
        {
            switch (s)
            {
                case "Horizontal":
                    return Orientation.Horizontal;

                case "Vertical":
                    return Orientation.Vertical;

                default:
                    return Orientation.Vertical;
            }
        }
        /// <summary>
        /// Accepts the names produced by DockStyle.ToString(); "None" and any unrecognised text
        /// return DockStyle.None.
        /// </summary>
        public DockStyle StringToDockStyle(string s)
        {
            switch (s)
            {
                case "Top":
                    return DockStyle.Top;

                case "Bottom":
                    return DockStyle.Bottom;

                case "Left":
                    return DockStyle.Left;

                case "Right":
                    return DockStyle.Right;

                case "Fill":
                    return DockStyle.Fill;

                default:
                    return DockStyle.None;
            }
        }
        /// <summary>
        /// Matches the "True" and "False" strings that bool.ToString() produces; any other text
        /// counts as true.
        /// </summary>
        public bool StringToBool(string s)
        {
            switch (s)
            {
                case "True":
                    return true;

                case "False":
                    return false;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Builds the layout used when there is no record file. Every entry whose InitialDock is
        /// Fill is added to mainControl, filled. DockContents entries 1 to 4 are then arranged in a
        /// left column of nested split containers, with a splitter beside it.
        /// </summary>
        private void DefaultDockWindowStyle()
        {            
            // Runs from the highest index down, so entries with Fill are added to mainControl in
            // reverse index order.
            for (int i = DockContainer.DockContents.Count - 1; i >= 0; i--)
            {
                if (DockContainer.DockContents[i].InitialDock == DockStyle.Fill)
                {
                    DockContainer.DockContents[i].DockControl.Dock = DockStyle.Fill;
                    DockContainer.mainControl.Controls.Add(DockContainer.DockContents[i].DockControl);
                }
            }
            // Needs at least five DockContents entries, and indices 1 to 4 have fixed roles. If
            // any of these had InitialDock Fill, adding it to a panel below moves it out of
            // mainControl again.
            DockControl Left = DockContainer.DockContents[1].DockControl;
            DockControl Right = DockContainer.DockContents[2].DockControl;
            DockControl LeftBottom = DockContainer.DockContents[3].DockControl;
            DockControl RightBottom = DockContainer.DockContents[4].DockControl;

            Left.Dock = DockStyle.Fill;
            Right.Dock = DockStyle.Fill;
            LeftBottom.Dock = DockStyle.Fill;
            RightBottom.Dock = DockStyle.Fill;

            // Horizontal orientation stacks each pair vertically. InnerBottom holds LeftBottom
            // over RightBottom, InnerCenter holds Right over InnerBottom, and InnerLeft holds Left
            // over InnerCenter.
            SplitContainer InnerBottom = new SplitContainer();
            InnerBottom.Dock = DockStyle.Fill;
            InnerBottom.Orientation = Orientation.Horizontal;
            InnerBottom.Panel1.Controls.Add(LeftBottom);
            InnerBottom.Panel2.Controls.Add(RightBottom);

            SplitContainer InnerCenter = new SplitContainer();
            InnerCenter.Dock = DockStyle.Fill;
            InnerCenter.Orientation = Orientation.Horizontal;
            InnerCenter.Panel1.Controls.Add(Right);
            InnerCenter.Panel2.Controls.Add(InnerBottom);

            SplitContainer InnerLeft = new SplitContainer();
            InnerLeft.Dock = DockStyle.Left;
            InnerLeft.Orientation = Orientation.Horizontal;
            InnerLeft.Panel1.Controls.Add(Left);
            InnerLeft.Panel2.Controls.Add(InnerCenter);
            // These names are what DockRecord saves for the column and its splitter when the
            // layout is next recorded.
            InnerLeft.Name = "0";
            InnerLeft.Width = 300;

            Splitter splitter = new Splitter();
            splitter.Dock = DockStyle.Left;
            splitter.Name = "Splitter0";

            // WinForms docks the last-added control first, so InnerLeft takes the left edge and
            // the splitter docks just to its right.
            DockContainer.mainControl.Controls.Add(splitter);
            DockContainer.mainControl.Controls.Add(InnerLeft);

            // The distances are set after the column has been added to mainControl, so the heights
            // reflect its docked size. For a column 800 pixels high, InnerLeft's distance is 800 /
            // 4 = 200, and integer division drops any remainder.
            InnerBottom.SplitterDistance = InnerBottom.Height / 2;
            InnerCenter.SplitterDistance = InnerCenter.Height / 3;
            InnerLeft.SplitterDistance = InnerLeft.Height / 4;

            // Same sensor sequence as the constructor, again added after the layout.
            DockContainer.mainControl.Controls.Add(DockContainer.topSensor);
            DockContainer.mainControl.Controls.Add(DockContainer.bottomSensor);
            DockContainer.mainControl.Controls.Add(DockContainer.leftSensor);
            DockContainer.mainControl.Controls.Add(DockContainer.rightSensor);
            DockContainer.mainControl.Controls.Add(DockContainer.localTopSensor);
            DockContainer.mainControl.Controls.Add(DockContainer.localBottomSensor);
            DockContainer.mainControl.Controls.Add(DockContainer.localLeftSensor);
            DockContainer.mainControl.Controls.Add(DockContainer.localRightSensor);
            DockContainer.mainControl.Controls.Add(DockContainer.localCenterSensor);
        }
    }
}
