/*
 * Refills the OKY selection combo boxes on the pins tab with numbered entries, depending on the
 * project's IC series and on whether Io5 is in normal mode. For each combo box that exists, it
 * asks GetOKYSelectSentencesCount for the sentence count of a named page and lists the numbers 1
 * through that count as strings. The shared field totalCount is overwritten by every lookup, so
 * after a refresh it holds the count of the last box filled. Combo boxes that are null are skipped
 * without error.
 */
using System.Windows.Forms;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Project;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    public partial class PinsTabPage : TabPage
    {
        /// <summary>
        /// Rebuilds the OKY combo boxes from the page counts. It can be called again at any time,
        /// because each box is cleared before it is refilled, so repeated calls do not pile up
        /// duplicate entries.
        /// </summary>
        private void RefreshOKYComboBoxContent()
        {
            // Normal mode fills only the first-page boxes (G1, from the *_Page0 counts). The other
            // branch also fills the second-page boxes (G2, from the *_Page1 counts).
            if (projectData.Settings.Io5.IsNormalMode)
            {
                switch (projectData.IcName)
                {
                    // For these series, nothing is touched, so any items already in the boxes stay
                    // as they are.
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:
                        break;

                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                        // The null check lets a layout that never created this combo box pass
                        // through without an exception.
                        if (G1OKYCombox != null)
                        {
                            // totalCount is a field, not a local variable, so this value replaces
                            // whatever an earlier box stored there.
                            totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                            G1OKYCombox.Items.Clear();
                            // Items run from 1 to the count as strings. For example, a count of 3
                            // gives "1", "2", "3", and a count of 0 or less leaves the box empty
                            // after Clear.
                            for (int i = 1; i <= totalCount; i++)
                            {
                                G1OKYCombox.Items.Add(i.ToString());
                            }
                        }
                        break;
                    // These series are handled exactly like NY1B005A/NY1B105A in normal mode: only
                    // G1OKYCombox is filled, from OKY_Page0.
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                        if (G1OKYCombox != null)
                        {
                            totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                            G1OKYCombox.Items.Clear();
                            for (int i = 1; i <= totalCount; i++)
                            {
                                G1OKYCombox.Items.Add(i.ToString());
                            }
                        }
                        break;

                    // EV has a second OKY list per page, so G1OKY2Combox is filled from the
                    // separate OKY2_Page0 count as well.
                    case IcSeries.EV:
                        if (G1OKYCombox != null)
                        {
                            totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                            G1OKYCombox.Items.Clear();
                            for (int i = 1; i <= totalCount; i++)
                            {
                                G1OKYCombox.Items.Add(i.ToString());
                            }
                        }
                        if (G1OKY2Combox != null)
                        {
                            totalCount = GetOKYSelectSentencesCount("OKY2_Page0");
                            G1OKY2Combox.Items.Clear();
                            for (int i = 1; i <= totalCount; i++)
                            {
                                G1OKY2Combox.Items.Add(i.ToString());
                            }
                        }
                        break;


                    // Series not listed here leave every combo box unchanged.
                    default:
                        break;
                }
            }
            else
            {
                // In this branch, the same series groups are matched, but each supported group
                // also fills the matching boxes for page 1.
                switch (projectData.IcName)
                {
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:
                        // As in normal mode, these series skip all OKY boxes.
                        break;
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                        if (G1OKYCombox != null)
                        {
                            totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                            G1OKYCombox.Items.Clear();
                            for (int i = 1; i <= totalCount; i++)
                            {
                                G1OKYCombox.Items.Add(i.ToString());
                            }
                        }
                        // The second-page box takes its count from OKY_Page1. Its list length can
                        // therefore differ from G1OKYCombox.
                        if (G2OKYCombox != null)
                        {
                            totalCount = GetOKYSelectSentencesCount("OKY_Page1");
                            G2OKYCombox.Items.Clear();
                            for (int i = 1; i <= totalCount; i++)
                            {
                                G2OKYCombox.Items.Add(i.ToString());
                            }
                        }
                        break;
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                        if (G1OKYCombox != null)
                        {
                            totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                            G1OKYCombox.Items.Clear();
                            for (int i = 1; i <= totalCount; i++)
                            {
                                G1OKYCombox.Items.Add(i.ToString());
                            }
                        }
                        if (G2OKYCombox != null)
                        {
                            totalCount = GetOKYSelectSentencesCount("OKY_Page1");
                            G2OKYCombox.Items.Clear();
                            for (int i = 1; i <= totalCount; i++)
                            {
                                G2OKYCombox.Items.Add(i.ToString());
                            }
                        }
                        break;

                    // EV fills up to four boxes: OKY and OKY2 for page 0 and for page 1, each
                    // checked for null on its own.
                    case IcSeries.EV:
                        if (G1OKYCombox != null)
                        {
                            totalCount = GetOKYSelectSentencesCount("OKY_Page0");
                            G1OKYCombox.Items.Clear();
                            for (int i = 1; i <= totalCount; i++)
                            {
                                G1OKYCombox.Items.Add(i.ToString());
                            }
                        }
                        if (G1OKY2Combox != null)
                        {
                            totalCount = GetOKYSelectSentencesCount("OKY2_Page0");
                            G1OKY2Combox.Items.Clear();
                            for (int i = 1; i <= totalCount; i++)
                            {
                                G1OKY2Combox.Items.Add(i.ToString());
                            }
                        }
                        if (G2OKYCombox != null)
                        {
                            totalCount = GetOKYSelectSentencesCount("OKY_Page1");
                            G2OKYCombox.Items.Clear();
                            for (int i = 1; i <= totalCount; i++)
                            {
                                G2OKYCombox.Items.Add(i.ToString());
                            }
                        }
                        // This is the last box filled for EV, so totalCount ends up holding the
                        // OKY2_Page1 count whenever G2OKY2Combox exists.
                        if (G2OKY2Combox != null)
                        {
                            totalCount = GetOKYSelectSentencesCount("OKY2_Page1");
                            G2OKY2Combox.Items.Clear();
                            for (int i = 1; i <= totalCount; i++)
                            {
                                G2OKY2Combox.Items.Add(i.ToString());
                            }
                        }
                        break;

                    // Unlisted series fall through without changing any box, in this branch as in
                    // normal mode.
                    default:
                        break;
                }
            }
        }

    }
}
