/*
 * Keeps a project's pin settings in step with combo boxes on a custom-painted tab page. Each combo
 * box handler walks projectData.Pins to the first script with a fixed name, then to its sentence
 * group whose name ends in _Page0 (G1 boxes) or _Page1 (G2 boxes), and writes the selection into
 * StartSentenceName and EndSentenceName. OKY and OKY2 boxes store a range that starts at "1"; IO1,
 * IO2 and POP boxes store one value as both start and end. ContentChanged fires when the stored
 * end value is about to change, and each handler ends by refreshing the opposite family of combo
 * boxes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Quaneno.Tools;

using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Project;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    public partial class PinsTabPage : TabPage
    {
        /// <summary>
        /// Created once in InitialComponent and reused by every OnPaint call to fill the whole
        /// page.
        /// </summary>
        private Brush backgroundColor;

        #region Project Data
        /// <summary>
        /// Every handler below reads IcName and Pins from this object and changes its sentence
        /// groups in place, with no null check, so it has to be set before any combo box raises an
        /// event.
        /// </summary>
        private IProject projectData;
        #endregion

        #region Controls
        //G1 Controls
        private Label G1OKYLabel = null;
        private Label G1OKY2Label = null;
        private ComboBox G1OKYCombox = null;
        private ComboBox G1OKY2Combox = null;
        private ComboBox G1IO1ComboBox = null;
        private ComboBox G1IO2ComboBox = null;
        private ComboBox G1POPCombobox = null;
        private RadioGroupBox G1OKYGroupBox = null;
        private RadioGroupBox G1OKY2GroupBox = null;
        private RadioGroupBox G1IO1GroupBox = null;
        private RadioGroupBox G1IO2GroupBox = null;
        private RadioGroupBox G1POPGroupBox = null;

        //G2 Controls
        private Label G2OKYLabel = null;
        private Label G2OKY2Label = null;
        private ComboBox G2OKYCombox = null;
        private ComboBox G2OKY2Combox = null;
        private ComboBox G2IO1ComboBox = null;
        private ComboBox G2IO2ComboBox = null;
        private ComboBox G2POPCombobox = null;
        private RadioGroupBox G2OKYGroupBox = null;
        private RadioGroupBox G2OKY2GroupBox = null;
        private RadioGroupBox G2IO1GroupBox = null;
        private RadioGroupBox G2IO2GroupBox = null;
        private RadioGroupBox G2POPGroupBox = null;

        //G3 Controls
        private RadioGroupBox FirstGroupBox = null;
        private RadioGroupBox SecondGroupBox = null;
        #endregion

        #region Events
        /// <summary>
        /// Raised with this as sender and null EventArgs, so subscribers must not read the args. A
        /// single handler run raises it at most once, and before the new value is stored, so a
        /// subscriber that reads the project during the event still sees the old EndSentenceName.
        /// </summary>
        public event EventHandler ContentChanged;
        #endregion

        #region Variables
        private int editedSentenceCount = -1;
        private int selectSentencesCount = -1;

        private int totalCount;
        private int sentencesMax;
        private Boolean limit;
        #endregion

        /// <summary>
        /// Turns on user painting with double buffering so that OnPaint alone draws the page, and
        /// ResizeRedraw repaints the whole page on every resize rather than only the newly exposed
        /// strip.
        /// </summary>
        public PinsTabPage()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            InitialComponent();
        }

        /// <summary>
        /// The font keeps its inherited size and only switches its family to Arial; Name and Text
        /// are both "Pins", so the tab header reads Pins.
        /// </summary>
        private void InitialComponent()
        {
            backgroundColor = new SolidBrush(SystemColors.Control);
            this.Font = new Font("Arial", this.Font.Size);
            this.Name = "Pins";
            this.Text = "Pins";
        }

        /// <summary>
        /// Left empty so the background is not erased in a separate step; OnPaint fills the whole
        /// page itself, and together with AllPaintingInWmPaint and double buffering this avoids a
        /// visible erase before each paint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Fills the full Width by Height rectangle rather than only the clip rectangle, then calls
        /// the base so Paint event subscribers draw on top of the filled background.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(backgroundColor, 0, 0, this.Width, this.Height);
            base.OnPaint(e);
        }


        /// <summary>
        /// Adds nothing to the base behaviour; repainting on resize comes from the ResizeRedraw
        /// style set in the constructor.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
        }

        /// <summary>
        /// Requests focus for the page when it is clicked; if that takes focus away from one of the
        /// combo boxes, the box's LostFocus handler writes its value into the project.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.Focus();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Controls.Clear detaches every child control without disposing it, and the control fields
        /// above keep their references.
        /// </summary>
        private void ClearAll()
        {
            this.Controls.Clear();
        }

        /// <summary>
        /// Stores the G1 OKY selection in OKY/OKY_Page0 as the range from sentence "1" to the
        /// selected item; choosing "5" leaves Start "1" and End "5". SelectedItem must be non-null
        /// here, since ToString is called on it directly; the empty box is handled in
        /// G1OKYCombox_LostFocus.
        /// </summary>
        private void G1OKYCombox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the first script named OKY is examined: the outer break leaves even when no
            // group in it matched. If no such script or group exists, nothing is written, but the
            // refresh at the end still runs.
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "OKY")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "OKY_Page0")
                        {
                            // The start is forced to "1" without any change check, so a different
                            // earlier start is overwritten silently; only a change of End raises
                            // ContentChanged.
                            sentenceGroup.StartSentenceName = "1";
                            // This comparison has to come before End is assigned below; after the
                            // assignment the two values would always be equal and the event would
                            // never fire.
                            if(sentenceGroup.EndSentenceName != G1OKYCombox.SelectedItem.ToString())
                            {
                                if (ContentChanged != null)
                                {
                                    ContentChanged(this, null);
                                }
                            }
                            sentenceGroup.EndSentenceName = G1OKYCombox.SelectedItem.ToString();

                            // Stops at the first group with the matching name; any later group
                            // with the same name is left as it was.
                            break;
                        }
                    }
                    break;
                }
            }

            // After an OKY edit the IO-side combo boxes are refreshed; the IO and POP handlers
            // refresh the OKY side in turn.
            RefreshIOComboBoxContent();        
        }

        /// <summary>
        /// Commits the box again when it loses focus, which also covers a cleared box. Because
        /// SelectedIndexChanged has usually stored the same value already, this pass normally finds
        /// End unchanged and raises no event.
        /// </summary>
        private void G1OKYCombox_LostFocus(object sender, EventArgs e)
        {
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "OKY")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "OKY_Page0")
                        {
                            sentenceGroup.StartSentenceName = "1";
                            // An empty selection is written as End "0", so the group reads Start
                            // "1", End "0". ContentChanged fires only when End was not already
                            // "0", so leaving an empty box a second time raises nothing.
                            if (G1OKYCombox.SelectedItem == null)
                            {
                                if(sentenceGroup.EndSentenceName != "0")
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.EndSentenceName = "0";
                            }
                            else
                            {
                                // With a selection, this branch does exactly what the
                                // SelectedIndexChanged handler does.
                                if (sentenceGroup.EndSentenceName != G1OKYCombox.SelectedItem.ToString())
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.EndSentenceName = G1OKYCombox.SelectedItem.ToString();
                            }
                            break;
                        }
                    }
                    break;
                }
            }

            RefreshIOComboBoxContent();
        }

        /// <summary>
        /// Same range logic as the G1 OKY handler, but for the OKY2 script and its OKY2_Page0
        /// group; selecting "3" stores Start "1", End "3".
        /// </summary>
        private void G1OKY2Combox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // As with OKY, the search stops at the first script named OKY2, whether or not
            // OKY2_Page0 is found in it.
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "OKY2")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "OKY2_Page0")
                        {
                            sentenceGroup.StartSentenceName = "1";
                            if (sentenceGroup.EndSentenceName != G1OKY2Combox.SelectedItem.ToString())
                            {
                                if (ContentChanged != null)
                                {
                                    ContentChanged(this, null);
                                }
                            }
                            sentenceGroup.EndSentenceName = G1OKY2Combox.SelectedItem.ToString();
                            break;
                        }
                    }
                    break;
                }
            }

            // The IO side is refreshed even when no matching script or group was found.
            RefreshIOComboBoxContent();
        }

        /// <summary>
        /// LostFocus counterpart for OKY2_Page0: a null selection stores End "0" while Start is
        /// still forced to "1".
        /// </summary>
        private void G1OKY2Combox_LostFocus(object sender, EventArgs e)
        {
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "OKY2")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "OKY2_Page0")
                        {
                            sentenceGroup.StartSentenceName = "1";
                            if (G1OKY2Combox.SelectedItem == null)
                            {
                                if (sentenceGroup.EndSentenceName != "0")
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.EndSentenceName = "0";
                            }
                            else
                            {
                                if (sentenceGroup.EndSentenceName != G1OKY2Combox.SelectedItem.ToString())
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.EndSentenceName = G1OKY2Combox.SelectedItem.ToString();
                            }
                            break;
                        }
                    }
                    break;
                }
            }

            RefreshIOComboBoxContent();
        }

        /// <summary>
        /// Stores one sentence as both Start and End, so the group covers exactly one entry;
        /// choosing "4" gives Start "4", End "4". Checking only End for a change is enough here,
        /// because Start and End are always written together with the same value.
        /// </summary>
        private void G1IO1ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            string scriptName = "";
            string sentenceGroupName = "";

            // On the NY1A003A and NY1A003B series the G1 IO1 box writes into OKY/OKY_Page0, the
            // same group the G1 OKY box writes. The last handler to run wins: after OKY picks "5"
            // the group is Start "1", End "5", and after IO1 picks "3" it becomes Start "3", End
            // "3".
            if (this.projectData.IcName == IcSeries.NY1A003A || this.projectData.IcName == IcSeries.NY1A003B)
            {
                scriptName = "OKY";
                sentenceGroupName = "OKY_Page0";
            }
            else 
            {
                scriptName = "IO1";
                sentenceGroupName = "IO1_Page0";
            }
               
            // Same search-and-break pattern as the OKY handlers, keyed by the script and group
            // names chosen above.
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == scriptName)
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == sentenceGroupName)
                        {                  
                            // Compared before the two assignments below, for the same reason as in
                            // the OKY handlers.
                            if (sentenceGroup.EndSentenceName != G1IO1ComboBox.SelectedItem.ToString())
                            {
                                if (ContentChanged != null)
                                {
                                    ContentChanged(this, null);
                                }
                            }

                            sentenceGroup.StartSentenceName = G1IO1ComboBox.SelectedItem.ToString();
                            sentenceGroup.EndSentenceName = G1IO1ComboBox.SelectedItem.ToString();

                            break;
                        }
                    }
                    break;
                }
            }

            // IO-side edits end by refreshing the OKY combo boxes.
            RefreshOKYComboBoxContent();
        }

        /// <summary>
        /// LostFocus counterpart with the same IC-series switch. An empty box clears the group to
        /// Start "0", End "0", unlike the OKY handlers, which leave Start "1", End "0".
        /// </summary>
        private void G1IO1ComboBox_LostFocus(object sender, EventArgs e)
        {
            string scriptName = "";
            string sentenceGroupName = "";

            // The switch is repeated here, so on a given IC both handlers for this box always
            // target the same group.
            if (this.projectData.IcName == IcSeries.NY1A003A || this.projectData.IcName == IcSeries.NY1A003B)
            {
                scriptName = "OKY";
                sentenceGroupName = "OKY_Page0";
            }
            else
            {
                scriptName = "IO1";
                sentenceGroupName = "IO1_Page0";
            }

            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == scriptName)
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == sentenceGroupName)
                        {
                            // Only End is compared with "0"; a group holding Start "2", End "0" is
                            // reset to Start "0" without raising ContentChanged.
                            if (G1IO1ComboBox.SelectedItem == null)
                            {
                                if (sentenceGroup.EndSentenceName != "0")
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.StartSentenceName = "0";
                                sentenceGroup.EndSentenceName = "0";
                            }
                            else
                            {
                                if (sentenceGroup.EndSentenceName != G1IO1ComboBox.SelectedItem.ToString())
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.StartSentenceName = G1IO1ComboBox.SelectedItem.ToString();
                                sentenceGroup.EndSentenceName = G1IO1ComboBox.SelectedItem.ToString();
                            }
                            break;
                        }
                    }
                    break;
                }
            }

            // The OKY side is refreshed whichever branch ran, including the cleared-box case.
            RefreshOKYComboBoxContent();
        }

        /// <summary>
        /// Single-value handler for IO2/IO2_Page0. No IC-series switch applies, so it always
        /// targets the IO2 script.
        /// </summary>
        private void G1IO2ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "IO2")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "IO2_Page0")
                        {
                            // The End comparison precedes both writes; choosing "2" when End is
                            // already "2" stores the same values and raises nothing.
                            if (sentenceGroup.EndSentenceName != G1IO2ComboBox.SelectedItem.ToString())
                            {
                                if (ContentChanged != null)
                                {
                                    ContentChanged(this, null);
                                }
                            }
                            sentenceGroup.StartSentenceName = G1IO2ComboBox.SelectedItem.ToString();
                            sentenceGroup.EndSentenceName = G1IO2ComboBox.SelectedItem.ToString();
                            break;
                        }
                    }
                    break;
                }
            }

            RefreshOKYComboBoxContent();
        }

        /// <summary>
        /// On focus loss an empty IO2 box resets both names to "0"; otherwise the selected value
        /// goes into both, as in the SelectedIndexChanged handler.
        /// </summary>
        private void G1IO2ComboBox_LostFocus(object sender, EventArgs e)
        {
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "IO2")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "IO2_Page0")
                        {
                            if (G1IO2ComboBox.SelectedItem == null)
                            {
                                if (sentenceGroup.EndSentenceName != "0")
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.StartSentenceName = "0";
                                sentenceGroup.EndSentenceName = "0";
                            }
                            else
                            {
                                if (sentenceGroup.EndSentenceName != G1IO2ComboBox.SelectedItem.ToString())
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.StartSentenceName = G1IO2ComboBox.SelectedItem.ToString();
                                sentenceGroup.EndSentenceName = G1IO2ComboBox.SelectedItem.ToString();
                            }

                            break;
                        }
                    }
                    break;
                }
            }

            RefreshOKYComboBoxContent();
        }

        /// <summary>
        /// POP single-value handler for POP_Page0: the selected item becomes both Start and End,
        /// and a change of End raises ContentChanged before the write.
        /// </summary>
        private void G1POPCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "POP")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "POP_Page0")
                        {
                            if (sentenceGroup.EndSentenceName != G1POPCombobox.SelectedItem.ToString())
                            {
                                if (ContentChanged != null)
                                {
                                    ContentChanged(this, null);
                                }
                            }

                            // Start and End receive the same string, so POP_Page0 always names a
                            // single sentence after this handler.
                            sentenceGroup.StartSentenceName = G1POPCombobox.SelectedItem.ToString();
                            sentenceGroup.EndSentenceName = G1POPCombobox.SelectedItem.ToString();                            
                            break;
                        }
                    }
                    break;
                }
            }

            RefreshOKYComboBoxContent();
        }

        /// <summary>
        /// LostFocus counterpart for POP_Page0, with the same "0"/"0" reset for an empty box.
        /// </summary>
        private void G1POPCombobox_LostFocus(object sender, EventArgs e)
        {
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "POP")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "POP_Page0")
                        {
                            // The null branch only raises ContentChanged when End was something
                            // other than "0" before the reset.
                            if (G1POPCombobox.SelectedItem == null)
                            {
                                if (sentenceGroup.EndSentenceName != "0")
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.StartSentenceName = "0";
                                sentenceGroup.EndSentenceName = "0";
                            }
                            else
                            {
                                if (sentenceGroup.EndSentenceName != G1POPCombobox.SelectedItem.ToString())
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.StartSentenceName = G1POPCombobox.SelectedItem.ToString();
                                sentenceGroup.EndSentenceName = G1POPCombobox.SelectedItem.ToString();
                            }

                            break;
                        }
                    }
                    break;
                }
            }

            RefreshOKYComboBoxContent();
        }

        /// <summary>
        /// Page1 twin of the G1 OKY handler: it writes OKY_Page1 in the same OKY script, so G1 and
        /// G2 boxes edit separate groups of one script. Picking "7" stores Start "1", End "7".
        /// </summary>
        private void G2OKYCombox_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "OKY")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "OKY_Page1")
                        {
                            sentenceGroup.StartSentenceName = "1";
                            if (sentenceGroup.EndSentenceName != G2OKYCombox.SelectedItem.ToString())
                            {
                                if (ContentChanged != null)
                                {
                                    ContentChanged(this, null);
                                }
                            }
                            sentenceGroup.EndSentenceName = G2OKYCombox.SelectedItem.ToString();

                            break;
                        }
                    }
                    break;
                }
            }

            RefreshIOComboBoxContent();        
        }

        /// <summary>
        /// LostFocus twin for OKY_Page1; an empty box leaves Start "1", End "0".
        /// </summary>
        private void G2OKYCombox_LostFocus(object sender, EventArgs e)
        {
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "OKY")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "OKY_Page1")
                        {
                            sentenceGroup.StartSentenceName = "1";
                            if (G2OKYCombox.SelectedItem == null)
                            {
                                if(sentenceGroup.EndSentenceName != "0")
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                    
                                sentenceGroup.EndSentenceName = "0";
                            }
                            else
                            {
                                if (sentenceGroup.EndSentenceName != G2OKYCombox.SelectedItem.ToString())
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.EndSentenceName = G2OKYCombox.SelectedItem.ToString();
                            }
                            break;
                        }
                    }
                    break;
                }
            }

            RefreshIOComboBoxContent();
        }

        /// <summary>
        /// Page1 twin of the G1 OKY2 handler, writing the range "1" to the selection into
        /// OKY2_Page1.
        /// </summary>
        private void G2OKY2Combox_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "OKY2")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "OKY2_Page1")
                        {
                            sentenceGroup.StartSentenceName = "1";
                            if (sentenceGroup.EndSentenceName != G2OKY2Combox.SelectedItem.ToString())
                            {
                                if (ContentChanged != null)
                                {
                                    ContentChanged(this, null);
                                }
                            }
                            sentenceGroup.EndSentenceName = G2OKY2Combox.SelectedItem.ToString();
                            break;
                        }
                    }
                    break;
                }
            }

            RefreshIOComboBoxContent();
        }

        /// <summary>
        /// LostFocus twin for OKY2_Page1, storing End "0" when nothing is selected.
        /// </summary>
        private void G2OKY2Combox_LostFocus(object sender, EventArgs e)
        {
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "OKY2")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "OKY2_Page1")
                        {
                            sentenceGroup.StartSentenceName = "1";
                            if (G2OKY2Combox.SelectedItem == null)
                            {
                                if (sentenceGroup.EndSentenceName != "0")
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.EndSentenceName = "0";
                            }
                            else
                            {
                                if (sentenceGroup.EndSentenceName != G2OKY2Combox.SelectedItem.ToString())
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.EndSentenceName = G2OKY2Combox.SelectedItem.ToString();
                            }
                            break;
                        }
                    }
                    break;
                }
            }

            RefreshIOComboBoxContent();
        }

        /// <summary>
        /// Unlike the G1 IO1 handler, this one has no IC-series switch and always writes
        /// IO1/IO1_Page1, whatever IcName holds.
        /// </summary>
        private void G2IO1ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "IO1")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "IO1_Page1")
                        {
                            if (sentenceGroup.EndSentenceName != G2IO1ComboBox.SelectedItem.ToString())
                            {
                                if (ContentChanged != null)
                                {
                                    ContentChanged(this, null);
                                }
                            }
                            sentenceGroup.StartSentenceName = G2IO1ComboBox.SelectedItem.ToString();
                            sentenceGroup.EndSentenceName = G2IO1ComboBox.SelectedItem.ToString();
                            break;
                        }
                    }
                    break;
                }
            }

            RefreshOKYComboBoxContent();
        }

        /// <summary>
        /// LostFocus twin for IO1_Page1: an empty box gives Start "0", End "0", and a selection is
        /// stored as both names.
        /// </summary>
        private void G2IO1ComboBox_LostFocus(object sender, EventArgs e)
        {
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "IO1")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "IO1_Page1")
                        {
                            if (G2IO1ComboBox.SelectedItem == null)
                            {
                                if (sentenceGroup.EndSentenceName != "0")
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.StartSentenceName = "0";
                                sentenceGroup.EndSentenceName = "0";
                            }
                            else
                            {
                                if (sentenceGroup.EndSentenceName != G2IO1ComboBox.SelectedItem.ToString())
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.StartSentenceName = G2IO1ComboBox.SelectedItem.ToString();
                                sentenceGroup.EndSentenceName = G2IO1ComboBox.SelectedItem.ToString();
                            }
                            break;
                        }
                    }
                    break;
                }
            }

            RefreshOKYComboBoxContent();
        }

        /// <summary>
        /// Single-value handler for IO2/IO2_Page1, the Page1 twin of the G1 IO2 handler.
        /// </summary>
        private void G2IO2ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "IO2")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "IO2_Page1")
                        {
                            if (sentenceGroup.EndSentenceName != G2IO2ComboBox.SelectedItem.ToString())
                            {
                                if (ContentChanged != null)
                                {
                                    ContentChanged(this, null);
                                }
                            }
                            sentenceGroup.StartSentenceName = G2IO2ComboBox.SelectedItem.ToString();
                            sentenceGroup.EndSentenceName = G2IO2ComboBox.SelectedItem.ToString();
                            break;
                        }
                    }
                    break;
                }
            }

            RefreshOKYComboBoxContent();
        }

        /// <summary>
        /// LostFocus twin for IO2_Page1, with the same reset to "0"/"0" for an empty box.
        /// </summary>
        private void G2IO2ComboBox_LostFocus(object sender, EventArgs e)
        {
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "IO2")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "IO2_Page1")
                        {
                            if (G2IO2ComboBox.SelectedItem == null)
                            {
                                if (sentenceGroup.EndSentenceName != "0")
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.StartSentenceName = "0";
                                sentenceGroup.EndSentenceName = "0";
                            }
                            else
                            {
                                if (sentenceGroup.EndSentenceName != G2IO2ComboBox.SelectedItem.ToString())
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.StartSentenceName = G2IO2ComboBox.SelectedItem.ToString();
                                sentenceGroup.EndSentenceName = G2IO2ComboBox.SelectedItem.ToString();
                            }

                            break;
                        }
                    }
                    break;
                }
            }

            RefreshOKYComboBoxContent();
        }

        /// <summary>
        /// Single-value handler for POP/POP_Page1; choosing "1" stores Start "1", End "1".
        /// </summary>
        private void G2POPCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "POP")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "POP_Page1")
                        {
                            if (sentenceGroup.EndSentenceName != G2POPCombobox.SelectedItem.ToString())
                            {
                                if (ContentChanged != null)
                                {
                                    ContentChanged(this, null);
                                }
                            }

                            sentenceGroup.StartSentenceName = G2POPCombobox.SelectedItem.ToString();
                            sentenceGroup.EndSentenceName = G2POPCombobox.SelectedItem.ToString();
                            break;
                        }
                    }
                    break;
                }
            }

            RefreshOKYComboBoxContent();
        }

        /// <summary>
        /// LostFocus twin for POP_Page1: it writes "0"/"0" when nothing is selected and otherwise
        /// repeats the SelectedIndexChanged logic.
        /// </summary>
        private void G2POPCombobox_LostFocus(object sender, EventArgs e)
        {
            foreach (IScript script in this.projectData.Pins)
            {
                if (script.Name == "POP")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Name == "POP_Page1")
                        {
                            if (G2POPCombobox.SelectedItem == null)
                            {
                                if (sentenceGroup.EndSentenceName != "0")
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.StartSentenceName = "0";
                                sentenceGroup.EndSentenceName = "0";
                            }
                            else
                            {
                                if (sentenceGroup.EndSentenceName != G2POPCombobox.SelectedItem.ToString())
                                {
                                    if (ContentChanged != null)
                                    {
                                        ContentChanged(this, null);
                                    }
                                }
                                sentenceGroup.StartSentenceName = G2POPCombobox.SelectedItem.ToString();
                                sentenceGroup.EndSentenceName = G2POPCombobox.SelectedItem.ToString();
                            }

                            break;
                        }
                    }
                    break;
                }
            }

            // As in every IO-side handler, the OKY boxes are refreshed last, after the project has
            // been updated.
            RefreshOKYComboBoxContent();
        }
    }
}
