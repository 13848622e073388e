/*
 * Fills a sentences table for one page of the OKY or OKY2 pin, chosen by the page's Name, then
 * sets how many sentences the table may hold from the chip series, the Io5 mode and whether all
 * pins are output pins. LoadData is the entry point: it stores the project in the projectData
 * field, loads the table, keeps its current sentences, then lays out and refreshes the pin
 * settings. Each page case finds the pin by name, then the sentence group whose name equals the
 * page name, and loads only the first match.
 */
using System;
using System.Windows.Forms;
using Quaneno.Action;
using Quaneno.Action.Core;
using Quaneno.NorriTec.Core;
using static Quaneno.NorriTec.Core.ChipSpecification;
using Quaneno.NorriTec.Gui.SentencesTable;
using Quaneno.NorriTec.Project;
using Quaneno.NorriTec.Services.Project;


namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    public partial class SentencesTabPage : TabPage
    {
        #region Methods

        /// <summary>
        /// Both the parameter and the projectData field are read below; they refer to the same
        /// project only because LoadData assigns the field before calling this method.
        /// </summary>
        private void LoadSentecesTableData(IProject ProjectData)
        {
            string PageName = Name;

            // A Name matching none of the four cases loads nothing and leaves TableName unchanged,
            // but the limit below is still set.
            switch (PageName)
            {
                case "OKY_Page0":
                    // The four A-series chips listed here get the ny1A table name; every other
                    // chip, B, P, C and EV alike, gets the ny1B name.
                    if (ProjectData.IcName == IcSeries.NY1A003A || ProjectData.IcName == IcSeries.NY1A103A||ProjectData.IcName==IcSeries.NY1A003B
                        ||ProjectData.IcName==IcSeries.NY1A103B)
                    {
                        SentencesTable.TableName = ny1AOKYPinText;
                    } else
                    {
                        SentencesTable.TableName = ny1BOKYPinText;
                    }
                    

                    // The inner break stops at the first group with the page's name and the outer
                    // break stops after the first pin named OKY, so later duplicates are ignored.
                    // If no pin or group matches, the table keeps whatever it held.
                    foreach (IScript Pin in projectData.Pins)
                    {
                        if (Pin.Name == "OKY")
                        {
                            foreach (ISentenceGroup item in Pin.SentenceGroup)
                            {
                                if (item.Name == "OKY_Page0")
                                {
                                    SentencesTable.LoadData(item.Sentences, ProjectServices.GetOutputPins());
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    break;
                case "OKY_Page1":
                    SentencesTable.TableName = ny1BOKYPinText;
                    foreach (IScript Pin in projectData.Pins)
                    {
                        if (Pin.Name == "OKY")
                        {
                            foreach (ISentenceGroup item in Pin.SentenceGroup)
                            {
                                if (item.Name == "OKY_Page1")
                                {
                                    // Page 1 is loaded only when Io5 is not in normal mode; in
                                    // normal mode the loop is left without calling LoadData.
                                    if (projectData.Settings.Io5.IsNormalMode)
                                    {
                                        break;
                                    }
                                    SentencesTable.LoadData(item.Sentences, ProjectServices.GetOutputPins());
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    break;
                case "OKY2_Page0":
                    SentencesTable.TableName = "OKY2";
                    // The count comes from ProjectServices.CurrentProject, not from the project
                    // passed in; with one pin or fewer the OKY2 pin is not looked for at all.
                    if (ProjectServices.CurrentProject.Pins.Count <= 1)
                    {
                        break;
                    }
                    foreach (IScript Pin in projectData.Pins)
                    {
                        if (Pin.Name == "OKY2")
                        {
                            foreach (ISentenceGroup item in Pin.SentenceGroup)
                            {
                                if (item.Name == "OKY2_Page0")
                                {
                                    SentencesTable.LoadData(item.Sentences, ProjectServices.GetOutputPins());
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    break;
                case "OKY2_Page1":
                    SentencesTable.TableName = "OKY2";
                    if (ProjectServices.CurrentProject.Pins.Count <= 1)
                    {
                        break;
                    }
                    foreach (IScript Pin in projectData.Pins)
                    {
                        if (Pin.Name == "OKY2")
                        {
                            foreach (ISentenceGroup item in Pin.SentenceGroup)
                            {
                                if (item.Name == "OKY2_Page1")
                                {
                                    if (projectData.Settings.Io5.IsNormalMode)
                                    {
                                        break;
                                    }
                                    SentencesTable.LoadData(item.Sentences, ProjectServices.GetOutputPins());
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    break;
            }

            #region SentencesTable.SentencesLimit

            #region If Project is SmallGroup mode

            // When IsNormalMode is true every listed chip gets the full SentenceNumber; when it is
            // false the B, P, C and EV chips get half of it. The A chips get the full count in
            // both modes, and a chip not listed gets no limit.
            if (ProjectData.Settings.Io5.IsNormalMode)
            {
                switch (ProjectData.IcName)
                {
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:

                        SentencesTable.SentencesLimit = ChipInfo.Table.SentenceNumber;
                        break;

                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:

                        // If all pins are output pins no limit is assigned, so the table keeps
                        // whatever limit it already had.
                        if (!ProjectServices.IsAllOutputPins())
                        {
                            SentencesTable.SentencesLimit = ChipInfo.Table.SentenceNumber;
                        }
                        break;

                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:

                        if (!ProjectServices.IsAllOutputPins())
                        {
                            SentencesTable.SentencesLimit = ChipInfo.Table.SentenceNumber;
                        }
                        break;

                    case IcSeries.EV:

                        if (!ProjectServices.IsAllOutputPins())
                        {
                            SentencesTable.SentencesLimit = ChipInfo.Table.SentenceNumber;
                        }

                        break;
                }
            }

            #endregion

            #region If Project is normal mode

            else
            {
                switch (ProjectData.IcName)
                {
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:

                        SentencesTable.SentencesLimit = ChipInfo.Table.SentenceNumber;
                        break;

                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:

                        if (!ProjectServices.IsAllOutputPins())
                        {
                            // Integer division rounds down: a SentenceNumber of 64 gives 32, and
                            // 63 gives 31.
                            SentencesTable.SentencesLimit = ChipInfo.Table.SentenceNumber/2;
                        }
                        break;

                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:

                        if (!ProjectServices.IsAllOutputPins())
                        {
                            SentencesTable.SentencesLimit = ChipInfo.Table.SentenceNumber/2;
                        }
                        break;

                    case IcSeries.EV:

                        if (!ProjectServices.IsAllOutputPins())
                        {
                            SentencesTable.SentencesLimit = ChipInfo.Table.SentenceNumber/2;
                        }

                        break;
                }
            }

            #endregion

            #endregion
        }

        public void LoadData(IProject ProjectData)
        {
            projectData = ProjectData;
            LoadSentecesTableData(ProjectData);

            // Read after the table is loaded, so currentSentences holds the sentences just loaded
            // for this page.
            if (SentencesTable != null)
                currentSentences = SentencesTable.GetCurrentSentences();
            InitialPinSettingLayout(ProjectData);
            RefreshPinsSetting(ProjectData);
        }

        public void RefreshPinsSentenceSetting()
        {
            // Uses the project stored by the last LoadData; before any LoadData call it passes
            // null.
            RefreshPinsSetting(projectData);
        }

        public void ClearAll()
        {
            SentencesTable.RemoveAll();
        }

        public void CheckMuteMaxLength(double MuteMaxLength)
        {
            SentencesTable.CheckMuteMaxLength(MuteMaxLength);
        }

        #endregion
    }
}
