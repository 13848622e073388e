/*
 * Builds and maintains a tabbed workspace with fixed information, option and section-design pages,
 * plus sentence pages that are created, shown, hidden and reordered to suit the current project's
 * IC series and its Io5 mode. Static ProjectServices events drive every change. Loading a project,
 * changing the IC series or stitching modes rebuilds the sentence pages, trims oversized sentence
 * groups, applies step and sentence limits and editability, then pushes the maximum mute length to
 * each page. Sentence page fields are created lazily and kept across projects, and pages are found
 * either by field reference or by Name strings such as "OKY_Page0". Events from child pages are
 * re-raised from this control, except that content changes are dropped while the option page is
 * being selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaneno.NorriTec.Services.Project;
using System.Drawing;
using System.Reflection;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Project;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    /// <summary>
    /// The constructor subscribes to static ProjectServices events, so an instance responds to
    /// project loads, closes and setting changes for as long as those subscriptions exist, whether
    /// or not it is visible.
    /// </summary>
    public class TabManagerControl:TabControl
    {
        /// <summary>
        /// Icons are added to this list in CreateImages in a fixed order, so indexes 0 to 3 mean
        /// information, option, sentence and section. Each page chooses its icon by ImageIndex, so
        /// reordering the Add calls changes the icon of every page.
        /// </summary>
        private readonly ImageList images = new ImageList();
        /// <summary>
        /// Created once in InitialComponent and kept for the lifetime of the control; its edits
        /// reach ContentChanged through DoContentChanged.
        /// </summary>
        private InformationTabPage informationPage;
        /// <summary>
        /// Created once during construction; besides being a page, it is the type that OnSelecting
        /// watches to raise the isOptionPageSelected gate.
        /// </summary>
        private OptionTabPage optionPage;
        private SentenceTabPage sentencePage;
        /// <summary>
        /// Caption for the IO1 sentence page. It is also given to OKY_Page0 on NY1A003A and
        /// NY1A003B chips, so both cases show the same tab text.
        /// </summary>
        private readonly string io1Page0Name = "Sentence";
        /// <summary>
        /// Captions for the OKY pages on chips other than EV. They are reassigned each time the
        /// pages are set up, because the same page objects can carry the EV captions from an
        /// earlier project.
        /// </summary>
        private readonly string okyPage0Name = "Sentence";
        private readonly string okyPage1Name = "Sentence (2nd Mode)";
        /// <summary>
        /// EV captions add the "OKY" prefix so these pages can be told apart from the OKY2 pages
        /// that EV shows beside them.
        /// </summary>
        private readonly string okyPage0NameForEV = "OKY Sentence";
        private readonly string okyPage1NameForEV = "OKY Sentence (2nd Mode)";
        /// <summary>
        /// OKY2 captions are assigned only when the OKY2 pages are first created; later setups
        /// leave the text unchanged.
        /// </summary>
        private readonly string oky2Page0Name = "OKY2 Sentence";
        private readonly string oky2Page1Name = "OKY2 Sentence (2nd Mode)";
        /// <summary>
        /// Lazily created sentence pages, one per pin and page number, identified by the Name
        /// values "OKY_Page0", "OKY_Page1", "OKY2_Page0", "OKY2_Page1" and "IO1_Page0". A field
        /// stays null until a chip and mode need it. Once created, the page is kept and reused:
        /// RestorePage and SortTabPages only take it out of TabPages. A null check therefore tests
        /// whether the page exists, while TabPages.Contains tests whether it is shown.
        /// </summary>
        private SentencesTabPage okyPage0;
        private SentencesTabPage okyPage1;
        private SentencesTabPage oky2Page0;
        private SentencesTabPage oky2Page1;
        private SentencesTabPage io1Page0;
        private readonly SentencesTabPage io1Page1;
        /// <summary>
        /// Pins page; ProjectServices_SectionUpdate reloads it only when it has been created.
        /// </summary>
        private PinsTabPage pinsPage;
        /// <summary>
        /// True only while ProjectServices_ProjectLoaded runs its rebuild steps, and set back to
        /// false after the last of them returns.
        /// </summary>
        private bool projectLoading;
        /// <summary>
        /// First set from ProjectServices.GetEmptyStepCount, then overwritten in
        /// LoadSentencesPageData with the chip's StepNumber divided by 1, 2 or 4 for the chip
        /// families it lists. For EV outside normal mode with a StepNumber of 128, it ends up as
        /// 32.
        /// </summary>
        private int emptyStepCount;
        /// <summary>
        /// Raised in OnSelecting when an OptionTabPage is about to be selected, and cleared in
        /// TabManagerControl_SelectedIndexChanged. Between those two events, DoContentChanged drops
        /// change notifications, so content events caused by the switch to the option page are not
        /// reported as edits.
        /// </summary>
        private bool isOptionPageSelected;

        /// <summary>
        /// These three events re-raise the DesignTabPage editor events with the original sender and
        /// arguments, so subscribers see the section editor as the source.
        /// </summary>
        public event EventHandler<Gui.SectionEditor.SectionEditorEventArgs> SelectedRangeChanged;
        public event EventHandler<Gui.SectionEditor.SectionEditorEventArgs> CurrentLocationChanged;
        public event EventHandler<Gui.SectionEditor.SectionEditorEventArgs> CursorLineOffsetChanged;
        /// <summary>
        /// Raised for edits on any page. Pages routed through DoContentChanged pass their own
        /// sender and arguments. The sentence and pins page handlers pass this control and null
        /// arguments instead, so subscribers must not rely on the EventArgs.
        /// </summary>
        public event EventHandler ContentChanged;
        public event EventHandler SelectedSectionChanged;
        /// <summary>
        /// Relayed from the section page when a multi-channel edit starts.
        /// </summary>
        public event EventHandler MultiChannelBeginEdit;
        /// <summary>
        /// Assigned once in CreateSectionPage during construction, so it is non-null after the
        /// constructor. The private setter prevents outside code from replacing the page whose
        /// events are wired here.
        /// </summary>
        public DesignTabPage SectionsPage
        {
            get;
            private set;
        }

        /// <summary>
        /// Write-only pass-through to the section manager's DataSize; if the section page is
        /// absent, the value is dropped and nothing is stored here.
        /// </summary>
        public long DataRomSize
        {
            set
            {
                if (SectionsPage != null)
                {
                    SectionsPage.SectionManager.DataSize = value;
                }
            }
        }

        /// <summary>
        /// Passes the dictionary reference straight to the section manager. A null SectionsPage
        /// drops the value silently, and nothing is kept locally for later.
        /// </summary>
        public Dictionary<string,long> SectionDataRomSize
        {
            set
            {
                if (SectionsPage != null)
                {
                    SectionsPage.SectionManager.SectionDataRomSizes=value;
                }
            }
        }
        
        /// <summary>
        /// Builds only the fixed pages and subscriptions. No sentence page exists until a project
        /// load, IC series change or mode stitch creates one.
        /// </summary>
        public TabManagerControl()
            : base()
        {
            InitialComponent();
        }

        /// <summary>
        /// Delegates to the option page and does nothing if it has not been created.
        /// </summary>
        internal void OpenInternalPage()
        {
            if (optionPage != null)
            {
                optionPage.OpenInternalPage();
            }
        }

        /// <summary>
        /// The icon list is attached first, then the information, option and section pages are
        /// added in that order, which sets their tab order. Sentence pages added later by the
        /// project handlers therefore always appear after these three.
        /// </summary>
        private void InitialComponent()
        {
            CreateImages();
            CreateInformationPage();
            CreateOptionPage();
            CreateSectionPage();

            // Selection changes refresh the newly shown sentence page and clear the option-page
            // gate; see TabManagerControl_SelectedIndexChanged.
            this.SelectedIndexChanged += new EventHandler(TabManagerControl_SelectedIndexChanged);
            // The following handlers subscribe to static ProjectServices events and read
            // ProjectServices.CurrentProject, so they assume a current project exists whenever the
            // events fire.
            ProjectServices.ProjectLoaded += new EventHandler<ProjectEventArgs>(ProjectServices_ProjectLoaded);
            ProjectServices.ProjectClosed += new EventHandler<ProjectEventArgs>(ProjectServices_ProjectClosed);
            ProjectServices.SentencesNumberChanged += new EventHandler<SentenceNumberEventArgs>(ProjectServices_SentenceIoChanged);
            ProjectServices.ModeStiched += new EventHandler<ProjectEventArgs>(DoModeStiched);
            ProjectServices.SectionUpdate += new EventHandler<ProjectEventArgs>(ProjectServices_SectionUpdate);
            ProjectServices.IcSeriesChanged += new EventHandler<ProjectEventArgs>(ProjectServices_IcSeriesChanged);
            ProjectServices.AllOutputPinsChanged += new EventHandler<AllOutputPinsChangeEventArgs>(ProjectServices_AllOutputPinsChanged) ;
            ProjectServices.TriggerFunctionChanged += new EventHandler<TriggerFunEventArgs> (ProjectServices_TriggerFunctionChanged);
            ProjectServices.ProjectSaving += new EventHandler<ProjectEventArgs>(ProjectServices_ProjectSaving);
            ProjectServices.SectionAdded += new EventHandler<SectionEventArgs>(ProjectServices_SectionAdded);
            ProjectServices.SectionRemoved += new EventHandler<SectionEventArgs>(ProjectServices_SectionRemoved);
            ProjectServices.SentenceUpdate += new EventHandler<ProjectEventArgs>(ProjectServices_SentenceUpdate);
        }

        /// <summary>
        /// Refreshes the pin sentence settings of every created sentence page. A page that exists
        /// but is not in TabPages is refreshed too, so it is up to date if it is shown again.
        /// </summary>
        void ProjectServices_SentenceUpdate(object sender, ProjectEventArgs e)
        {
            if (io1Page0 != null)
            {
                io1Page0.RefreshPinsSentenceSetting();
            }
            if (io1Page1 != null)
            {
                io1Page1.RefreshPinsSentenceSetting();
            }
            if (okyPage0 != null)
            {
                okyPage0.RefreshPinsSentenceSetting();
            }
            if (oky2Page0 != null)
            {
                oky2Page0.RefreshPinsSentenceSetting();
            }
            if (okyPage1 != null)
            {
                okyPage1.RefreshPinsSentenceSetting();
            }
            if (oky2Page1 != null)
            {
                oky2Page1.RefreshPinsSentenceSetting();
            }
        }

        /// <summary>
        /// Removes the section name from the sentence tables of the OKY and OKY2 pages only. A page
        /// must be both created and currently in TabPages, so hidden pages keep the name. IO1 pages
        /// are not updated here.
        /// </summary>
        void ProjectServices_SectionRemoved(object sender, SectionEventArgs e)
        {
            if (okyPage0 != null && TabPages.Contains(okyPage0))
            {
                okyPage0.SentencesTable.RemoveSectionName(e.Section);
            }
            if (okyPage1 != null && TabPages.Contains(okyPage1))
            {
                okyPage1.SentencesTable.RemoveSectionName(e.Section);
            }
            if (oky2Page0 != null && TabPages.Contains(oky2Page0))
            {
                oky2Page0.SentencesTable.RemoveSectionName(e.Section);
            }
            if (oky2Page1 != null && TabPages.Contains(oky2Page1))
            {
                oky2Page1.SentencesTable.RemoveSectionName(e.Section);
            }
        }

        /// <summary>
        /// Mirrors ProjectServices_SectionRemoved. Only visible OKY and OKY2 pages learn the new
        /// section name; a hidden page that is shown later relies on its LoadData to pick up the
        /// section list.
        /// </summary>
        void ProjectServices_SectionAdded(object sender, SectionEventArgs e)
        {
            if (okyPage0 != null && TabPages.Contains(okyPage0))
            {
                okyPage0.SentencesTable.AddSectionName(e.Section);
            }
            if (okyPage1 != null && TabPages.Contains(okyPage1))
            {
                okyPage1.SentencesTable.AddSectionName(e.Section);
            }
            if (oky2Page0 != null && TabPages.Contains(oky2Page0))
            {
                oky2Page0.SentencesTable.AddSectionName(e.Section);
            }
            if (oky2Page1 != null && TabPages.Contains(oky2Page1))
            {
                oky2Page1.SentencesTable.AddSectionName(e.Section);
            }
        }

        /// <summary>
        /// Before a save, each visible OKY or OKY2 table checks its data; hidden pages are skipped.
        /// What CheckDataInvalid does with invalid rows is up to the sentence table.
        /// </summary>
        void ProjectServices_ProjectSaving(object sender, ProjectEventArgs e)
        {
            if (okyPage0 != null && TabPages.Contains(okyPage0))
            {
                okyPage0.SentencesTable.CheckDataInvalid();
            }
            if (okyPage1 != null && TabPages.Contains(okyPage1))
            {
                okyPage1.SentencesTable.CheckDataInvalid();
            }
            if (oky2Page0 != null && TabPages.Contains(oky2Page0))
            {
                oky2Page0.SentencesTable.CheckDataInvalid();
            }
            if (oky2Page1 != null && TabPages.Contains(oky2Page1))
            {
                oky2Page1.SentencesTable.CheckDataInvalid();
            }
        }

        /// <summary>
        /// Updates the range label on the sentence pages when a trigger function changes. Changes
        /// to the OKY pin relabel the OKY pages and changes to the OKY2 pin relabel the OKY2 pages,
        /// for example "OKY " + text + " Range". Pages are found by Name, so only pages currently
        /// in TabPages are relabelled.
        /// </summary>
        void ProjectServices_TriggerFunctionChanged(object sender, TriggerFunEventArgs e)
        {
            if (e.PinName == PinNames.OKY)
            {
                foreach (TabPage tp in TabPages)
                {
                    // Pages with these Name values are created only as SentencesTabPage in this
                    // class, so the cast yields the page itself. OKY_Page1 is relabelled along
                    // with Page0.
                    if (tp.Name == "OKY_Page0" || tp.Name == "OKY_Page1")
                    {
                        (tp as SentencesTabPage).OKYGroupName = "OKY " + e.Text + " Range";
                    }
                }
            }
            else if (e.PinName == PinNames.OKY2)
            {
                foreach (TabPage tp in TabPages)
                {
                    // OKY2 pages use the separate OKY2GroupName property, so a change on one pin
                    // never overwrites the other pin's range label.
                    if (tp.Name == "OKY2_Page0" || tp.Name == "OKY2_Page1")
                    {
                        (tp as SentencesTabPage).OKY2GroupName = "OKY2 " + e.Text + " Range";
                    }
                }
            }
        }

        /// <summary>
        /// Trims sentence groups in the project data itself when every pin is an output; called
        /// from CheckAllPins(true) before the pages reload. In normal mode, the chip's Page0 group
        /// keeps only its first sentence. In the other mode, Page1 is handled too: IO1_Page1 is
        /// cleared entirely, while OKY_Page1 and OKY2_Page1 keep one sentence. An OKY_Page0 group
        /// of 5 sentences runs RemoveRange(1, 4) and is left with index 0. Chips not listed in the
        /// switch are left unchanged.
        /// </summary>
        private void CheckNoInputPin(IProject ProjectData)
        {
            if (ProjectData.Settings.Io5.IsNormalMode)
            {
                switch (ProjectData.IcName)
                {
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:
                        // Linear search by pin name. The breaks stop after the first matching pin
                        // and the first matching group, so a later pin or group with the same name
                        // is not touched.
                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "IO1")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "IO1_Page0")
                                    {
                                        if (sg.Sentences.Count > 1)
                                        {
                                            // RemoveRange(1, Count - 1) keeps only index 0. The
                                            // Count > 1 guard leaves empty and single-sentence
                                            // groups as they are, and also avoids a negative
                                            // count.
                                            sg.Sentences.RemoveRange(1, sg.Sentences.Count - 1);
                                        }
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                        break;
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "OKY")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "OKY_Page0")
                                    {
                                        if (sg.Sentences.Count > 1)
                                        {
                                            sg.Sentences.RemoveRange(1, sg.Sentences.Count - 1);
                                        }
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                       break;
                    // EV has both an OKY and an OKY2 pin, so two independent searches run, each
                    // trimming its own Page0 group.
                    case IcSeries.EV:
                       foreach (IScript pin in ProjectData.Pins)
                       {
                           if (pin.Name == "OKY")
                           {
                               foreach (ISentenceGroup sg in pin.SentenceGroup)
                               {
                                   if (sg.Name == "OKY_Page0")
                                   {
                                       if (sg.Sentences.Count > 1)
                                       {
                                           sg.Sentences.RemoveRange(1, sg.Sentences.Count - 1);
                                       }
                                       break;
                                   }
                               }
                               break;
                           }
                       }

                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "OKY2")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "OKY2_Page0")
                                    {
                                        if (sg.Sentences.Count > 1)
                                        {
                                            sg.Sentences.RemoveRange(1, sg.Sentences.Count - 1);
                                        }
                                        break;
                                    }
                                  
                                }
                                break;
                            }
                        }
                        break;
                }
            }
            else
            {
                // Outside normal mode each pin has a second page, so the inner loop does not break
                // after Page0. It stops only after handling Page1. A Page0 group that comes after
                // Page1 in the list is therefore not reached.
                switch (ProjectData.IcName)
                {
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:
                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "IO1")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "IO1_Page0")
                                    {
                                        if (sg.Sentences.Count > 1)
                                        {
                                            sg.Sentences.RemoveRange(1, sg.Sentences.Count - 1);
                                        }
                                    }
                                    else if (sg.Name == "IO1_Page1")
                                    {
                                        if (sg.Sentences.Count > 0)
                                        {
                                            // IO1_Page1 is emptied instead of trimmed to one. This
                                            // matches the SentencesLimit of 0 that CheckAllPins
                                            // gives io1Page1, while the OKY and OKY2 Page1 tables
                                            // get a limit of 1.
                                            sg.Sentences.Clear();
                                        }
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                        break;
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "OKY")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "OKY_Page0")
                                    {
                                        if (sg.Sentences.Count > 1)
                                        {
                                            sg.Sentences.RemoveRange(1, sg.Sentences.Count - 1);
                                        }
                                    }
                                    else if (sg.Name == "OKY_Page1")
                                    {
                                        // OKY_Page1 keeps its first sentence, the same as Page0,
                                        // matching the limit of one sentence per page that
                                        // CheckAllPins sets afterwards.
                                        if (sg.Sentences.Count > 1)
                                        {
                                            sg.Sentences.RemoveRange(1, sg.Sentences.Count - 1);
                                        }
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                        break;
                    // EV outside normal mode trims all four groups (OKY Page0 and Page1, OKY2
                    // Page0 and Page1), each down to one sentence.
                    case IcSeries.EV:
                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "OKY")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "OKY_Page0")
                                    {
                                        if (sg.Sentences.Count > 1)
                                        {
                                            sg.Sentences.RemoveRange(1, sg.Sentences.Count - 1);
                                        }
                                    }
                                    else if (sg.Name == "OKY_Page1")
                                    {
                                        if (sg.Sentences.Count > 1)
                                        {
                                            sg.Sentences.RemoveRange(1, sg.Sentences.Count - 1);
                                        }
                                        break;
                                    }
                                }
                                break;
                            }
                        }

                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "OKY2")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "OKY2_Page0")
                                    {
                                        if (sg.Sentences.Count > 1)
                                        {
                                            sg.Sentences.RemoveRange(1, sg.Sentences.Count - 1);
                                        }
                                    }
                                    else if (sg.Name == "OKY2_Page1")
                                    {
                                        if (sg.Sentences.Count > 1)
                                        {
                                            sg.Sentences.RemoveRange(1, sg.Sentences.Count - 1);
                                        }
                                        break;
                                    }   
                                }
                                break;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Loads four icons from resources embedded in the executing assembly;
        /// GetManifestResourceStream matches these names exactly, including case. The list is
        /// cleared first so a repeat call does not append duplicates and shift the indexes the
        /// pages use.
        /// </summary>
        private void CreateImages()
        {
            images.Images.Clear();
            images.Images.Add(new Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.TabManager.Info.ico")));
            images.Images.Add(new Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.TabManager.Option.ico")));
            images.Images.Add(new Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.TabManager.Sentence.ico")));
            images.Images.Add(new Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.NorriTec.Resources.TabManager.Section.ico")));
            this.ImageList = images;
        }

        /// <summary>
        /// Builds a single SentenceTabPage with the sentence icon and routes its edits through
        /// DoContentChanged, so they obey the option-page gate.
        /// </summary>
        private void CreateSenetencePage()
        {
            sentencePage = new SentenceTabPage();
            sentencePage.ImageIndex = 2;
            sentencePage.ContentChanged += new EventHandler(DoContentChanged);
            this.Controls.Add(sentencePage);
        }

        /// <summary>
        /// The section design page forwards five editor events through the relay methods below. Its
        /// content changes go through DoContentChanged like the other fixed pages. ImageIndex 3
        /// selects the section icon.
        /// </summary>
        private void CreateSectionPage()
        {
            SectionsPage = new DesignTabPage();
            SectionsPage.SelectedRangeChanged += new EventHandler<Gui.SectionEditor.SectionEditorEventArgs>(DoDesignPageSelectedRangeChanged);
            SectionsPage.CurrentLocationChanged += new EventHandler<Gui.SectionEditor.SectionEditorEventArgs>(DoDesignPageCurrentLocationChanged);
            SectionsPage.CursorLineOffsetChanged += new EventHandler<Gui.SectionEditor.SectionEditorEventArgs>(DoDesignPageCursorLineOffsetChanged);
            SectionsPage.SelectedSectionChanged += new EventHandler(DoSelectSectionChanged);
            SectionsPage.MultiChannelBeginEdit += new EventHandler(sectionsPage_MultiChannelBeginEdit);
            SectionsPage.ImageIndex = 3;
            SectionsPage.ContentChanged += new EventHandler(DoContentChanged);
            SectionsPage.LostFocus += new EventHandler(sectionsPage_LostFocus);
            this.Controls.Add(SectionsPage);
        }

        void sectionsPage_LostFocus(object sender, EventArgs e)
        {
           
        }

        

        /// <summary>
        /// The option page's content changes also go through DoContentChanged, which is where
        /// isOptionPageSelected suppresses them during selection.
        /// </summary>
        private void CreateOptionPage()
        {
            optionPage = new OptionTabPage();
            optionPage.ImageIndex = 1;
            optionPage.ContentChanged += new EventHandler(DoContentChanged);
            this.Controls.Add(optionPage);
        }

        /// <summary>
        /// The information page uses icon 0 and reports edits through the shared gated handler.
        /// </summary>
        private void CreateInformationPage()
        {
            informationPage = new InformationTabPage();  
            informationPage.ImageIndex = 0;
            informationPage.ContentChanged += new EventHandler(DoContentChanged);
            this.Controls.Add(informationPage);
        }

        private void CreateSentencesPage()
        {
        }

        /// <summary>
        /// Builds the pins page with ImageIndex 3, the same icon as the section page, and adds it
        /// as a control without wiring its ContentChanged.
        /// </summary>
        private void CreatePinsPage()
        {
            pinsPage = new PinsTabPage();
            pinsPage.ImageIndex = 3;
            this.Controls.Add(pinsPage);
        }

        /// <summary>
        /// Runs when modes are stitched. It removes pages the chip and mode no longer use, caps
        /// Page0 sentence counts for the non-normal mode, rebuilds and reloads the sentence pages,
        /// and then applies the maximum mute length. Unlike the load and IC-change handlers, it
        /// does not reload the section page or refresh emptyStepCount from ProjectServices first.
        /// </summary>
        private void DoModeStiched(object sender, Services.Project.ProjectEventArgs e)
        {
            RestorePage(e.Project);
            // Trimming runs before InitializeSentencesPage2 so the pages load groups that already
            // fit their new limits.
            CheckSentencesCount(e.Project);
            InitializeSentencesPage2(e.Project);
            // The mute length is read after the pages are rebuilt, so every page that now exists
            // receives it.
            double maxMuteLength = ProjectServices.GetMaxMuteLength();
            CheckMuteMaxLength(maxMuteLength);
        }

        /// <summary>
        /// Relays the section page's selection change with its sender; the event is not raised if
        /// nobody subscribed.
        /// </summary>
        private void DoSelectSectionChanged(object sender, EventArgs e)
        {
            if (SelectedSectionChanged != null)
            {
                SelectedSectionChanged.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Central gate for the fixed pages' edits. While the option page is being selected, the
        /// change is swallowed instead of forwarded, so subscribers never see it. At any other
        /// time, the original sender and arguments pass through unchanged.
        /// </summary>
        private void DoContentChanged(object sender, EventArgs e)
        {
            if (isOptionPageSelected == true)
            {
                return;
            }
            if (ContentChanged != null)
            {
                ContentChanged.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Plain relays from the section design page to this control's public events, keeping the
        /// editor's sender and SectionEditorEventArgs.
        /// </summary>
        private void DoDesignPageCursorLineOffsetChanged(object sender, Gui.SectionEditor.SectionEditorEventArgs e)
        {
            if (CursorLineOffsetChanged != null)
            {
                CursorLineOffsetChanged.Invoke(sender, e);
            }
        }

        private void sectionsPage_MultiChannelBeginEdit(object sender, EventArgs e)
        {
            if (MultiChannelBeginEdit != null)
            {
                MultiChannelBeginEdit.Invoke(sender, e);
            }
        }

        private void DoDesignPageCurrentLocationChanged(object sender, Gui.SectionEditor.SectionEditorEventArgs e)
        {
            if (CurrentLocationChanged != null)
            {
                CurrentLocationChanged.Invoke(sender, e);
            }
        }

        private void DoDesignPageSelectedRangeChanged(object sender, Gui.SectionEditor.SectionEditorEventArgs e)
        {
            if (SelectedRangeChanged != null)
            {
                SelectedRangeChanged.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Clears the option-page gate first, because SelectedIndexChanged follows OnSelecting and
        /// ends the window in which edits are suppressed. It then refreshes only the newly selected
        /// sentence page, so a page that was hidden while settings changed shows the current pin
        /// settings, and it returns after the first match. For the section design page, the current
        /// section is selected again by name so the manager's list matches its SelectedSection.
        /// </summary>
        private void TabManagerControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            isOptionPageSelected = false;
            if (SelectedTab == io1Page0)
            {
                io1Page0.RefreshPinsSentenceSetting();
                return;
            }
            if (SelectedTab == io1Page1)
            {
                io1Page1.RefreshPinsSentenceSetting();
                return;
            }
            if (SelectedTab == okyPage0)
            {
                okyPage0.RefreshPinsSentenceSetting();
                return;
            }
            if (SelectedTab == okyPage1)
            {
                okyPage1.RefreshPinsSentenceSetting();
                return;
            }
            if (SelectedTab == oky2Page0)
            {
                oky2Page0.RefreshPinsSentenceSetting();
                return;
            }
            if (SelectedTab == oky2Page1)
            {
                oky2Page1.RefreshPinsSentenceSetting();
                return;
            }
            if (SelectedTab == SectionsPage)
            {
                // A project with no sections leaves SelectedSection null, so there is nothing to
                // select again.
                if (this.SectionsPage.SectionManager.SelectedSection != null)
                {
                    this.SectionsPage.SectionManager.SetSelectedItem(this.SectionsPage.SectionManager.SelectedSection.Name);
                }
            }
        }

        /// <summary>
        /// Recomputes editability of every created sentence page after the sentence or IO setting
        /// changes. IO1 pages follow Io3.IsInput, and IO1_Page1 also loses its rows when Io3 is not
        /// an input. Elsewhere a page is editable when its own pin is an input or all pins are
        /// outputs. EV adds cross-pin rules: with OKY2 as input and OKY1 not, the OKY pages are
        /// emptied and locked. For example, if Oky1 IsInput is false and Oky2 IsInput is true,
        /// okyPage0 is cleared, while oky2Page0 is made editable unless the IsLowActive rule
        /// applies.
        /// </summary>
        private void ProjectServices_SentenceIoChanged(object sender, SentenceNumberEventArgs e)
        {
            if (io1Page0 != null)
            {
                if (ProjectServices.CurrentProject.Settings.Io3.IsInput == true)
                {
                    io1Page0.SentencesTable.Editable = true;
                }
                else
                {
                    io1Page0.SentencesTable.Editable = false;
                }
            }
            if (io1Page1 != null)
            {
                if (ProjectServices.CurrentProject.Settings.Io3.IsInput == true)
                {
                    io1Page1.SentencesTable.Editable = true;
                }
                else
                {
                    io1Page1.SentencesTable.RemoveAll();
                    io1Page1.SentencesTable.Editable = false;
                }
            }
            if (okyPage0 != null)
            {
                if (ProjectServices.CurrentProject.IcName == IcSeries.EV)
                {
                    // The branches are tested in order, so the clearing case takes priority. Even
                    // when all pins are outputs, an EV project whose OKY2 alone is an input gets
                    // an empty, locked OKY page.
                    if (ProjectServices.CurrentProject.Settings.Oky2OptionInfo.IsInput == true
                        && ProjectServices.CurrentProject.Settings.Oky1OptionInfo.IsInput == false)
                    {
                        okyPage0.SentencesTable.RemoveAll();
                        okyPage0.SentencesTable.Editable = false;
                    }
                    else
                        if (ProjectServices.CurrentProject.Settings.Oky1OptionInfo.IsInput == true
                        || ProjectServices.IsAllOutputPins() == true)
                    {
                        okyPage0.SentencesTable.Editable = true;
                    }
                    else
                    {
                        okyPage0.SentencesTable.Editable = false;
                    }
                }
                else
                {
                    // For chips other than EV, only the OKY pin's own input flag or the all-output
                    // state decides; OKY2 settings play no part.
                    if (ProjectServices.CurrentProject.Settings.Oky1OptionInfo.IsInput == true
                        || ProjectServices.IsAllOutputPins() == true)
                    {
                        okyPage0.SentencesTable.Editable = true;
                    }
                    else
                    {
                        okyPage0.SentencesTable.Editable = false;
                    }
                }
            }
            if (okyPage1 != null)
            {
                if (ProjectServices.CurrentProject.IcName == IcSeries.EV)
                {
                    if (ProjectServices.CurrentProject.Settings.Oky2OptionInfo.IsInput == true
                        && ProjectServices.CurrentProject.Settings.Oky1OptionInfo.IsInput == false)
                    {
                        okyPage1.SentencesTable.RemoveAll();
                        okyPage1.SentencesTable.Editable = false;
                    }
                    else
                        if (ProjectServices.CurrentProject.Settings.Oky1OptionInfo.IsInput == true
                        ||ProjectServices.IsAllOutputPins()==true)
                    {
                        okyPage1.SentencesTable.Editable = true;
                    }
                    else
                    {
                        okyPage1.SentencesTable.Editable = false;
                    }
                }
                else
                {
                    if (ProjectServices.CurrentProject.Settings.Oky1OptionInfo.IsInput == true
                        || ProjectServices.IsAllOutputPins() == true)
                    {
                        okyPage1.SentencesTable.Editable = true;
                    }
                    else
                    {
                        okyPage1.SentencesTable.Editable = false;
                    }
                }
            }
            if (oky2Page0 != null)
            {
                if (ProjectServices.CurrentProject.IcName == IcSeries.EV)
                {
                    // This mirrors the OKY rule: with OKY1 as input and OKY2 not, the OKY2 page is
                    // cleared and locked.
                    if (ProjectServices.CurrentProject.Settings.Oky1OptionInfo.IsInput == true
                        && ProjectServices.CurrentProject.Settings.Oky2OptionInfo.IsInput == false)
                    {
                        oky2Page0.SentencesTable.RemoveAll();
                        oky2Page0.SentencesTable.Editable = false;
                    }
                    else
                        if (ProjectServices.CurrentProject.Settings.Oky1OptionInfo.IsLowActive == true &&
                        ProjectServices.IsAllOutputPins() == true)
                    {
                        oky2Page0.SentencesTable.Editable = false;
                    }
                    else
                        if (ProjectServices.CurrentProject.Settings.Oky2OptionInfo.IsInput == true
                        ||ProjectServices.IsAllOutputPins()==true)
                    {
                        oky2Page0.SentencesTable.Editable = true;
                    }
                    else
                    {
                        oky2Page0.SentencesTable.Editable = false;
                    }
                }
                else
                {
                    if (ProjectServices.CurrentProject.Settings.Oky2OptionInfo.IsInput == true
                        || ProjectServices.IsAllOutputPins() == true)
                    {
                        oky2Page0.SentencesTable.Editable = true;
                    }
                    else
                    {
                        oky2Page0.SentencesTable.Editable = false;
                    }
                }
            }
            if (oky2Page1 != null)
            {
                if (ProjectServices.CurrentProject.IcName == IcSeries.EV)
                {
                    // The same three-step EV rule as oky2Page0, applied to the second-mode OKY2
                    // page.
                    if (ProjectServices.CurrentProject.Settings.Oky1OptionInfo.IsInput == true
                        && ProjectServices.CurrentProject.Settings.Oky2OptionInfo.IsInput == false)
                    {
                        oky2Page1.SentencesTable.RemoveAll();
                        oky2Page1.SentencesTable.Editable = false;
                    }
                    else
                        if (ProjectServices.CurrentProject.Settings.Oky1OptionInfo.IsLowActive == true &&
                        ProjectServices.IsAllOutputPins() == true)
                    {
                        oky2Page1.SentencesTable.Editable = false;
                    }
                    else
                        if (ProjectServices.CurrentProject.Settings.Oky2OptionInfo.IsInput == true
                        || ProjectServices.IsAllOutputPins() == true)
                    {
                        oky2Page1.SentencesTable.Editable = true;
                    }
                    else
                    {
                        oky2Page1.SentencesTable.Editable = false;
                    }
                }
                else
                {
                    if (ProjectServices.CurrentProject.Settings.Oky2OptionInfo.IsInput == true
                        || ProjectServices.IsAllOutputPins() == true)
                    {
                        oky2Page1.SentencesTable.Editable = true;
                    }
                    else
                    {
                        oky2Page1.SentencesTable.Editable = false;
                    }
                }
            }
        }

        /// <summary>
        /// Passes the new all-output flag straight to CheckAllPins, which trims data, reloads pages
        /// and resets their limits.
        /// </summary>
        private void ProjectServices_AllOutputPinsChanged(object sender, AllOutputPinsChangeEventArgs e)
        {
            CheckAllPins(e.IsAllOutputPins);
        }

        /// <summary>
        /// The flag is raised before base.OnSelecting so it is already set while the Selecting
        /// event and the page switch run. Selecting any other page leaves it as it was, and
        /// SelectedIndexChanged clears it.
        /// </summary>
        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            if (e.TabPage is OptionTabPage)
            {
                isOptionPageSelected = true;
            }
            base.OnSelecting(e);
        }

        /// <summary>
        /// Raises ContentChanged with this control as sender and null arguments. It does not go
        /// through DoContentChanged, so the option-page gate does not apply.
        /// </summary>
        private void pinsPage_ContentChanged(object sender, EventArgs e)
        {
            if (this.ContentChanged != null)
            {
                this.ContentChanged(this, null);
            }
        }

        /// <summary>
        /// IO1 edits are reported the same ungated way, with this control as sender.
        /// </summary>
        private void io1Page0_ContentChanged(object sender, EventArgs e)
        {
            if (this.ContentChanged != null)
            {
                this.ContentChanged(this, null);
            }
        }
     
        /// <summary>
        /// An edit on the second-mode OKY2 page refreshes oky2Page0 first, because its shown pin
        /// settings can depend on Page1's content, and then reports the change.
        /// </summary>
        private void oky2Page1_ContentChanged(object sender, EventArgs e)
        {
            if (oky2Page0 != null)
            {
                oky2Page0.RefreshPinsSentenceSetting();
            }
            if (this.ContentChanged != null)
            {
                this.ContentChanged(this, null);
            }
        }

        /// <summary>
        /// An OKY2 Page0 edit refreshes the OKY Page0 page before reporting, so the OKY page's pin
        /// settings reflect the OKY2 change.
        /// </summary>
        private void oky2Page0_ContentChanged(object sender, EventArgs e)
        {
            if (okyPage0 != null)
            {
                okyPage0.RefreshPinsSentenceSetting();
            }
            if (this.ContentChanged != null)
            {
                this.ContentChanged(this, null);
            }
        }

        /// <summary>
        /// OKY page edits refresh nothing else and only report the change, with null arguments.
        /// </summary>
        private void okyPage1_ContentChanged(object sender, EventArgs e)
        {
            if (this.ContentChanged != null)
            {
                this.ContentChanged(this, null);
            }
        }

        private void okyPage0_ContentChanged(object sender, EventArgs e)
        {
            if (this.ContentChanged != null)
            {
                this.ContentChanged(this, null);
            }
        }

        /// <summary>
        /// Applies only outside normal mode. It caps OKY_Page0, and for EV also OKY2_Page0, at half
        /// the chip's SentenceNumber, removing sentences from the end so the earliest ones survive.
        /// With a SentenceNumber of 31, integer division gives a cap of 15, and a 20-sentence group
        /// loses its last 5. NY1A chips, normal mode and Page1 groups are not trimmed here.
        /// </summary>
        private void CheckSentencesCount(IProject ProjectData)
        {
            if (ProjectData.Settings.Io5.IsNormalMode == false)
            {
                switch (ProjectData.IcName)
                {
                    // NY1A chips are deliberately left out; their sentence limit is the full
                    // SentenceNumber in both modes, as CheckAllPins shows.
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:
                        break;
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "OKY")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "OKY_Page0")
                                    {
                                        if (sg.Sentences.Count > (ChipSpecification.ChipInfo.Table.SentenceNumber / 2))
                                        {
                                            // The cap comes from ChipSpecification.ChipInfo, not
                                            // from ProjectData, so the chip specification must
                                            // already describe the project's chip when this runs.
                                            // A cap of 0 empties the group.
                                            while (sg.Sentences.Count > (ChipSpecification.ChipInfo.Table.SentenceNumber / 2))
                                            {
                                                sg.Sentences.RemoveAt(sg.Sentences.Count - 1);
                                            }
                                        }
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                        break;
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "OKY")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "OKY_Page0")
                                    {
                                        if (sg.Sentences.Count > (ChipSpecification.ChipInfo.Table.SentenceNumber / 2))
                                        {
                                            while (sg.Sentences.Count > (ChipSpecification.ChipInfo.Table.SentenceNumber / 2))
                                            {
                                                sg.Sentences.RemoveAt(sg.Sentences.Count - 1);
                                            }
                                        }
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                        break;
                    case IcSeries.EV:
                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "OKY")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "OKY_Page0")
                                    {
                                        if (sg.Sentences.Count > (ChipSpecification.ChipInfo.Table.SentenceNumber / 2))
                                        {
                                            while (sg.Sentences.Count > (ChipSpecification.ChipInfo.Table.SentenceNumber / 2))
                                            {
                                                sg.Sentences.RemoveAt(sg.Sentences.Count - 1);
                                            }
                                        }
                                        break;
                                    }
                                }
                                break;
                            }
                        }

                        // For EV the OKY2 pin is searched separately and capped with the same
                        // half-table limit.
                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "OKY2")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "OKY2_Page0")
                                    {
                                        if (sg.Sentences.Count > (ChipSpecification.ChipInfo.Table.SentenceNumber / 2))
                                        {
                                            while (sg.Sentences.Count > (ChipSpecification.ChipInfo.Table.SentenceNumber / 2))
                                            {
                                                sg.Sentences.RemoveAt(sg.Sentences.Count - 1);
                                            }
                                        }
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Labels every channel of every section with its pin text from ChipSpecification, then
        /// loads the section manager and editor, refreshes the preview and selects the first
        /// section. A channel whose name yields an empty pin text is passed to
        /// ExceptionHandle.ExceptionHandler.Throw(1) instead of being labelled. Labels are set
        /// before the pages load, so the editor shows them.
        /// </summary>
        private void InitializeSectionsPage(IProject ProjectData)
        {
            foreach (Quaneno.Action.Core.ISection s in ProjectData.Sections)
            {
                foreach (Quaneno.Action.Core.IChannel ch in s.Channels)
                {
                    string pinName = ChipSpecification.GetPinText(ch.Name);
                    if (pinName != string.Empty)
                    {
                        ch.Label = pinName;
                    }
                    else
                    {
                        ExceptionHandle.ExceptionHandler.Throw(1);
                    }
                }
            }
            if (this.SectionsPage != null)
            {
                // The manager loads first so RefreshPreview draws the new project's data; the
                // editor then receives the same section list.
                this.SectionsPage.SectionManager.LoadData(ProjectData);
                this.SectionsPage.SectionManager.RefreshPreview();
                this.SectionsPage.SectionEditor.LoadData(ProjectData.Sections);
                // Selecting index 0 needs at least one section; an empty project leaves the
                // selection as the manager set it.
                if (ProjectData != null&&ProjectData.Sections.Count>0)
                {
                    this.SectionsPage.SectionManager.SetSelectedItem(ProjectData.Sections[0].Name);
                }
            }
        }

        /// <summary>
        /// Builds sentence pages from the project's own pins and sentence groups instead of the
        /// chip pin list. For each chip family it finds the pin by name, and for each matching
        /// group it creates the page if needed, adds it to TabPages and loads the project into it.
        /// Normal mode builds only Page0 pages; the other mode also builds OKY and OKY2 Page1
        /// pages. Pages are added without a ContainPage check.
        /// </summary>
        private void InitializeSentencesPage(IProject ProjectData)
        {
            if (ProjectData.Settings.Io5.IsNormalMode == true)
            {
                switch (ProjectData.IcName)
                {
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:
                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "IO1")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "IO1_Page0")
                                    {
                                        if (io1Page0 == null)
                                        {
                                            io1Page0 = new SentencesTabPage();
                                            io1Page0.Name = "IO1_Page0";
                                            // In normal mode the IO1 caption is set only when the
                                            // page is created; the non-normal branch sets it every
                                            // time.
                                            io1Page0.Text = io1Page0Name;
                                            io1Page0.ImageIndex = 2;
                                            io1Page0.ContentChanged += new EventHandler(io1Page0_ContentChanged);
                                        }
                                        this.TabPages.Add(io1Page0);
                                        io1Page0.LoadData(ProjectData);
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                        break;
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "OKY")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "OKY_Page0")
                                    {
                                        if (okyPage0 == null)
                                        {
                                            okyPage0 = new SentencesTabPage();
                                            okyPage0.Name = "OKY_Page0";
                                            okyPage0.ImageIndex = 2;
                                            okyPage0.ContentChanged += new EventHandler(okyPage0_ContentChanged);
                                        }
                                        // The OKY caption is set on every call, outside the
                                        // creation block, because the same page object may carry
                                        // the EV caption from an earlier project.
                                        okyPage0.Text = okyPage0Name;
                                        this.TabPages.Add(okyPage0);
                                        okyPage0.LoadData(ProjectData);
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                        break;
                    case IcSeries.EV:
                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "OKY")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "OKY_Page0")
                                    {
                                        if (okyPage0 == null)
                                        {
                                            okyPage0 = new SentencesTabPage();
                                            okyPage0.Name = "OKY_Page0";
                                            okyPage0.ImageIndex = 2;
                                            okyPage0.ContentChanged += new EventHandler(okyPage0_ContentChanged);
                                        }
                                        // EV uses the prefixed caption so OKY and OKY2 pages can
                                        // be told apart.
                                        okyPage0.Text = okyPage0NameForEV;
                                        this.TabPages.Add(okyPage0);
                                        okyPage0.LoadData(ProjectData);
                                        break;
                                    }
                                }
                                break;
                            }
                        }

                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "OKY2")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "OKY2_Page0")
                                    {
                                        if (oky2Page0 == null)
                                        {
                                            oky2Page0 = new SentencesTabPage();
                                            oky2Page0.Name = "OKY2_Page0";
                                            oky2Page0.Text = oky2Page0Name;
                                            oky2Page0.ImageIndex = 2;
                                            oky2Page0.ContentChanged += new EventHandler(oky2Page0_ContentChanged);
                                        }
                                        this.TabPages.Add(oky2Page0);
                                        oky2Page0.LoadData(ProjectData);
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                        break;
                }
            }
            else
            {
                switch (ProjectData.IcName)
                {
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:
                        // Outside normal mode the IO1 branch still builds only IO1_Page0; no IO1
                        // second-mode page is created here.
                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "IO1")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "IO1_Page0")
                                    {
                                        if (io1Page0 == null)
                                        {
                                            io1Page0 = new SentencesTabPage();
                                            io1Page0.Name = "IO1_Page0";
                                            io1Page0.ImageIndex = 2;
                                            io1Page0.ContentChanged += new EventHandler(io1Page0_ContentChanged);
                                        }
                                        io1Page0.Text = io1Page0Name;
                                        this.TabPages.Add(io1Page0);
                                        io1Page0.LoadData(ProjectData);
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                        break;
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "OKY")
                            {
                                // No break after Page0, so the loop goes on to find OKY_Page1 in
                                // the same pin; the outer break ends the search after the OKY pin.
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "OKY_Page0")
                                    {
                                        if (okyPage0 == null)
                                        {
                                            okyPage0 = new SentencesTabPage();
                                            okyPage0.Name = "OKY_Page0";
                                            okyPage0.ImageIndex = 2;
                                            okyPage0.ContentChanged += new EventHandler(okyPage0_ContentChanged);
                                        }
                                        okyPage0.Text = okyPage0Name;
                                        this.TabPages.Add(okyPage0);
                                        okyPage0.LoadData(ProjectData);
                                    }
                                    else if (sg.Name == "OKY_Page1")
                                    {
                                        if (okyPage1 == null)
                                        {
                                            okyPage1 = new SentencesTabPage();
                                            okyPage1.Name = "OKY_Page1";
                                            okyPage1.ImageIndex = 2;
                                            okyPage1.ContentChanged += new EventHandler(okyPage1_ContentChanged);
                                        }
                                        okyPage1.Text = okyPage1Name;
                                        this.TabPages.Add(okyPage1);
                                        okyPage1.LoadData(ProjectData);
                                    }
                                }
                                break;
                            }
                        }
                        break;
                    case IcSeries.EV:
                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "OKY")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "OKY_Page0")
                                    {
                                        if (okyPage0 == null)
                                        {
                                            okyPage0 = new SentencesTabPage();
                                            okyPage0.Name = "OKY_Page0";
                                            okyPage0.ImageIndex = 2;
                                            okyPage0.ContentChanged += new EventHandler(okyPage0_ContentChanged);
                                        }
                                        okyPage0.Text = okyPage0NameForEV;
                                        this.TabPages.Add(okyPage0);
                                        okyPage0.LoadData(ProjectData);
                                    }
                                    else if (sg.Name == "OKY_Page1")
                                    {
                                        if (okyPage1 == null)
                                        {
                                            okyPage1 = new SentencesTabPage();
                                            okyPage1.Name = "OKY_Page1";
                                            okyPage1.ImageIndex = 2;
                                            okyPage1.ContentChanged += new EventHandler(okyPage1_ContentChanged);
                                        }
                                        okyPage1.Text = okyPage1NameForEV;
                                        this.TabPages.Add(okyPage1);
                                        okyPage1.LoadData(ProjectData);
                                    }
                                }
                                break;
                            }
                        }

                        // The OKY2 pin is searched separately after OKY, so its pages are added
                        // after the OKY pages.
                        foreach (IScript pin in ProjectData.Pins)
                        {
                            if (pin.Name == "OKY2")
                            {
                                foreach (ISentenceGroup sg in pin.SentenceGroup)
                                {
                                    if (sg.Name == "OKY2_Page0")
                                    {
                                        if (oky2Page0 == null)
                                        {
                                            oky2Page0 = new SentencesTabPage();
                                            oky2Page0.Name = "OKY2_Page0";
                                            oky2Page0.Text = oky2Page0Name;
                                            oky2Page0.ImageIndex = 2;
                                            oky2Page0.ContentChanged += new EventHandler(oky2Page0_ContentChanged);
                                        }
                                        this.TabPages.Add(oky2Page0);
                                        oky2Page0.LoadData(ProjectData);
                                    }
                                    else if (sg.Name == "OKY2_Page1")
                                    {
                                        if (oky2Page1 == null)
                                        {
                                            oky2Page1 = new SentencesTabPage();
                                            oky2Page1.Name = "OKY2_Page1";
                                            oky2Page1.Text = oky2Page1Name;
                                            oky2Page1.ImageIndex = 2;
                                            oky2Page1.ContentChanged += new EventHandler(oky2Page1_ContentChanged);
                                        }
                                        this.TabPages.Add(oky2Page1);
                                        oky2Page1.LoadData(ProjectData);
                                    }
                                }
                                break;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The main sentence-page rebuild, shared by project load, IC series change and mode
        /// stitch. It labels channels as InitializeSectionsPage does, makes sure the right pages
        /// exist, sets step limits and reloads their data, and sets editability from the input
        /// flags. CheckAllPins runs last, so its all-output trimming, sentence limits and
        /// editability override what the earlier steps set.
        /// </summary>
        private void InitializeSentencesPage2(IProject ProjectData)
        {
            foreach (Quaneno.Action.Core.ISection s in ProjectData.Sections)
            {
                foreach (Quaneno.Action.Core.IChannel ch in s.Channels)
                {
                    string pinName = ChipSpecification.GetPinText(ch.Name);
                    if (pinName != string.Empty)
                    {
                        ch.Label = pinName;
                    }
                    else
                    {
                        // An unmapped channel name is passed to the exception handler. Any channel
                        // that follows in the loop is reached only if Throw returns.
                        ExceptionHandle.ExceptionHandler.Throw(1);
                    }
                }
            }
            // Order matters: pages must exist before LoadSentencesPageData sets their StepsLimit,
            // and editability is set after loading so it applies to the loaded tables.
            InitializeSentencesPageContent(ProjectData);
            LoadSentencesPageData(ProjectData);
            CheckSentencesPageStatus(ProjectData);
            ProjectServices.GetOkyMaximumSentences();
            // The all-output state is read fresh from ProjectServices rather than passed in, so it
            // reflects the settings of the project just loaded.
            bool isAllOutputPins = ProjectServices.IsAllOutputPins();
            CheckAllPins(isAllOutputPins);
        }

        /// <summary>
        /// Linear search of TabPages by Name that stops at the first match; an empty collection
        /// returns false. It matches by Name, so another page object carrying the same name also
        /// counts as present.
        /// </summary>
        private bool ContainPage(string Name)
        {
            bool result = false;
            foreach(object page in this.TabPages)
            {
                if((page as TabPage).Name==Name)
                {
                    result=true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Makes sure the right sentence pages exist and are shown for the chip in
        /// ChipSpecification.ChipInfo, without loading data. RestorePage first hides pages the chip
        /// and mode do not use. NY1A003A and NY1A003B get one OKY_Page0 page captioned like IO1.
        /// Other chips get pages for each OKY-type pin in the chip's pin list: "OKY" gives
        /// OKY_Page0, and "OKY2" gives OKY2_Page0, each with a Page1 outside normal mode.
        /// SortTabPages then fixes the EV order.
        /// </summary>
        private void InitializeSentencesPageContent(IProject ProjectData)
        {
            RestorePage(ProjectData);
            // Only NY1A003A and NY1A003B take this branch; NY1A103A and NY1A103B go through the
            // pin list like the other chips.
            if (ChipSpecification.ChipInfo.Name == IcSeries.NY1A003A ||
                ChipSpecification.ChipInfo.Name == IcSeries.NY1A003B)
            {
                if (okyPage0 == null)
                {
                    okyPage0 = new SentencesTabPage();
                    okyPage0.Name = "OKY_Page0";
                    okyPage0.Text = io1Page0Name;
                    okyPage0.ImageIndex = 2;
                    okyPage0.ContentChanged += new EventHandler(okyPage0_ContentChanged);
                }
                // The caption is reset because this page object may still carry an OKY caption
                // from a previous chip.
                if (okyPage0.Text != io1Page0Name)
                {
                    okyPage0.Text = io1Page0Name;
                }
                // The check by Name stops a page that survived RestorePage from being added a
                // second time.
                if (ContainPage(okyPage0.Name) == false)
                {
                    this.TabPages.Add(okyPage0);
                }
            }
            else
            {
                foreach (Core.Data.Pin pin in ChipSpecification.ChipInfo.Io.Pins)
                {
                    // Only pins typed OKY produce pages; within them, the pin's Name chooses
                    // between the OKY and OKY2 page sets.
                    if (pin.Type == Core.Data.PinTypes.OKY)
                    {
                        if (pin.Name == "OKY")
                        {
                            if (okyPage0 == null)
                            {
                                okyPage0 = new SentencesTabPage();
                                okyPage0.Name = "OKY_Page0";
                                okyPage0.ImageIndex = 2;
                                okyPage0.ContentChanged += new EventHandler(okyPage0_ContentChanged);
                            }
                            if (ContainPage(okyPage0.Name) == false)
                            {
                                this.TabPages.Add(okyPage0);
                            }
                            // The caption is assigned after the page is added; EV gets the
                            // prefixed caption because it shows OKY2 pages too.
                            if (ChipSpecification.ChipInfo.Name != IcSeries.EV)
                            {
                                okyPage0.Text = okyPage0Name;
                            }
                            else
                            {
                                okyPage0.Text = okyPage0NameForEV;
                            }

                            if (ProjectData.Settings.Io5.IsNormalMode == false)
                            {
                                if (okyPage1 == null)
                                {
                                    okyPage1 = new SentencesTabPage();
                                    okyPage1.Name = "OKY_Page1";
                                    okyPage1.ImageIndex = 2;
                                    okyPage1.ContentChanged += new EventHandler(okyPage1_ContentChanged);
                                }
                                if (ContainPage(okyPage1.Name) == false)
                                {
                                    this.TabPages.Add(okyPage1);
                                }
                                if (ChipSpecification.ChipInfo.Name != IcSeries.EV)
                                {
                                    okyPage1.Text = okyPage1Name;
                                }
                                else
                                {
                                    okyPage1.Text = okyPage1NameForEV;
                                }
                            }
                        }
                        else if (pin.Name == "OKY2")
                        {
                            if (oky2Page0 == null)
                            {
                                oky2Page0 = new SentencesTabPage();
                                oky2Page0.Name = "OKY2_Page0";
                                oky2Page0.Text = oky2Page0Name;
                                oky2Page0.ImageIndex = 2;
                                oky2Page0.ContentChanged += new EventHandler(oky2Page0_ContentChanged);
                            }
                            if (ContainPage(oky2Page0.Name) == false)
                            {
                                this.TabPages.Add(oky2Page0);
                            }

                            // Second-mode OKY2 pages are created only outside normal mode; in
                            // normal mode RestorePage has already hidden them for EV.
                            if (ProjectData.Settings.Io5.IsNormalMode == false)
                            {
                                if (oky2Page1 == null)
                                {
                                    oky2Page1 = new SentencesTabPage();
                                    oky2Page1.Name = "OKY2_Page1";
                                    oky2Page1.Text = oky2Page1Name;
                                    oky2Page1.ImageIndex = 2;
                                    oky2Page1.ContentChanged += new EventHandler(oky2Page1_ContentChanged);
                                }
                                if (ContainPage(oky2Page1.Name) == false)
                                {
                                    this.TabPages.Add(oky2Page1);
                                }
                            }
                        }
                    }
                }
            }
            SortTabPages(ProjectData);
        }

        /// <summary>
        /// Sets StepsLimit on each created page and reloads its data, splitting the chip's
        /// StepNumber among the pages that share the step table. In normal mode OKY Page0 gets the
        /// whole table, except EV, which halves it between OKY and OKY2. Outside normal mode NY1B,
        /// NY1P and NY1C chips halve it between Page0 and Page1, EV quarters it across four pages,
        /// and NY1A chips keep the full count. With a StepNumber of 128 on EV outside normal mode,
        /// each page gets 32 steps.
        /// </summary>
        private void LoadSentencesPageData(IProject ProjectData)
        {
            if (ProjectData.Settings.Io5.IsNormalMode == true)
            {
                switch (ChipSpecification.ChipInfo.Name)
                {
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:
                        // emptyStepCount receives the same per-page share as StepsLimit. Chips not
                        // in this switch keep the value from ProjectServices.GetEmptyStepCount.
                        emptyStepCount = ChipSpecification.ChipInfo.Table.StepNumber;
                        if (okyPage0 != null)
                        {
                            // The limit is set before LoadData, so it is already in place when the
                            // page loads. NY1A chips use okyPage0 because
                            // InitializeSentencesPageContent gives them an OKY_Page0 page, and
                            // io1Page0 is not touched here.
                            okyPage0.SentencesTable.StepsLimit = ChipSpecification.ChipInfo.Table.StepNumber;
                            okyPage0.LoadData(ProjectData);
                        }
                        break;
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                        emptyStepCount = ChipSpecification.ChipInfo.Table.StepNumber;
                        if (okyPage0 != null)
                        {
                            okyPage0.SentencesTable.StepsLimit = ChipSpecification.ChipInfo.Table.StepNumber;
                            okyPage0.LoadData(ProjectData);
                        }
                        break;
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                        emptyStepCount = ChipSpecification.ChipInfo.Table.StepNumber;
                        if (okyPage0 != null)
                        {
                            okyPage0.SentencesTable.StepsLimit = ChipSpecification.ChipInfo.Table.StepNumber;
                            okyPage0.LoadData(ProjectData);
                        }
                        break;
                    case IcSeries.EV:
                        // EV normal mode shares the table between OKY Page0 and OKY2 Page0, so
                        // each gets half: a StepNumber of 128 gives 64 each.
                        emptyStepCount = ChipSpecification.ChipInfo.Table.StepNumber / 2;
                        if (okyPage0 != null)
                        {
                            okyPage0.SentencesTable.StepsLimit = ChipSpecification.ChipInfo.Table.StepNumber / 2;
                            okyPage0.LoadData(ProjectData);
                        }
                        if (oky2Page0 != null)
                        {
                            oky2Page0.SentencesTable.StepsLimit = ChipSpecification.ChipInfo.Table.StepNumber / 2;
                            oky2Page0.LoadData(ProjectData);
                        }
                        break;
                }
            }
            else
            {
                switch (ChipSpecification.ChipInfo.Name)
                {
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:
                        emptyStepCount = ChipSpecification.ChipInfo.Table.StepNumber;
                        if (okyPage0 != null)
                        {
                            okyPage0.SentencesTable.StepsLimit = ChipSpecification.ChipInfo.Table.StepNumber;
                            okyPage0.LoadData(ProjectData);
                        }
                        break;
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                        // Outside normal mode these chips have Page0 and Page1, each limited to
                        // half the steps; integer division drops an odd step.
                        emptyStepCount = ChipSpecification.ChipInfo.Table.StepNumber / 2;
                        if (okyPage0 != null)
                        {
                            okyPage0.SentencesTable.StepsLimit = ChipSpecification.ChipInfo.Table.StepNumber / 2;
                            okyPage0.LoadData(ProjectData);
                        }
                        if (okyPage1 != null)
                        {
                            okyPage1.SentencesTable.StepsLimit = ChipSpecification.ChipInfo.Table.StepNumber / 2;
                            okyPage1.LoadData(ProjectData);
                        }
                        break;
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                        emptyStepCount = ChipSpecification.ChipInfo.Table.StepNumber / 2;
                        if (okyPage0 != null)
                        {
                            okyPage0.SentencesTable.StepsLimit = ChipSpecification.ChipInfo.Table.StepNumber / 2;
                            okyPage0.LoadData(ProjectData);
                        }
                        if (okyPage1 != null)
                        {
                            okyPage1.SentencesTable.StepsLimit = ChipSpecification.ChipInfo.Table.StepNumber / 2;
                            okyPage1.LoadData(ProjectData);
                        }
                        break;
                    case IcSeries.EV:
                        // Four EV pages share the table: StepNumber / 4, so 100 steps gives 25
                        // each and 102 gives 25 with two left over.
                        emptyStepCount = ChipSpecification.ChipInfo.Table.StepNumber / 4;
                        if (okyPage0 != null)
                        {
                            okyPage0.SentencesTable.StepsLimit = ChipSpecification.ChipInfo.Table.StepNumber / 4;
                            okyPage0.LoadData(ProjectData);
                        }
                        if (okyPage1 != null)
                        {
                            okyPage1.SentencesTable.StepsLimit = ChipSpecification.ChipInfo.Table.StepNumber / 4;
                            okyPage1.LoadData(ProjectData);
                        }
                        if (oky2Page0 != null)
                        {
                            oky2Page0.SentencesTable.StepsLimit = ChipSpecification.ChipInfo.Table.StepNumber / 4;
                            oky2Page0.LoadData(ProjectData);
                        }
                        if (oky2Page1 != null)
                        {
                            oky2Page1.SentencesTable.StepsLimit = ChipSpecification.ChipInfo.Table.StepNumber / 4;
                            oky2Page1.LoadData(ProjectData);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the first editability purely from the input flags in
        /// ProjectServices.CurrentProject, not from the ProjectData argument. Unlike
        /// ProjectServices_SentenceIoChanged, it has no EV cross-pin rules and never clears rows.
        /// CheckAllPins, which runs right after, can still make okyPage0 editable when all pins are
        /// outputs.
        /// </summary>
        private void CheckSentencesPageStatus(IProject ProjectData)
        {
            if (io1Page0 != null)
            {
                if (ProjectServices.CurrentProject.Settings.Io3.IsInput == true)
                {
                    io1Page0.SentencesTable.Editable = true;
                }
                else
                {
                    io1Page0.SentencesTable.Editable = false;
                }
            }
            if (io1Page1 != null)
            {
                if (ProjectServices.CurrentProject.Settings.Io3.IsInput == true)
                {
                    io1Page1.SentencesTable.Editable = true;
                }
                else
                {
                    io1Page1.SentencesTable.Editable = false;
                }
            }
            if (okyPage0 != null)
            {
                if (ProjectServices.CurrentProject.Settings.Oky1OptionInfo.IsInput == true)
                {
                    okyPage0.SentencesTable.Editable = true;
                }
                else
                {
                    okyPage0.SentencesTable.Editable = false;
                }
            }
            if (okyPage1 != null)
            {
                if (ProjectServices.CurrentProject.Settings.Oky1OptionInfo.IsInput == true)
                {
                    okyPage1.SentencesTable.Editable = true;
                }
                else
                {
                    okyPage1.SentencesTable.Editable = false;
                }
            }
            if (oky2Page0 != null)
            {
                if (ProjectServices.CurrentProject.Settings.Oky2OptionInfo.IsInput == true)
                {
                    oky2Page0.SentencesTable.Editable = true;
                }
                else
                {
                    oky2Page0.SentencesTable.Editable = false;
                }
            }
            if (oky2Page1 != null)
            {
                if (ProjectServices.CurrentProject.Settings.Oky2OptionInfo.IsInput == true)
                {
                    oky2Page1.SentencesTable.Editable = true;
                }
                else
                {
                    oky2Page1.SentencesTable.Editable = false;
                }
            }
        }

        /// <summary>
        /// Creates the pins page once and wires its ungated change handler, then adds it to
        /// TabPages and loads the project.
        /// </summary>
        private void InitializePinsPage(IProject ProjectData)
        {
            if (pinsPage == null)
            {
                pinsPage = new PinsTabPage();
                pinsPage.ContentChanged += new EventHandler(pinsPage_ContentChanged);
            }
            this.TabPages.Add(pinsPage);
            pinsPage.LoadData(ProjectData);
        }

        /// <summary>
        /// Hides, by Name, the sentence pages the project's chip and mode do not use. It only
        /// removes pages, never adds them, and it leaves the fields set so the pages can be reused.
        /// NY1A chips lose the OKY2 pages and OKY_Page1. NY1B, NY1P and NY1C chips lose the OKY2
        /// pages, and in normal mode OKY_Page1 as well. EV in normal mode loses a Page1 page. A
        /// null project does nothing.
        /// </summary>
        private void RestorePage(IProject ProjectData)
        {
            if (ProjectData != null)
            {
                switch (ProjectData.IcName)
                {
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:
                        for (int i = TabPages.Count - 1; i >= 0; i--)
                        {
                            if (TabPages[i].Name == "OKY2_Page0" ||
                                TabPages[i].Name == "OKY2_Page1" ||
                                TabPages[i].Name == "OKY_Page1")
                            {
                                TabPages.Remove(TabPages[i]);
                                // After a removal, i is reset to the new Count, and the loop's
                                // decrement restarts the scan from the last page, so no page is
                                // skipped when indexes shift. With pages [A, OKY_Page1, B],
                                // removing index 1 sets i to 2, then the scan revisits index 1 (B)
                                // and index 0 (A).
                                i = TabPages.Count;
                            }
                        }
                        break;
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                        for (int i = TabPages.Count - 1; i >= 0; i--)
                        {
                            if (TabPages[i].Name == "OKY2_Page0" ||
                                TabPages[i].Name == "OKY2_Page1")
                            {
                                TabPages.Remove(TabPages[i]);
                                i = TabPages.Count;
                            }
                        }

                        if (ProjectData.Settings.Io5.IsNormalMode == true)
                        {
                            for (int i = TabPages.Count - 1; i >= 0; i--)
                            {
                                if (TabPages[i].Name == "OKY_Page1")
                                {
                                    TabPages.Remove(TabPages[i]);
                                    // This return leaves the whole method right after the first
                                    // OKY_Page1 found from the end is removed.
                                    return;
                                }
                            }
                        }
                        break;
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                        for (int i = TabPages.Count - 1; i >= 0; i--)
                        {
                            if (TabPages[i].Name == "OKY2_Page0" ||
                                TabPages[i].Name == "OKY2_Page1")
                            {
                                TabPages.Remove(TabPages[i]);
                                i = TabPages.Count;
                            }
                        }
                        if (ProjectData.Settings.Io5.IsNormalMode == true)
                        {
                            for (int i = TabPages.Count - 1; i >= 0; i--)
                            {
                                if (TabPages[i].Name == "OKY_Page1")
                                {
                                    TabPages.Remove(TabPages[i]);
                                    return;
                                }
                            }
                        }
                        break;
                    case IcSeries.EV:
                        // For EV only normal mode removes anything. The scan runs from the end and
                        // returns right after removing the first page named OKY_Page1 or
                        // OKY2_Page1.
                        if (ProjectData.Settings.Io5.IsNormalMode == true)
                        {
                            for (int i = TabPages.Count - 1; i >= 0; i--)
                            {
                                if (TabPages[i].Name == "OKY_Page1" ||
                                TabPages[i].Name == "OKY2_Page1")
                                {
                                    TabPages.Remove(TabPages[i]);
                                    return;
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Applies sentence limits according to pin configuration. When all pins are outputs, it
        /// trims the project data with CheckNoInputPin, reloads each created page and caps it at
        /// one sentence (IO1_Page1 at zero). Otherwise it restores chip limits: the full
        /// SentenceNumber in normal mode and for NY1A chips, and half per page outside normal mode
        /// where Page1 exists. With a SentenceNumber of 32 on EV outside normal mode, each of four
        /// pages gets 16.
        /// </summary>
        private void CheckAllPins(bool isAllOutputPins)
        {
            if (isAllOutputPins)
            {
                // The data is trimmed before LoadData so each page loads groups that already
                // satisfy the one-sentence limit.
                CheckNoInputPin(ProjectServices.CurrentProject);
                if (okyPage0 != null)
                {
                    // Only okyPage0 is forced editable here, before loading; the other pages keep
                    // the editability set earlier.
                    okyPage0.SentencesTable.Editable = true;
                    okyPage0.LoadData(ProjectServices.CurrentProject);
                    okyPage0.SentencesTable.SentencesLimit = 1;
                    okyPage0.RefreshPinsSentenceSetting();
                }
                if (okyPage1 != null)
                {
                    okyPage1.LoadData(ProjectServices.CurrentProject);
                    okyPage1.SentencesTable.SentencesLimit = 1;
                    okyPage1.RefreshPinsSentenceSetting();
                }
                if (oky2Page0 != null)
                {
                    oky2Page0.LoadData(ProjectServices.CurrentProject);
                    oky2Page0.SentencesTable.SentencesLimit = 1;
                    oky2Page0.RefreshPinsSentenceSetting();
                }
                if (oky2Page1 != null)
                {
                    oky2Page1.LoadData(ProjectServices.CurrentProject);
                    oky2Page1.SentencesTable.SentencesLimit = 1;
                    oky2Page1.RefreshPinsSentenceSetting();
                }
                if (io1Page0 != null)
                {
                    io1Page0.LoadData(ProjectServices.CurrentProject);
                    io1Page0.SentencesTable.SentencesLimit = 1;
                }
                if (io1Page1 != null)
                {
                    io1Page1.LoadData(ProjectServices.CurrentProject);
                    // A limit of zero matches CheckNoInputPin clearing IO1_Page1, so that table
                    // accepts no sentences at all.
                    io1Page1.SentencesTable.SentencesLimit = 0;
                }
            }
            else
            {
                // Without all-output pins, the pages are not reloaded; only their limits change,
                // and the OKY pages refresh their pin settings.
                if (ProjectServices.CurrentProject.Settings.Io5.IsNormalMode == true)
                {
                    switch (ProjectServices.CurrentProject.IcName)
                    {
                        case IcSeries.NY1A003A:
                        case IcSeries.NY1A103A:
                        case IcSeries.NY1A003B:
                        case IcSeries.NY1A103B:
                            if (okyPage0 != null)
                            {
                                okyPage0.SentencesTable.SentencesLimit = ChipSpecification.ChipInfo.Table.SentenceNumber;
                                okyPage0.RefreshPinsSentenceSetting();
                            }
                            break;
                        case IcSeries.NY1B005A:
                        case IcSeries.NY1B105A:
                            if (okyPage0 != null)
                            {
                                okyPage0.SentencesTable.SentencesLimit = ChipSpecification.ChipInfo.Table.SentenceNumber;
                                okyPage0.RefreshPinsSentenceSetting();
                            }
                            break;
                        case IcSeries.NY1P207A:
                        case IcSeries.NY1B007A:
                        case IcSeries.NY1B107A:
                        case IcSeries.NY1B207A:
                        case IcSeries.NY1C007A:
                            if (okyPage0 != null)
                            {
                                okyPage0.SentencesTable.SentencesLimit = ChipSpecification.ChipInfo.Table.SentenceNumber;
                                okyPage0.RefreshPinsSentenceSetting();
                            }
                            break;
                        case IcSeries.EV:
                            if (okyPage0 != null)
                            {
                                okyPage0.SentencesTable.SentencesLimit = ChipSpecification.ChipInfo.Table.SentenceNumber;
                                okyPage0.RefreshPinsSentenceSetting();
                            }
                            if (oky2Page0 != null)
                            {
                                // OKY2 pages get the new limit but no RefreshPinsSentenceSetting
                                // call here.
                                oky2Page0.SentencesTable.SentencesLimit = ChipSpecification.ChipInfo.Table.SentenceNumber;
                            }
                            break;
                    }
                }
                else
                {
                    switch (ProjectServices.CurrentProject.IcName)
                    {
                        case IcSeries.NY1A003A:
                        case IcSeries.NY1A103A:
                        case IcSeries.NY1A003B:
                        case IcSeries.NY1A103B:
                            if (okyPage0 != null)
                            {
                                okyPage0.SentencesTable.SentencesLimit = ChipSpecification.ChipInfo.Table.SentenceNumber;
                                okyPage0.RefreshPinsSentenceSetting();
                            }
                            break;
                        case IcSeries.NY1B005A:
                        case IcSeries.NY1B105A:
                            if (okyPage0 != null)
                            {
                                okyPage0.SentencesTable.SentencesLimit = ChipSpecification.ChipInfo.Table.SentenceNumber / 2;
                                okyPage0.RefreshPinsSentenceSetting();
                            }
                            if (okyPage1 != null)
                            {
                                okyPage1.SentencesTable.SentencesLimit = ChipSpecification.ChipInfo.Table.SentenceNumber / 2;
                                okyPage1.RefreshPinsSentenceSetting();
                            }
                            break;
                        case IcSeries.NY1P207A:
                        case IcSeries.NY1B007A:
                        case IcSeries.NY1B107A:
                        case IcSeries.NY1B207A:
                        case IcSeries.NY1C007A:
                            if (okyPage0 != null)
                            {
                                okyPage0.SentencesTable.SentencesLimit = ChipSpecification.ChipInfo.Table.SentenceNumber / 2;
                                okyPage0.RefreshPinsSentenceSetting();
                            }
                            if (okyPage1 != null)
                            {
                                okyPage1.SentencesTable.SentencesLimit = ChipSpecification.ChipInfo.Table.SentenceNumber / 2;
                                okyPage1.RefreshPinsSentenceSetting();
                            }
                            break;
                        case IcSeries.EV:
                            if (okyPage0 != null)
                            {
                                okyPage0.SentencesTable.SentencesLimit = ChipSpecification.ChipInfo.Table.SentenceNumber / 2;
                                okyPage0.RefreshPinsSentenceSetting();
                            }
                            if (okyPage1 != null)
                            {
                                okyPage1.SentencesTable.SentencesLimit = ChipSpecification.ChipInfo.Table.SentenceNumber / 2;
                                okyPage1.RefreshPinsSentenceSetting();
                            }
                            if (oky2Page0 != null)
                            {
                                oky2Page0.SentencesTable.SentencesLimit = ChipSpecification.ChipInfo.Table.SentenceNumber / 2;
                            }
                            if (oky2Page1 != null)
                            {
                                oky2Page1.SentencesTable.SentencesLimit = ChipSpecification.ChipInfo.Table.SentenceNumber / 2;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reorders pages for EV only; other chips keep the order in which pages were added. EV
        /// pages are removed and appended again so they end up last. Outside normal mode the order
        /// becomes OKY Page0, OKY2 Page0, OKY Page1, OKY2 Page1; in normal mode only the two Page0
        /// pages are moved, OKY before OKY2.
        /// </summary>
        private void SortTabPages(IProject ProjectData)
        {
            switch (ProjectData.IcName)
            {
                case IcSeries.NY1A003A:
                case IcSeries.NY1A103A:
                case IcSeries.NY1A003B:
                case IcSeries.NY1A103B:
                    break;
                case IcSeries.NY1B005A:
                case IcSeries.NY1B105A:
                case IcSeries.NY1P207A:
                case IcSeries.NY1B007A:
                case IcSeries.NY1B107A:
                case IcSeries.NY1B207A:
                case IcSeries.NY1C007A:
                    break;
                case IcSeries.EV:
                    if (ProjectData.Settings.Io5.IsNormalMode == false)
                    {
                        // Each page is removed only if it is present, so Remove is never asked to
                        // drop a page that is not shown.
                        if (okyPage0 != null && this.TabPages.Contains(okyPage0))
                        {
                            this.TabPages.Remove(okyPage0);
                        }
                        if (okyPage1 != null && this.TabPages.Contains(okyPage1))
                        {
                            this.TabPages.Remove(okyPage1);
                        }
                        if (oky2Page0 != null && this.TabPages.Contains(oky2Page0))
                        {
                            this.TabPages.Remove(oky2Page0);
                        }
                        if (oky2Page1 != null && this.TabPages.Contains(oky2Page1))
                        {
                            this.TabPages.Remove(oky2Page1);
                        }
                        // Add appends at the end, giving the interleaved order. Any created page
                        // is added here, even one that was not in TabPages before this method ran.
                        if (okyPage0 != null)
                        {
                            this.TabPages.Add(okyPage0);
                        }
                        if (oky2Page0 != null)
                        {
                            this.TabPages.Add(oky2Page0);
                        }
                        if (okyPage1 != null)
                        {
                            this.TabPages.Add(okyPage1);
                        }
                        if (oky2Page1 != null)
                        {
                            this.TabPages.Add(oky2Page1);
                        }
                    }
                    else
                    {
                        if (okyPage0 != null && this.TabPages.Contains(okyPage0))
                        {
                            this.TabPages.Remove(okyPage0);
                        }
                        if (oky2Page0 != null && this.TabPages.Contains(oky2Page0))
                        {
                            this.TabPages.Remove(oky2Page0);
                        }
                        if (okyPage0 != null)
                        {
                            this.TabPages.Add(okyPage0);
                        }
                        if (oky2Page0 != null)
                        {
                            this.TabPages.Add(oky2Page0);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Full rebuild for a newly loaded project, in this order: empty step count, section page,
        /// page hiding, sentence pages, then mute length, which is computed after the pages exist
        /// so each one receives it. RestorePage runs here and again inside
        /// InitializeSentencesPageContent; the second call finds nothing more to remove unless the
        /// first one stopped at an early return.
        /// </summary>
        private void ProjectServices_ProjectLoaded(object sender, Services.Project.ProjectEventArgs e)
        {
            projectLoading = true;
            
            // This value is overwritten by LoadSentencesPageData for the chip families that method
            // lists.
            emptyStepCount = ProjectServices.GetEmptyStepCount();
            InitializeSectionsPage(e.Project);
            RestorePage(e.Project);
            InitializeSentencesPage2(e.Project);
            double maxMuteLength = ProjectServices.GetMaxMuteLength();
            CheckMuteMaxLength(maxMuteLength);

            projectLoading = false;
        }

        /// <summary>
        /// Resets the section page and clears the OKY and OKY2 pages. The pages stay in TabPages
        /// and their fields stay set, so the next load reuses them. IO1 pages are not cleared here.
        /// </summary>
        private void ProjectServices_ProjectClosed(object sender, Services.Project.ProjectEventArgs e)
        {
            if (this.SectionsPage != null)
            {
                this.SectionsPage.RestoreDefault();
            }
            if (okyPage0 != null)
            {
                okyPage0.ClearAll();
            }
            if (okyPage1 != null)
            {
                okyPage1.ClearAll();
            }
            if (oky2Page0 != null)
            {
                oky2Page0.ClearAll();
            }
            if (oky2Page1 != null)
            {
                oky2Page1.ClearAll();
            }
        }

        /// <summary>
        /// Forwards the limit to every created sentence page, including pages currently hidden, so
        /// a page that is shown again later already has the current value.
        /// </summary>
        private void CheckMuteMaxLength(double MuteMaxLength)
        {
            if (okyPage0 != null)
            {
                okyPage0.CheckMuteMaxLength(MuteMaxLength);
            }
            if (okyPage1 != null)
            {
                okyPage1.CheckMuteMaxLength(MuteMaxLength);
            }
            if (oky2Page0 != null)
            {
                oky2Page0.CheckMuteMaxLength(MuteMaxLength);
            }
            if (oky2Page1 != null)
            {
                oky2Page1.CheckMuteMaxLength(MuteMaxLength);
            }
            if (io1Page0 != null)
            {
                io1Page0.CheckMuteMaxLength(MuteMaxLength);
            }
            if (io1Page1 != null)
            {
                io1Page1.CheckMuteMaxLength(MuteMaxLength);
            }
        }

        /// <summary>
        /// After a section change, it refreshes the preview and channel on/off state, recomputes
        /// the maximum mute length from ProjectServices and sends it to the sentence pages, and
        /// reloads the pins page if it exists.
        /// </summary>
        private void ProjectServices_SectionUpdate(object sender, Services.Project.ProjectEventArgs e)
        {
            if (this.SectionsPage != null)
            {
                this.SectionsPage.SectionManager.RefreshPreview();
                this.SectionsPage.SectionEditor.SetChannelOnOff(e.Project.Sections);                               
            }
            double maxMuteLength = ProjectServices.GetMaxMuteLength();
            CheckMuteMaxLength(maxMuteLength);
            if (pinsPage != null)
            {
                pinsPage.LoadData(e.Project);
            }
        }

        /// <summary>
        /// The same rebuild sequence as ProjectServices_ProjectLoaded, run for an IC series change
        /// without setting projectLoading.
        /// </summary>
        private void ProjectServices_IcSeriesChanged(object sender, Services.Project.ProjectEventArgs e)
        {
            emptyStepCount = ProjectServices.GetEmptyStepCount();
            InitializeSectionsPage(e.Project);
            RestorePage(e.Project);
            InitializeSentencesPage2(e.Project);
            double maxMuteLength = ProjectServices.GetMaxMuteLength();
            CheckMuteMaxLength(maxMuteLength);
        }
    }
}
