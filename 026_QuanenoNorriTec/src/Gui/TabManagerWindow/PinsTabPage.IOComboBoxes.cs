/*
 * Fills the pin tab's IO selection combo boxes with the entries that suit the project's IC series
 * and its IO5 mode. It reads projectData.Settings.Io5.IsNormalMode and projectData.IcName, then
 * for each box picks a lookup key and passes it to GetIOSelectSentencesCount. Each box filled is
 * cleared first and then loaded with that call's results. When IsNormalMode is true, only the
 * group-one boxes (Page0 keys) are filled. When it is false, the group-two boxes (Page1 keys) may
 * be filled as well.
 */
using System.Windows.Forms;
using Quaneno.Bin.Core;
using Quaneno.Gui;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Project;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    public partial class PinsTabPage : TabPage
    {
        /// <summary>
        /// Call this after the IC series or the IO5 mode changes, so the box contents match them.
        /// Boxes that no case names keep whatever items they already held. The same is true for
        /// every box when IcName matches no case.
        /// </summary>
        private void RefreshIOComboBoxContent()
        {
            // Normal mode only touches group-one boxes with Page0 keys. Group-two boxes are left
            // as they were.
            if (projectData.Settings.Io5.IsNormalMode)
            {
                // An IcName outside these cases falls through the switch without clearing or
                // filling anything.
                switch (projectData.IcName)
                {
                    // These four series share one set of keys. Their IO1 box is loaded from the
                    // "OKY_Page0" key rather than "IO1_Page0", and G1IO2ComboBox is not touched.
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:
                        // Each box is null-checked on its own, so a box that does not exist is
                        // skipped while the others are still filled.
                        if (G1IO1ComboBox != null)
                        {
                            // Clearing first stops repeated refreshes from piling up duplicate
                            // entries. It also drops any selection that pointed at an old item.
                            G1IO1ComboBox.Items.Clear();
                            // Each element returned for the key is added as one item, in the order
                            // the call yields them.
                            foreach (var card in GetIOSelectSentencesCount("OKY_Page0")) G1IO1ComboBox.Items.Add(card);
                        }
                        if (G1POPCombobox != null)
                        {
                            G1POPCombobox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("POP_Page0")) G1POPCombobox.Items.Add(card);
                        }
                        break;
                    // This pair fills only the IO1 and POP boxes of group one. G1IO2ComboBox keeps
                    // its earlier contents.
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                        if (G1IO1ComboBox != null)
                        {
                            G1IO1ComboBox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("IO1_Page0")) G1IO1ComboBox.Items.Add(card);
                        }
                        if (G1POPCombobox != null)
                        {
                            G1POPCombobox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("POP_Page0")) G1POPCombobox.Items.Add(card);
                        }
                        break;
                    // These five series fill all three group-one boxes: IO1, IO2 and POP, each
                    // from its Page0 key.
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                        if (G1IO1ComboBox != null)
                        {
                            G1IO1ComboBox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("IO1_Page0")) G1IO1ComboBox.Items.Add(card);
                        }
                        if (G1IO2ComboBox != null)
                        {
                            G1IO2ComboBox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("IO2_Page0")) G1IO2ComboBox.Items.Add(card);
                        }
                        if (G1POPCombobox != null)
                        {
                            G1POPCombobox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("POP_Page0")) G1POPCombobox.Items.Add(card);
                        }
                        break;
                    // EV uses exactly the same keys and boxes as the five-series group above.
                    case IcSeries.EV:
                        if (G1IO1ComboBox != null)
                        {
                            G1IO1ComboBox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("IO1_Page0")) G1IO1ComboBox.Items.Add(card);
                        }
                        if (G1IO2ComboBox != null)
                        {
                            G1IO2ComboBox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("IO2_Page0")) G1IO2ComboBox.Items.Add(card);
                        }
                        if (G1POPCombobox != null)
                        {
                            G1POPCombobox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("POP_Page0")) G1POPCombobox.Items.Add(card);
                        }
                        break;
                }
            }
            else
            {
                // Outside normal mode, each series group fills the same group-one boxes as in
                // normal mode. Some groups also fill the matching group-two boxes from keys ending
                // in "_Page1".
                switch (projectData.IcName)
                {
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:
                        // For these four series the mode makes no difference. Only the two
                        // group-one boxes are refilled, and the group-two boxes keep whatever they
                        // held before.
                        if (G1IO1ComboBox != null)
                        {
                            G1IO1ComboBox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("OKY_Page0")) G1IO1ComboBox.Items.Add(card);
                        }
                        if (G1POPCombobox != null)
                        {
                            G1POPCombobox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("POP_Page0")) G1POPCombobox.Items.Add(card);
                        }
                        break;
                    // Example: for NY1B005A, G1IO1 gets IO1_Page0, G1POP gets POP_Page0, G2IO1
                    // gets IO1_Page1 and G2POP gets POP_Page1. Both IO2 boxes stay unchanged.
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                        if (G1IO1ComboBox != null)
                        {
                            G1IO1ComboBox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("IO1_Page0")) G1IO1ComboBox.Items.Add(card);
                        }
                        if (G1POPCombobox != null)
                        {
                            G1POPCombobox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("POP_Page0")) G1POPCombobox.Items.Add(card);
                        }
                        // Group-two boxes follow the same pattern as group one, with the page
                        // suffix changed from 0 to 1.
                        if (G2IO1ComboBox != null)
                        {
                            G2IO1ComboBox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("IO1_Page1")) G2IO1ComboBox.Items.Add(card);
                        }
                        if (G2POPCombobox != null)
                        {
                            G2POPCombobox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("POP_Page1")) G2POPCombobox.Items.Add(card);
                        }
                        break;
                    // This group refreshes all six boxes, three per group. No box is left holding
                    // stale items for these series.
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                        if (G1IO1ComboBox != null)
                        {
                            G1IO1ComboBox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("IO1_Page0")) G1IO1ComboBox.Items.Add(card);
                        }
                        if (G1IO2ComboBox != null)
                        {
                            G1IO2ComboBox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("IO2_Page0")) G1IO2ComboBox.Items.Add(card);
                        }
                        if (G1POPCombobox != null)
                        {
                            G1POPCombobox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("POP_Page0")) G1POPCombobox.Items.Add(card);
                        }
                        // The group-two IO1 box mirrors G1IO1ComboBox but reads the Page1 key.
                        if (G2IO1ComboBox != null)
                        {
                            G2IO1ComboBox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("IO1_Page1")) G2IO1ComboBox.Items.Add(card);
                        }
                        if (G2IO2ComboBox != null)
                        {
                            G2IO2ComboBox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("IO2_Page1")) G2IO2ComboBox.Items.Add(card);
                        }
                        if (G2POPCombobox != null)
                        {
                            G2POPCombobox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("POP_Page1")) G2POPCombobox.Items.Add(card);
                        }
                        break;
                    // EV again matches the five-series group, filling all six boxes with the same
                    // keys.
                    case IcSeries.EV:
                        if (G1IO1ComboBox != null)
                        {
                            G1IO1ComboBox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("IO1_Page0")) G1IO1ComboBox.Items.Add(card);
                        }
                        if (G1IO2ComboBox != null)
                        {
                            G1IO2ComboBox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("IO2_Page0")) G1IO2ComboBox.Items.Add(card);
                        }
                        if (G1POPCombobox != null)
                        {
                            G1POPCombobox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("POP_Page0")) G1POPCombobox.Items.Add(card);
                        }
                        if (G2IO1ComboBox != null)
                        {
                            G2IO1ComboBox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("IO1_Page1")) G2IO1ComboBox.Items.Add(card);
                        }
                        if (G2IO2ComboBox != null)
                        {
                            G2IO2ComboBox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("IO2_Page1")) G2IO2ComboBox.Items.Add(card);
                        }
                        // This is the last box filled for EV. After it the method returns with
                        // every existing box holding only entries from the current keys.
                        if (G2POPCombobox != null)
                        {
                            G2POPCombobox.Items.Clear();
                            foreach (var card in GetIOSelectSentencesCount("POP_Page1")) G2POPCombobox.Items.Add(card);
                        }
                        break;
                }
            }
        }
    }
}
