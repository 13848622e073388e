/*
 * A tab control that shows one option page per chip pin and edits the shared pin option model
 * through WinForms data bindings. LoadBy stores the model, rebuilds every tab and panel from the
 * chip's pin list, and then binds each panel's selectors to model flags or to index properties on
 * this control. Parse handlers write user choices back into the model and apply cross-pin rules.
 * Format handlers turn the model's flag pairs into selector indexes. Most rule changes also go to
 * the optional "2nd Mode Input" panel and the optional "Internal" panel, which are found by name
 * in pinPanels. The model must be set before panels are created, because creation reads its Io5
 * mode flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Xml.Serialization;

using Quaneno.NorriTec.Core;
using static Quaneno.NorriTec.Core.ChipSpecification;
using Quaneno.NorriTec.Core.Data;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Utility;
using Quaneno.Gui;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    /// <summary>
    /// Hosts the pin option panels. It relays panel edits through ContentChanged and tells
    /// listeners through Oky1InputChanged when the OKY pin's input state changes.
    /// </summary>
    public class PinManagerTabControl : TabControl
    {
        #region Fields (18) 

        /// <summary>
        /// The page title and also the Name given to the mode panel, so GetPanelBy(modePageText)
        /// finds that panel even while its page is hidden.
        /// </summary>
        private const string modePageText = "2nd Mode Input";
        private const string internalPageText = "Internal";
        /// <summary>
        /// Set by OpenInternalPage. Close and Initialize never clear it, so once set, each later
        /// CreatePinPanels adds the Internal page again.
        /// </summary>
        private bool hasInternalPage = false;
        /// <summary>
        /// True from OnSelecting until SelectedIndexChanged. While it is true, DoContentChanged
        /// drops ContentChanged events that panels raise during a tab switch.
        /// </summary>
        private bool isPageSelected = false;
        /// <summary>
        /// These input-type bindings point at the read-only *IntputTypeIndex properties. Their
        /// Format handlers compute the shown index from the model, and their Parse handlers write
        /// the choice back into the model.
        /// </summary>
        private Binding oky1InputTypeBinding = null;
        private Binding oky2InputTypeBinding = null;
        private Binding io1InputTypeBinding = null;
        private Binding io2InputTypeBinding = null;
        private Binding io3InputTypeBinding = null;

        /// <summary>
        /// Connected-type bindings, one per pin panel, point at the *ConnectedTypeIndex properties
        /// and use the values 0, 1 and 2. Initialize sets them to null.
        /// </summary>
        private Binding oky1ConnectedTypeBinding = null;
        private Binding oky2ConnectedTypeBinding = null;
        private Binding io1ConnectedTypeBinding = null;
        private Binding io2ConnectedTypeBinding = null;
        private Binding io3ConnectedTypeBinding = null;
        private Binding io4ConnectedTypeBinding = null;
        private Binding io5ConnectedTypeBinding = null;
        private Binding io6ConnectedTypeBinding = null;
        private Binding io7ConnectedTypeBinding = null;
        private Binding io8ConnectedTypeBinding = null;
        private Binding io9ConnectedTypeBinding = null;
        private Binding io10ConnectedTypeBinding = null;
        private Binding io11ConnectedTypeBinding = null;
        private Binding io12ConnectedTypeBinding = null;
        private Binding io13ConnectedTypeBinding = null;

        /// <summary>
        /// IsInput bindings. ResetExcessInput calls ReadValue on them after it changes a pin's
        /// IsInput in the model, so the control shows the new state. Before each call it checks for
        /// null, which skips pins that were never loaded or were initialized.
        /// </summary>
        private Binding oky1IsInputBinding = null;
        private Binding oky2IsInputBinding = null;
        private Binding io1IsInputBinding = null;
        private Binding io2IsInputBinding = null;
        /// <summary>
        /// Kept across Set2ndModePage calls, so the same page can be removed from TabPages and
        /// inserted again.
        /// </summary>
        private TabPage modePage = null;
        /// <summary>
        /// The model that LoadBy receives. Parse and Format handlers, the rule methods and
        /// CreatePinPanels all read it, so these must not run before LoadBy.
        /// </summary>
        private NY1OptionInfo nY1OptionInfo;
        /// <summary>
        /// Holds every created panel, including the mode panel when its page is hidden. GetPanelBy
        /// finds panels here by Name.
        /// </summary>
        private readonly List<Panel> pinPanels = new List<Panel>();

        #endregion Fields 

        #region Events (2) 

        /// <summary>
        /// Raised with the original panel as sender, unless a tab selection is in progress.
        /// </summary>
        public event EventHandler ContentChanged;

        /// <summary>
        /// Raised with the OKY pin's new input state, both when the user changes it and when
        /// ResetExcessInput forces OKY to input.
        /// </summary>
        public event EventHandler<OptionEnabledEventArgs> Oky1InputChanged;

        #endregion Events 

        #region Properties (28) 

        /// <summary>
        /// Connected-type indexes for each pin. 2 means IsDrive and DisCc are both false; otherwise
        /// the value is IsDrive as 0 or 1. LoadPins sets them before it creates the binding, so the
        /// binding reads a current value.
        /// </summary>
        public int Oky1ConnectedTypeIndex { get; private set; }

        public int Oky2ConnectedTypeIndex { get; private set; }

        public int Io1ConnectedTypeIndex { get; private set; }

        public int Io2ConnectedTypeIndex { get; private set; }

        public int Io3ConnectedTypeIndex { get; private set; }

        public int Io4ConnectedTypeIndex { get; private set; }

        public int Io5ConnectedTypeIndex { get; private set; }

        public int Io6ConnectedTypeIndex { get; private set; }

        public int Io7ConnectedTypeIndex { get; private set; }

        public int Io8ConnectedTypeIndex { get; private set; }

        public int Io9ConnectedTypeIndex { get; private set; }

        public int Io10ConnectedTypeIndex { get; private set; }

        public int Io11ConnectedTypeIndex { get; private set; }

        public int Io12ConnectedTypeIndex { get; private set; }

        public int Io13ConnectedTypeIndex { get; private set; }

        /// <summary>
        /// Starting values for the input-type bindings. When DesiredType is int, the Format
        /// handlers replace the value with one computed from IsPullLow and DisLowLatch.
        /// </summary>
        public int Oky1IntputTypeIndex { get; } = 1;

        public int Oky2IntputTypeIndex { get; } = 1;

        public int Io1IntputTypeIndex { get; } = 1;

        public int Io2IntputTypeIndex { get; } = 1;

        public int Io3IntputTypeIndex { get; } = 1;

        #endregion Properties 

        /// <summary>
        /// Turns on double buffering and painting in WM_PAINT alone. OnPaintBackground is empty and
        /// OnPaint fills the background itself.
        /// </summary>
        public PinManagerTabControl()
        {
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // ResizeRedraw repaints the whole control on resize, so OnPaint's fill covers the new
            // DisplayRectangle.
            SetStyle(ControlStyles.ResizeRedraw, true);

            // Hooks SelectedIndexChanged. That handler clears the isPageSelected flag which
            // OnSelecting sets.
            InitialComponent();
        }

        #region Methods (51) 

        // Public Methods (18) 

        public void LoadBy(NY1OptionInfo nY1OptionInfo)
        {
            // The model is stored first because CreatePinPanels reads
            // nY1OptionInfo.Io5.IsNormalMode to decide whether the mode page is shown. LoadPins
            // then binds the panels that CreatePinPanels built. Last, for IC names without "03A"
            // or "03B", the IO3 tab caption is set to match the pin's mode.
            this.nY1OptionInfo = nY1OptionInfo;
            CreatePinPanels();
            LoadPins(nY1OptionInfo);
            if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B"))
            {
                ChangeIo3Text(nY1OptionInfo.Io5.IsNormalMode);
            }
        }

        /// <summary>
        /// Initialize runs before the lists are cleared, so each panel in pinPanels still gets its
        /// own Initialize call. hasInternalPage stays as it was.
        /// </summary>
        internal void Close()
        {
            Initialize();
            TabPages.Clear();
            // The nY1OptionInfo reference stays set. A later OpenInternalPage call can therefore
            // still load the new Internal panel from it.
            pinPanels.Clear();
        }

        /// <summary>
        /// Renames the first tab whose caption contains "IO3". When the pin is not in normal mode,
        /// the caption gets the mode-switch suffix. The caption after renaming still contains
        /// "IO3", so the tab can be switched back and forth.
        /// </summary>
        internal void ChangeIo3Text(bool isNormalMode)
        {
            // For IC names containing "03A" or "03B", the caption is never changed. The other
            // mode-related methods here have the same guard.
            if (ProjectServices.CurrentProject.IcName.ToString().Contains("03A") || ProjectServices.CurrentProject.IcName.ToString().Contains("03B")) { return; }
            if (isNormalMode)
            {
                foreach (TabPage tabPage in TabPages)
                {
                    if (tabPage.Text.Contains("IO3"))
                    {
                        tabPage.Text = "IO3";
                        break;
                    }
                }
            }
            else
            {
                foreach (TabPage tabPage in TabPages)
                {
                    if (tabPage.Text.Contains("IO3"))
                    {
                        tabPage.Text = "IO3 (Mode-Switch Input)";
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the Internal page at the end of the tab list and registers its panel in pinPanels.
        /// A second call does nothing because of the hasInternalPage flag.
        /// </summary>
        internal void OpenInternalPage()
        {
            if (hasInternalPage) { return; }

            TabPage tabPage = new TabPage(internalPageText);
            TabPages.Add(tabPage);

            InternalOptionPanel panel = new InternalOptionPanel();
            panel.Name = internalPageText;
            panel.Dock = DockStyle.Fill;
            panel.ContentChanged += DoContentChanged;
            tabPage.Controls.Add(panel);
            pinPanels.Add(panel);

            // Before LoadBy has run there is no model, so the panel is left empty. CreatePinPanels
            // and LoadPins later recreate it and load it by name.
            if (nY1OptionInfo != null)
            {
                panel.LoadBy(nY1OptionInfo, ProjectServices.CurrentProject.IcName);
            }

            // Setting this flag also makes each later CreatePinPanels call rebuild the Internal
            // page.
            hasInternalPage = true;
        }

        /// <summary>
        /// IsHoldSqClk becomes enPowerOnPlay AND NOT enPowerOnLoop. For example, play on with loop
        /// off gives true, and play off gives false whatever the loop setting. The Internal panel
        /// then refreshes through SetWithPop.
        /// </summary>
        internal void PolSequentialRule(bool enPowerOnPlay, bool isPowerOnOkySentence, bool enPowerOnLoop)
        {
            if (enPowerOnPlay)
            {
                nY1OptionInfo.IsHoldSqClk = !enPowerOnLoop;
            }
            else
            {
                nY1OptionInfo.IsHoldSqClk = false;
            }
            SetWithPop();
        }

        /// <summary>
        /// Sends the new constant-current index to each panel whose name matches a chip pin name,
        /// treating that panel as a DefaultOptionPanel.
        /// </summary>
        internal void RefreshOutputCurrentContent(int ConstantCurrentIndex)
        {
            List<string> ioCollection = new List<string>();
            foreach (Pin pin in ChipInfo.Io.Pins)
            {
                ioCollection.Add(pin.Name);
            }
            foreach (Panel panel in pinPanels)
            {
                foreach (String Name in ioCollection)
                {
                    // Each name matches at most one panel. The matched name is then removed, so a
                    // later panel with the same Name is not updated a second time.
                    if (Name == panel.Name)
                    {
                        (panel as DefaultOptionPanel).SetConstantCurrentIndex(ConstantCurrentIndex);
                        ioCollection.Remove(Name);
                        // The break right after Remove is required. Going on with the foreach over
                        // ioCollection after changing it would throw InvalidOperationException.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the second pull-low flag for OKY, Io3, Io4 and Io5. Only NY1C007A with a
        /// nonzero VddVoltageIndex copies IsPullLow into IsPullLow2. Every other case clears it,
        /// which matches the input-type Parse handlers.
        /// </summary>
        internal void RefreshIoPinPullLow2()
        {
            if (ProjectServices.CurrentProject.IcName == IcSeries.NY1C007A)
            {
                // With VddVoltageIndex 0 on NY1C007A, IsPullLow2 is cleared even where IsPullLow
                // is set. The Parse handlers apply the same voltage rule.
                if (nY1OptionInfo.VddVoltageIndex == 0)
                {
                    nY1OptionInfo.Oky1OptionInfo.IsPullLow2 = false;
                    nY1OptionInfo.Io3.IsPullLow2 = false;
                    nY1OptionInfo.Io4.IsPullLow2 = false;
                    nY1OptionInfo.Io5.IsPullLow2 = false;
                }
                else
                {
                    nY1OptionInfo.Oky1OptionInfo.IsPullLow2 = nY1OptionInfo.Oky1OptionInfo.IsPullLow;
                    nY1OptionInfo.Io3.IsPullLow2 = nY1OptionInfo.Io3.IsPullLow;
                    nY1OptionInfo.Io4.IsPullLow2 = nY1OptionInfo.Io4.IsPullLow;
                    nY1OptionInfo.Io5.IsPullLow2 = nY1OptionInfo.Io5.IsPullLow;
                }
            }
            else
            {
                // Other IC series keep IsPullLow2 false for all four pins.
                nY1OptionInfo.Oky1OptionInfo.IsPullLow2 = false;
                nY1OptionInfo.Io3.IsPullLow2 = false;
                nY1OptionInfo.Io4.IsPullLow2 = false;
                nY1OptionInfo.Io5.IsPullLow2 = false;
            }
        }

        /// <summary>
        /// Asks each IoOptionPanel and SwitchModeIoOptionPanel to relabel its input-type choices
        /// for the current supply voltage. Both tests are separate ifs, so a panel that matches
        /// both types is refreshed twice.
        /// </summary>
        internal void RefreshInputTypeText()
        {
            foreach (Panel panel in pinPanels)
            {
                if (panel is IoOptionPanel)
                {
                    ((IoOptionPanel)panel).RefreshInputTypeTextByVddVoltage();
                }
                if (panel is SwitchModeIoOptionPanel)
                {
                    ((SwitchModeIoOptionPanel)panel).RefreshInputTypeTextByVddVoltage();
                }
            }
        }

        /// <summary>
        /// Passes a pin's input state on to the mode panel. Nothing happens if the panel is missing
        /// or is not a ModeOptionPanel.
        /// </summary>
        internal void ReloadModePage(PinNames pinName, bool isInput)
        {
            var modePanel = GetPanelBy(modePageText);
            if (modePanel is ModeOptionPanel)
            {
                var option = ((ModeOptionPanel)modePanel);
                option.ReloadInputOption(pinName, isInput);
            }
        }

        /// <summary>
        /// Shows or hides the "2nd Mode Input" page. The mode panel stays in pinPanels either way,
        /// so rule updates still reach it while its page is hidden.
        /// </summary>
        internal void Set2ndModePage(bool enable)
        {
            if (ProjectServices.CurrentProject.IcName.ToString().Contains("03A") || ProjectServices.CurrentProject.IcName.ToString().Contains("03B")) { return; }
            if (enable)
            {
                // Insertion needs pages to exist, a modePage built by CreatePinPanels, and the
                // page not already shown. Repeated enable calls are therefore harmless.
                if (TabPages.Count > 0 && modePage != null && !TabPages.Contains(modePage))
                {
                    var modePanel = GetPanelBy(modePageText);
                    if (modePanel is ModeOptionPanel)
                    {
                        // When CreatePinPanels left the mode page hidden, the panel was never put
                        // in the page, so it is attached here before the page is shown.
                        modePage.Controls.Add(modePanel);
                    }

                    // Keeps Internal as the last tab. With tabs "OKY, IO1, Internal", the mode
                    // page is inserted at index 2, just before Internal.
                    if (string.Compare(TabPages[TabPages.Count - 1].Text, internalPageText, true) == 0)
                    {
                        TabPages.Insert(TabPages.Count - 1, modePage);
                    }
                    else
                    {
                        TabPages.Add(modePage);
                    }
                }
            }
            else
            {
                // Removes the first tab whose caption equals the mode page text exactly
                // (case-sensitive). modePage keeps its panel for the next enable.
                for (int i = 0; i < TabPages.Count; i++)
                {
                    if (string.Compare(TabPages[i].Text, modePageText) == 0)
                    {
                        TabPages.Remove(TabPages[i]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Normal mode means O3 is not an input, so the O3 rules are applied with the negated flag.
        /// </summary>
        internal void SetModeSwitch(bool isNormalMode)
        {
            IsInputOptionRulesBy(PinNames.O3.ToString(), !isNormalMode);
        }

        /// <summary>
        /// Applies the debounce rule to the OKY panel using the model's current OKY input state.
        /// Nothing happens if the panel was not created.
        /// </summary>
        internal void SetOky1Debounce(bool enNoiseTrigger)
        {
            Panel panel = GetPanelBy(PinNames.OKY.ToString());
            if (panel != null && panel is Oky1OptionPanel)
            {
                ((Oky1OptionPanel)panel).DebounceRule(nY1OptionInfo.Oky1OptionInfo.IsInput, enNoiseTrigger);
            }
        }

        /// <summary>
        /// Applies the hold rule to the OKY panel. Then, unless the IC name contains "03A" or
        /// "03B", it applies the same rule to OKY's entry in the mode panel.
        /// </summary>
        internal void SetOkyHoldRuleBy(bool enToggle, bool enEdgeLoop)
        {
            Oky1OptionPanel panel = GetPanelBy("OKY") as Oky1OptionPanel;
            if (panel != null)
            {
                panel.HoldReule(enToggle, enEdgeLoop);
            }
            if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B"))
            {
                ModeOptionPanel option = GetPanelBy(modePageText) as ModeOptionPanel;
                if (option != null)
                {
                    option.HoldRule(PinNames.OKY, enToggle, enEdgeLoop);
                }
            }
        }

        /// <summary>
        /// Applies the input-type rule to the OKY panel using the model's current OKY input state.
        /// </summary>
        internal void SetOky1InputType(bool enNoiseTrigger)
        {
            Panel panel = GetPanelBy(PinNames.OKY.ToString());
            if (panel != null && panel is Oky1OptionPanel)
            {
                ((Oky1OptionPanel)panel).InputTypeRule(nY1OptionInfo.Oky1OptionInfo.IsInput, enNoiseTrigger);
            }
        }

        /// <summary>
        /// Applies the level rule to the OKY panel with all four flags. The mode panel gets only
        /// the level-sequential and edge-loop flags for OKY.
        /// </summary>
        internal void SetOky1LevelBy(bool isInput, bool enNoiseTrigger, bool enEdgeLoop, bool enLevelSequential)
        {
            Oky1OptionPanel panel = GetPanelBy("OKY") as Oky1OptionPanel;
            if (panel != null)
            {
                panel.LevelRule(isInput, enNoiseTrigger, enEdgeLoop, enLevelSequential);
            }
            if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B"))
            {
                ModeOptionPanel option = GetPanelBy(modePageText) as ModeOptionPanel;
                if (option != null)
                {
                    option.LevelRuleBy(PinNames.OKY, enLevelSequential, enEdgeLoop);
                }
            }
        }

        /// <summary>
        /// Applies the retrigger rule to the OKY panel and to the mode panel's OKY entry.
        /// </summary>
        internal void SetOky1RetriggerBy(bool enEdgeLoop)
        {
            Oky1OptionPanel panel = GetPanelBy("OKY") as Oky1OptionPanel;
            if (panel != null)
            {
                panel.RetriggerRule(enEdgeLoop);
            }
            if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B"))
            {
                ModeOptionPanel option = GetPanelBy(modePageText) as ModeOptionPanel;
                if (option != null)
                {
                    option.RetriggerRule(PinNames.OKY, enEdgeLoop);
                }
            }
        }

        /// <summary>
        /// Applies the trigger-function rule to the OKY panel alone. Unlike the other OKY setters,
        /// it does not update the mode panel.
        /// </summary>
        internal void SetOky1TriggerFunctionBy(bool enEdgeLoop, bool enLevelSequential)
        {
            Oky1OptionPanel panel = GetPanelBy("OKY") as Oky1OptionPanel;
            if (panel != null)
            {
                panel.TriggerFunctionRule(enEdgeLoop, enLevelSequential);
            }
        }

        /// <summary>
        /// The next three methods forward a refresh to the Internal panel. They do nothing when the
        /// Internal page has not been opened.
        /// </summary>
        internal void SetPolPlusLoopOnOff()
        {
            InternalOptionPanel panel = GetPanelBy(internalPageText) as InternalOptionPanel;
            if (panel != null)
            {
                panel.UpdatePolPlusLoopOnOff();
            }
        }

        internal void SetPopTogglePause()
        {
            InternalOptionPanel panel = GetPanelBy(internalPageText) as InternalOptionPanel;
            if (panel != null)
            {
                panel.UpdatePopTogglePause();
            }
        }

        internal void SetWithPop()
        {
            InternalOptionPanel panel = GetPanelBy(internalPageText) as InternalOptionPanel;
            if (panel != null)
            {
                panel.SetWithPop();
            }
        }
        /// <summary>
        /// Clears the stored bindings so that ResetExcessInput's null checks skip them, then resets
        /// each panel. The ifs are a chain, so each panel gets only the Initialize of the first
        /// type it matches.
        /// </summary>
        internal void Initialize()
        {
            oky1InputTypeBinding = null;
            oky2InputTypeBinding = null;
            io1InputTypeBinding = null;
            io2InputTypeBinding = null;
            io3InputTypeBinding = null;
            oky1ConnectedTypeBinding = null;
            oky2ConnectedTypeBinding = null;
            io1ConnectedTypeBinding = null;
            io2ConnectedTypeBinding = null;
            io3ConnectedTypeBinding = null;
            io4ConnectedTypeBinding = null;
            io5ConnectedTypeBinding = null;
            io6ConnectedTypeBinding = null;
            io7ConnectedTypeBinding = null;
            io8ConnectedTypeBinding = null;
            io9ConnectedTypeBinding = null;
            io10ConnectedTypeBinding = null;
            io11ConnectedTypeBinding = null;
            io12ConnectedTypeBinding = null;
            io13ConnectedTypeBinding = null;
            oky1IsInputBinding = null;
            oky2IsInputBinding = null;
            io1IsInputBinding = null;
            io2IsInputBinding = null;

            // The test order matters when a panel matches more than one type: Oky1, Mode,
            // SwitchModeIo, Internal, DefaultOky, Io, and last Default.
            foreach (Panel panel in pinPanels)
            {
                if (panel is Oky1OptionPanel)
                {
                    ((Oky1OptionPanel)panel).Initialize();
                }
                else if (panel is ModeOptionPanel)
                {
                    ((ModeOptionPanel)panel).Initialize();
                }
                else if (panel is SwitchModeIoOptionPanel)
                {
                    ((SwitchModeIoOptionPanel)panel).Initialize();
                }
                else if (panel is InternalOptionPanel)
                {
                    ((InternalOptionPanel)panel).Initialize();
                }
                else if (panel is DefaultOkyOptionPanel)
                {
                    ((DefaultOkyOptionPanel)panel).Initialize();
                }
                else if (panel is IoOptionPanel)
                {
                    ((IoOptionPanel)panel).Initialize();
                }
                else if (panel is DefaultOptionPanel)
                {
                    ((DefaultOptionPanel)panel).Initialize();
                }
            }
        }

        // Private Methods (31) 

        private void CreatePinPanels()
        {
            // Layout stays suspended while all pages are built, and the single ResumeLayout at the
            // end lays them out once.
            this.SuspendLayout();

            // Both collections are rebuilt from scratch, so every old panel and its bindings are
            // dropped from this control.
            pinPanels.Clear();
            TabPages.Clear();

            String iOKYName = string.Empty;
            PinTypes selectPinType = PinTypes.OKY;
            // Creates one tab per chip pin, in chip order, captioned with the pin's Text. The
            // panel's Name is set to the pin's Name, which is what GetPanelBy and LoadPins match
            // on.
            for (int i = 0; i < ChipInfo.Io.TotalNumber; i++)
            {
                iOKYName = ChipInfo.Io.Pins[i].Name;
                String pinText = ChipInfo.Io.Pins[i].Text;
                selectPinType = ChipInfo.Io.Pins[i].Type;
                
                // The page is added even when no panel type matches below. An OKY-type pin named
                // neither OKY nor OKY2 gets an empty tab.
                TabPage panelPage = new TabPage(pinText);

                panelPage.SuspendLayout();
                TabPages.Add(panelPage);
                // The panel type depends on pin type and name. OKY gets Oky1OptionPanel, OKY2 gets
                // DefaultOkyOptionPanel, every IO pin gets IoOptionPanel, O3 gets
                // SwitchModeIoOptionPanel, and other O pins get DefaultOptionPanel.
                switch (selectPinType)
                {
                    case PinTypes.OKY:
                        // The name is compared case-insensitively, while LoadPins later compares
                        // Names with the PinNames spelling case-sensitively.
                        if (string.Compare(iOKYName, "OKY", true) == 0)
                        {
                            Oky1OptionPanel panel = new Oky1OptionPanel();
                            panel.Name = iOKYName;
                            panel.Size = panelPage.Size;
                            panel.Dock = DockStyle.Fill;
                            // Each panel's ContentChanged goes through DoContentChanged, which
                            // drops events raised during a tab switch.
                            panel.ContentChanged += DoContentChanged;
                            panelPage.Controls.Add(panel);
                            pinPanels.Add(panel);
                        }
                        else if (string.Compare(iOKYName, "OKY2", true) == 0)
                        {
                            // Built the same way as the OKY panel, but with the OKY2 panel type.
                            DefaultOkyOptionPanel panel = new DefaultOkyOptionPanel();
                            panel.Name = iOKYName;
                            panel.Size = panelPage.Size;
                            panel.Dock = DockStyle.Fill;
                            panel.ContentChanged += DoContentChanged;
                            panelPage.Controls.Add(panel);
                            pinPanels.Add(panel);
                        }
                        break;
                    // Every IO-type pin gets the same panel class. LoadPins then binds it by Name
                    // to IO1 or IO2.
                    case PinTypes.IO:
                        IoOptionPanel ioPanel = new IoOptionPanel();
                        ioPanel.Name = iOKYName;
                        ioPanel.Size = panelPage.Size;
                        ioPanel.Dock = DockStyle.Fill;
                        ioPanel.ContentChanged += DoContentChanged;
                        panelPage.Controls.Add(ioPanel);
                        pinPanels.Add(ioPanel);
                        break;
                    case PinTypes.O:
                        // Only O3 has the mode-switch panel. Its input state comes from the Io5
                        // normal-mode flag, not from an IsInput binding.
                        if (string.Compare(iOKYName, "O3", true) == 0)
                        {
                            SwitchModeIoOptionPanel switchModePanel = new SwitchModeIoOptionPanel();
                            switchModePanel.Name = iOKYName;
                            switchModePanel.Size = panelPage.Size;
                            switchModePanel.Dock = DockStyle.Fill;
                            switchModePanel.ContentChanged += DoContentChanged;
                            panelPage.Controls.Add(switchModePanel);
                            pinPanels.Add(switchModePanel);
                        }
                        else
                        {
                            DefaultOptionPanel panel = new DefaultOptionPanel();
                            panel.Name = iOKYName;
                            panel.Size = panelPage.Size;
                            panel.Dock = DockStyle.Fill;
                            panel.ContentChanged += DoContentChanged;
                            panelPage.Controls.Add(panel);
                            pinPanels.Add(panel);
                        }
                        break;
                }
                // Each page's own layout resumes as soon as its panel is in place. The control's
                // layout stays suspended until the end.
                panelPage.ResumeLayout();
            }
            // The mode page is always created so that Set2ndModePage can show it later, even when
            // it starts hidden.
            modePage = new TabPage(modePageText);

            // The page is shown only when the IC name has neither "03A" nor "03B" and Io5 is not
            // in normal mode. This reads nY1OptionInfo, so LoadBy must store the model before
            // calling here.
            if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B") && !nY1OptionInfo.Io5.IsNormalMode) { TabPages.Add(modePage); }

            ModeOptionPanel modePanel = new ModeOptionPanel();
            modePanel.Name = modePageText;
            modePanel.Size = modePage.Size;
            modePanel.Dock = DockStyle.Fill;
            modePanel.ContentChanged += DoContentChanged;

            // The panel goes into the page under the same condition. Otherwise it has no parent
            // until Set2ndModePage attaches it.
            if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B") && !nY1OptionInfo.Io5.IsNormalMode) { modePage.Controls.Add(modePanel); }

            // The mode panel is always registered. LoadPins loads it, and rule updates reach it
            // even when its page is hidden.
            pinPanels.Add(modePanel);

            // Rebuilds the Internal page, at the end of the list, if OpenInternalPage has run
            // before.
            if (hasInternalPage)
            {
                TabPage tabPage = new TabPage(internalPageText);
                tabPage.SuspendLayout();
                TabPages.Add(tabPage);

                InternalOptionPanel panel = new InternalOptionPanel();
                panel.Name = internalPageText;
                panel.Dock = DockStyle.Fill;
                panel.ContentChanged += DoContentChanged;
                tabPage.Controls.Add(panel);
                pinPanels.Add(panel);

                tabPage.ResumeLayout();
            }

            this.ResumeLayout();
        }

        /// <summary>
        /// Returns the first panel in pinPanels whose Name equals text, ignoring case, or null when
        /// none does. Callers use as-casts and null checks on the result.
        /// </summary>
        private Panel GetPanelBy(string text)
        {
            foreach (Panel panel in pinPanels)
            {
                if (string.Compare(panel.Name, text, true) == 0)
                {
                    return panel;
                }
            }
            return null;
        }

        /// <summary>
        /// Named helper that wires the control's own events. The constructor calls it once.
        /// </summary>
        private void InitialComponent()
        {
            this.SelectedIndexChanged += new System.EventHandler(this.DoSelectedIndexChanged);
        }



        /// <summary>
        /// Reapplies the input-dependent rules for one pin panel, picked by exact PinNames
        /// spelling. Then, unless the IC name contains "03A" or "03B", it updates that pin's
        /// mode-panel entry. Nothing happens if no panel carries that name.
        /// </summary>
        private void IsInputOptionRulesBy(string pinName, bool isInput)
        {
            var panel = GetPanelBy(pinName);

            if (panel == null)
            {
                return;
            }

            // For OKY, the low-active flag fills the parameter that the Set* wrappers pass as the
            // noise-trigger flag. The level, debounce and input-type rules are then applied again.
            if (string.Compare(pinName, PinNames.OKY.ToString()) == 0)
            {
                (panel as Oky1OptionPanel).IsInputOptionRules(isInput);
                (panel as Oky1OptionPanel).LevelRule(
                    isInput,
                    nY1OptionInfo.Oky1OptionInfo.IsLowActive,
                    nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop,
                    nY1OptionInfo.Oky1OptionInfo.EnLevelSequential);

                (panel as Oky1OptionPanel).DebounceRule(
                    isInput,
                    nY1OptionInfo.Oky1OptionInfo.IsLowActive);

                (panel as Oky1OptionPanel).InputTypeRule(
                    isInput,
                    nY1OptionInfo.Oky1OptionInfo.IsLowActive);
            }
            else if (string.Compare(pinName, PinNames.OKY2.ToString()) == 0)
            {
                (panel as DefaultOkyOptionPanel).IsInputOptionRules(isInput);
            }
            else if (string.Compare(pinName, PinNames.IO1.ToString()) == 0)
            {
                (panel as IoOptionPanel).IsInputOptionRules(isInput);
                (panel as IoOptionPanel).IoTypeRule(
                    nY1OptionInfo.Oky1OptionInfo.IsInput,
                    nY1OptionInfo.Oky1OptionInfo.IsLowActive);
            }
            else if (string.Compare(pinName, PinNames.IO2.ToString()) == 0)
            {
                (panel as IoOptionPanel).IsInputOptionRules(isInput);
                (panel as IoOptionPanel).IoTypeRule(
                    nY1OptionInfo.Oky1OptionInfo.IsInput,
                    nY1OptionInfo.Oky1OptionInfo.IsLowActive);
            }
            else if (string.Compare(pinName, PinNames.O3.ToString()) == 0)
            {
                (panel as SwitchModeIoOptionPanel).IsInputOptionRules(isInput);

                // When O3 becomes an input, IsPullLow is cleared and DisLowLatch set. That is
                // input-type index 1 in DoIo3InputTypeBindingFormat: (0 << 1) | 1 = 1.
                if (isInput)
                {
                    nY1OptionInfo.Io5.IsPullLow = false;
                    nY1OptionInfo.Io5.DisLowLatch = true;
                }
            }
            else
            {
                (panel as DefaultOptionPanel).IsInputOptionRules(isInput);
            }

            // Pins not matched above, such as O4 to O13, get only the DefaultOptionPanel input
            // rule before this mode-panel step.
            if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B"))
            {
                var modePanel = GetPanelBy(modePageText);
                if (modePanel is ModeOptionPanel)
                {
                    var option = ((ModeOptionPanel)modePanel);
                    // Enum.Parse needs pinName to be a PinNames member name. Every caller here
                    // passes PinNames.X.ToString().
                    option.ReloadInputOption((PinNames)Enum.Parse(typeof(PinNames), pinName), isInput);
                }
            }
        }

        /// <summary>
        /// Binds each created panel to its slice of the model and applies that pin's current rules.
        /// The panel Name selects the slice. Model pins are offset by two: IO1 uses Io3, IO2 uses
        /// Io4, O3 uses Io5, and so on up to O13, which uses Io15.
        /// </summary>
        private void LoadPins(NY1OptionInfo nY1OptionInfo)
        {
            foreach (Panel panel in pinPanels)
            {
                // Names are compared case-sensitively with the PinNames spelling. A panel whose
                // Name differs only in case gets no bindings here.
                if (string.Compare(panel.Name, PinNames.OKY.ToString()) == 0)
                {
                    Oky1OptionPanel oky1OptionPanel = panel as Oky1OptionPanel;
                    // Option lists are filled for the current IC before any binding is added, so
                    // the SelectedIndex bindings point into lists that are already populated.
                    oky1OptionPanel.InitializeOptionsBy(ProjectServices.CurrentProject.IcName);

                    // Binds the OKY input selector to IsInput. Its Format handler calls
                    // ResetExcessInput on each read, and its Parse handler runs the whole
                    // input/output change cascade.
                    oky1IsInputBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky1OptionInfo, "IsInput", false, DataSourceUpdateMode.OnPropertyChanged);
                    oky1IsInputBinding.Format += new ConvertEventHandler(DoOky1IsInputBindingFormat);
                    oky1IsInputBinding.Parse += new ConvertEventHandler(DoOkyIsInputBindingParse);
                    oky1OptionPanel.AddIoTypeBinding(oky1IsInputBinding);
                    oky1OptionPanel.AddEdgeBinding(new Binding("SelectedIndex", nY1OptionInfo.Oky1OptionInfo, "IsEdge", false, DataSourceUpdateMode.OnPropertyChanged));
                    oky1OptionPanel.AddHoldBinding(new Binding("SelectedIndex", nY1OptionInfo.Oky1OptionInfo, "IsHold", false, DataSourceUpdateMode.OnPropertyChanged));
                    oky1OptionPanel.AddIrretriggerBinding(new Binding("SelectedIndex", nY1OptionInfo.Oky1OptionInfo, "IsIrretrigger", false, DataSourceUpdateMode.OnPropertyChanged));
                    oky1OptionPanel.AddDebounceBinding(new Binding("SelectedIndex", nY1OptionInfo.Oky1OptionInfo, "IsFast", false, DataSourceUpdateMode.OnPropertyChanged));
                    // The input-type selector binds to this control, not to the model. Format
                    // computes the index from IsPullLow and DisLowLatch, and Parse writes both
                    // back.
                    oky1InputTypeBinding = new Binding("SelectedIndex", this, "Oky1IntputTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    oky1InputTypeBinding.Format += new ConvertEventHandler(DoOkyInputTypeBindingFormat);
                    oky1InputTypeBinding.Parse += new ConvertEventHandler(DoOkyInputTypeBindingParse);
                    oky1OptionPanel.AddInputTypeBinding(oky1InputTypeBinding);
                    // The trigger-function Parse handler notifies the project of the
                    // random/sequential choice and updates the reset rule before the binding
                    // writes EnRandom.
                    Binding oky1TriggerFunBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky1OptionInfo, "EnRandom", false, DataSourceUpdateMode.OnPropertyChanged);
                    oky1TriggerFunBinding.Parse += new ConvertEventHandler(DoOkyTriggerFunBindingParse);
                    oky1OptionPanel.AddTriggerFunBinding(oky1TriggerFunBinding);
                    oky1OptionPanel.AddResetBinding(new Binding("SelectedIndex", nY1OptionInfo.Oky1OptionInfo, "Reset", false, DataSourceUpdateMode.OnPropertyChanged));
                    // Example: IsDrive false and DisCc false give index 2. DisCc true with IsDrive
                    // true gives Convert.ToInt16(true) = 1. DisCc true with IsDrive false gives 0.
                    if (!nY1OptionInfo.Oky1OptionInfo.IsDrive && !nY1OptionInfo.Oky1OptionInfo.DisCc)
                    {
                        Oky1ConnectedTypeIndex = 2;
                    }
                    else
                    {
                        Oky1ConnectedTypeIndex = Convert.ToInt16(nY1OptionInfo.Oky1OptionInfo.IsDrive);
                    }
                    // The data source is set from the computed index before the connected-type
                    // binding reads that same index.
                    oky1OptionPanel.SetDo01DataSource(Oky1ConnectedTypeIndex);
                    oky1ConnectedTypeBinding = new Binding("SelectedIndex", this, "Oky1ConnectedTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    oky1ConnectedTypeBinding.Format += new ConvertEventHandler(DoOky1ConnectedTypeBindingFormat);
                    oky1ConnectedTypeBinding.Parse += new ConvertEventHandler(DoOky1ConnectedTypeBindingParse);
                    oky1OptionPanel.AddConnectedTypeBinding(oky1ConnectedTypeBinding);
                    Binding oky1CcBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky1OptionInfo, "PercentCc", false, DataSourceUpdateMode.OnPropertyChanged);
                    oky1OptionPanel.AddOutputCurrentBinding(oky1CcBinding);

                    // Rules are applied after all bindings exist. The retrigger, hold,
                    // trigger-function, reset and irretrigger rules are applied only while OKY is
                    // an input.
                    oky1OptionPanel.IsInputOptionRules(nY1OptionInfo.Oky1OptionInfo.IsInput);
                    oky1OptionPanel.LevelRule(
                        nY1OptionInfo.Oky1OptionInfo.IsInput,
                        nY1OptionInfo.Oky1OptionInfo.IsLowActive,
                        nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop,
                        nY1OptionInfo.Oky1OptionInfo.EnLevelSequential);
                    if (nY1OptionInfo.Oky1OptionInfo.IsInput)
                    {
                        // With edge-loop on, both retrigger and hold rules are applied. With only
                        // toggle on, the hold rule alone is applied. With neither, both are
                        // skipped.
                        if (nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop)
                        {
                            oky1OptionPanel.RetriggerRule(
                                nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop);
                            oky1OptionPanel.HoldReule(
                                nY1OptionInfo.Oky1OptionInfo.EnToggle,
                                nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop);
                        }
                        else if (nY1OptionInfo.Oky1OptionInfo.EnToggle)
                        {
                            oky1OptionPanel.HoldReule(
                                nY1OptionInfo.Oky1OptionInfo.EnToggle,
                                nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop);
                        }
                        oky1OptionPanel.TriggerFunctionRule(
                            nY1OptionInfo.Oky1OptionInfo.EnEdgeLoop,
                            nY1OptionInfo.Oky1OptionInfo.EnLevelSequential);
                        oky1OptionPanel.ResetOnOffRule(nY1OptionInfo.Oky1OptionInfo.EnRandom);
                        oky1OptionPanel.HoldIrretriggerRule(nY1OptionInfo.Oky1OptionInfo.IsHold);
                    }
                }
                else if (string.Compare(panel.Name, PinNames.OKY2.ToString()) == 0)
                {
                    DefaultOkyOptionPanel oky2OptionPanel = panel as DefaultOkyOptionPanel;

                    // OKY2 uses the same IsInput pattern as OKY, with its own Format and Parse
                    // handlers.
                    oky2IsInputBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky2OptionInfo, "IsInput", false, DataSourceUpdateMode.OnPropertyChanged);
                    oky2IsInputBinding.Format += new ConvertEventHandler(DoOky2IsInputBindingFormat);
                    oky2IsInputBinding.Parse += new ConvertEventHandler(DoOky2IsInputBindingParse);
                    oky2OptionPanel.AddIoTypeBinding(oky2IsInputBinding);
                    oky2OptionPanel.AddEdgeBinding(new Binding("SelectedIndex", nY1OptionInfo.Oky2OptionInfo, "IsEdge", false, DataSourceUpdateMode.OnPropertyChanged));
                    oky2OptionPanel.AddHoldBinding(new Binding("SelectedIndex", nY1OptionInfo.Oky2OptionInfo, "IsHold", false, DataSourceUpdateMode.OnPropertyChanged));
                    oky2OptionPanel.AddIrretriggerBinding(new Binding("SelectedIndex", nY1OptionInfo.Oky2OptionInfo, "IsIrretrigger", false, DataSourceUpdateMode.OnPropertyChanged));
                    oky2OptionPanel.AddDebounceBinding(new Binding("SelectedIndex", nY1OptionInfo.Oky2OptionInfo, "IsFast", false, DataSourceUpdateMode.OnPropertyChanged));
                    oky2InputTypeBinding = new Binding("SelectedIndex", this, "Oky2IntputTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    oky2InputTypeBinding.Format += new ConvertEventHandler(DoOky2InputTypeBindingFormat);
                    oky2InputTypeBinding.Parse += new ConvertEventHandler(DoOky2InputTypeBindingParse);
                    oky2OptionPanel.AddInputTypeBinding(oky2InputTypeBinding);
                    // From here on, each OKY2 binding with a Parse handler reapplies panel rules
                    // from the incoming value before the binding stores it in the model.
                    Binding oky2PauseResumeBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky2OptionInfo, "DisPause", false, DataSourceUpdateMode.OnPropertyChanged);
                    oky2PauseResumeBinding.Parse += new ConvertEventHandler(DoOky2PauseResumeBindingParse);
                    oky2OptionPanel.AddPauseBinding(oky2PauseResumeBinding);
                    Binding oky2ToggleBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky2OptionInfo, "EnToggle", false, DataSourceUpdateMode.OnPropertyChanged);
                    oky2ToggleBinding.Parse += new ConvertEventHandler(DoOky2ToggleBindingParse);
                    oky2OptionPanel.AddToggleBinding(oky2ToggleBinding);
                    Binding oky2TriggerFunBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky2OptionInfo, "EnRandom", false, DataSourceUpdateMode.OnPropertyChanged);
                    oky2TriggerFunBinding.Parse += new ConvertEventHandler(DoOky2TriggerFuncBindingParse);
                    oky2OptionPanel.AddTriggerFunBinding(oky2TriggerFunBinding);
                    Binding oky2EdgeLoopBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky2OptionInfo, "EnEdgeLoop", false, DataSourceUpdateMode.OnPropertyChanged);
                    oky2EdgeLoopBinding.Parse += new ConvertEventHandler(DoOky2EdgeLoopBindingParse);
                    oky2OptionPanel.AddEdgeLoopBinding(oky2EdgeLoopBinding);
                    Binding oky2LoopOnOffBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky2OptionInfo, "EnRepeatPlayStop", false, DataSourceUpdateMode.OnPropertyChanged);
                    oky2LoopOnOffBinding.Parse += new ConvertEventHandler(DoOky2LoopOnOffBindingParse);
                    oky2OptionPanel.AddLoopOnOffBinding(oky2LoopOnOffBinding);
                    oky2OptionPanel.AddLoopEndBinding(new Binding("SelectedIndex", nY1OptionInfo.Oky2OptionInfo, "IsSqOff", false, DataSourceUpdateMode.OnPropertyChanged));
                    Binding oky2LevelSequentialBinding = new Binding("SelectedIndex", nY1OptionInfo.Oky2OptionInfo, "EnLevelSequential", false, DataSourceUpdateMode.OnPropertyChanged);
                    oky2LevelSequentialBinding.Parse += new ConvertEventHandler(DoOky2LevelSequentialBindingParse);
                    oky2OptionPanel.AddLevelSequentialBinding(oky2LevelSequentialBinding);
                    oky2OptionPanel.AddResetBinding(new Binding("SelectedIndex", nY1OptionInfo.Oky2OptionInfo, "Reset", false, DataSourceUpdateMode.OnPropertyChanged));

                    // Same 2/1/0 connected-type derivation as OKY, using the OKY2 model.
                    if (!nY1OptionInfo.Oky2OptionInfo.IsDrive && !nY1OptionInfo.Oky2OptionInfo.DisCc)
                    {
                        Oky2ConnectedTypeIndex = 2;
                    }
                    else
                    {
                        Oky2ConnectedTypeIndex = Convert.ToInt16(nY1OptionInfo.Oky2OptionInfo.IsDrive);
                    }
                    oky2OptionPanel.SetDo01DataSource(Oky2ConnectedTypeIndex);
                    oky2ConnectedTypeBinding = new Binding("SelectedIndex", this, "oky2ConnectedTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    oky2ConnectedTypeBinding.Format += new ConvertEventHandler(DoOky2ConnectedTypeBindingFormat);
                    oky2ConnectedTypeBinding.Parse += new ConvertEventHandler(DoOky2ConnectedTypeBindingParse);
                    oky2OptionPanel.AddConnectedTypeBinding(oky2ConnectedTypeBinding);
                    oky2OptionPanel.AddOutputCurrentBinding(new Binding("SelectedIndex", nY1OptionInfo.Oky2OptionInfo, "PercentCc", false, DataSourceUpdateMode.OnPropertyChanged));

                    // OKY2's dependent rules are applied only while it is an input. The
                    // retrigger/hold choice follows the same edge-loop-then-toggle order as OKY.
                    oky2OptionPanel.IsInputOptionRules(nY1OptionInfo.Oky2OptionInfo.IsInput);

                    if (nY1OptionInfo.Oky2OptionInfo.IsInput)
                    {
                        oky2OptionPanel.ToggleWithEdgeLoopRule(
                            nY1OptionInfo.Oky2OptionInfo.EnToggle,
                            nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop,
                            !nY1OptionInfo.Oky2OptionInfo.DisPause);
                        oky2OptionPanel.LoopOnOffRule(
                            nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop);
                        oky2OptionPanel.LoopEndRule(
                            nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop,
                            nY1OptionInfo.Oky2OptionInfo.EnRepeatPlayStop);
                        oky2OptionPanel.PauseResumeRule(
                            nY1OptionInfo.Oky2OptionInfo.EnToggle,
                            nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop,
                            nY1OptionInfo.Oky2OptionInfo.EnRepeatPlayStop);
                        oky2OptionPanel.LevelRule(
                            nY1OptionInfo.Oky2OptionInfo.EnLevelSequential,
                            nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop);
                        if (nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop)
                        {
                            oky2OptionPanel.RetriggerRule(
                            nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop);
                        }
                        else if (nY1OptionInfo.Oky2OptionInfo.EnToggle)
                        {
                            oky2OptionPanel.HoldReule(nY1OptionInfo.Oky2OptionInfo.EnToggle);
                        }
                        oky2OptionPanel.ResetOnOffRule(nY1OptionInfo.Oky2OptionInfo.EnRandom);
                        oky2OptionPanel.HoldIrretriggerRule(nY1OptionInfo.Oky2OptionInfo.IsHold);
                    }
                }
                else if (string.Compare(panel.Name, PinNames.IO1.ToString()) == 0)
                {
                    IoOptionPanel io1OptionPanel = panel as IoOptionPanel;
                    io1OptionPanel.InitializeOptionBy(ProjectServices.CurrentProject.IcName);

                    // IO1's selectors bind to the Io3 model entry.
                    io1IsInputBinding = new Binding("SelectedIndex", nY1OptionInfo.Io3, "IsInput", false, DataSourceUpdateMode.OnPropertyChanged);
                    io1IsInputBinding.Format += new ConvertEventHandler(DoIo1IsInputBindingFormat);
                    io1IsInputBinding.Parse += new ConvertEventHandler(DoIo1IsInputBindingParse);
                    io1OptionPanel.AddIoTypeBinding(io1IsInputBinding);

                    // ReadValue pushes the model value into the control right away. Its Format
                    // handler runs ResetExcessInput for IO1, which forces OKY to input when IO1 is
                    // an input and no OKY pin is.
                    io1IsInputBinding.ReadValue();

                    io1OptionPanel.AddEdgeBinding(new Binding("SelectedIndex", nY1OptionInfo.Io3, "IsEdge", false, DataSourceUpdateMode.OnPropertyChanged));
                    io1OptionPanel.AddHoldBinding(new Binding("SelectedIndex", nY1OptionInfo.Io3, "IsHold", false, DataSourceUpdateMode.OnPropertyChanged));
                    io1OptionPanel.AddIrretriggerBinding(new Binding("SelectedIndex", nY1OptionInfo.Io3, "IsIrretrigger", false, DataSourceUpdateMode.OnPropertyChanged));
                    io1OptionPanel.AddDebounceBinding(new Binding("SelectedIndex", nY1OptionInfo.Io3, "IsFast", false, DataSourceUpdateMode.OnPropertyChanged));
                    io1InputTypeBinding = new Binding("SelectedIndex", this, "Io1IntputTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    io1InputTypeBinding.Format += new ConvertEventHandler(DoIo1InputTypeBindingFormat);
                    io1InputTypeBinding.Parse += new ConvertEventHandler(DoIo1InputTypeBindingParse);
                    io1OptionPanel.AddInputTypeBinding(io1InputTypeBinding);
                    // Connected-type index for IO1, derived from Io3 with the same 2/1/0 rule.
                    if (!nY1OptionInfo.Io3.IsDrive && !nY1OptionInfo.Io3.DisCc)
                    {
                        Io1ConnectedTypeIndex = 2;
                    }
                    else
                    {
                        Io1ConnectedTypeIndex = Convert.ToInt16(nY1OptionInfo.Io3.IsDrive);
                    }
                    io1OptionPanel.SetDo01DataSource(Io1ConnectedTypeIndex);
                    io1ConnectedTypeBinding = new Binding("SelectedIndex", this, "Io1ConnectedTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    io1ConnectedTypeBinding.Format += new ConvertEventHandler(DoIo1ConnectedTypeBindingFormat);
                    io1ConnectedTypeBinding.Parse += new ConvertEventHandler(DoIo1ConnectedTypeBindingParse);
                    io1OptionPanel.AddConnectedTypeBinding(io1ConnectedTypeBinding);
                    io1OptionPanel.AddOutputCurrentBinding(new Binding("SelectedIndex", nY1OptionInfo.Io3, "PercentCc", false, DataSourceUpdateMode.OnPropertyChanged));

                    // The hold/irretrigger rule is applied only while the pin is an input.
                    io1OptionPanel.IsInputOptionRules(nY1OptionInfo.Io3.IsInput);
                    if (nY1OptionInfo.Io3.IsInput)
                    {
                        io1OptionPanel.HoldIrretriggerRule(nY1OptionInfo.Io3.IsHold);
                    }
                }
                else if (string.Compare(panel.Name, PinNames.IO2.ToString()) == 0)
                {
                    IoOptionPanel io2OptionPanel = panel as IoOptionPanel;
                    io2OptionPanel.InitializeOptionBy(ProjectServices.CurrentProject.IcName);

                    // IO2 repeats the IO1 setup against the Io4 model entry, including the
                    // immediate ReadValue that runs the input checks.
                    io2IsInputBinding = new Binding("SelectedIndex", nY1OptionInfo.Io4, "IsInput", false, DataSourceUpdateMode.OnPropertyChanged);
                    io2IsInputBinding.Format += new ConvertEventHandler(DoIo2IsInputBindingFormat);
                    io2IsInputBinding.Parse += new ConvertEventHandler(DoIo2IsInputBindingParse);
                    io2OptionPanel.AddIoTypeBinding(io2IsInputBinding);

                    io2IsInputBinding.ReadValue();

                    io2OptionPanel.AddEdgeBinding(new Binding("SelectedIndex", nY1OptionInfo.Io4, "IsEdge", false, DataSourceUpdateMode.OnPropertyChanged));
                    io2OptionPanel.AddHoldBinding(new Binding("SelectedIndex", nY1OptionInfo.Io4, "IsHold", false, DataSourceUpdateMode.OnPropertyChanged));
                    io2OptionPanel.AddIrretriggerBinding(new Binding("SelectedIndex", nY1OptionInfo.Io4, "IsIrretrigger", false, DataSourceUpdateMode.OnPropertyChanged));
                    io2OptionPanel.AddDebounceBinding(new Binding("SelectedIndex", nY1OptionInfo.Io4, "IsFast", false, DataSourceUpdateMode.OnPropertyChanged));
                    io2InputTypeBinding = new Binding("SelectedIndex", this, "Io2IntputTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    io2InputTypeBinding.Format += new ConvertEventHandler(DoIo2InputTypeBindingFormat);
                    io2InputTypeBinding.Parse += new ConvertEventHandler(DoIo2InputTypeBindingParse);
                    io2OptionPanel.AddInputTypeBinding(io2InputTypeBinding);
                    if (!nY1OptionInfo.Io4.IsDrive && !nY1OptionInfo.Io4.DisCc)
                    {
                        Io2ConnectedTypeIndex = 2;
                    }
                    else
                    {
                        Io2ConnectedTypeIndex = Convert.ToInt16(nY1OptionInfo.Io4.IsDrive);
                    }
                    io2OptionPanel.SetDo01DataSource(Io2ConnectedTypeIndex);
                    io2ConnectedTypeBinding = new Binding("SelectedIndex", this, "Io2ConnectedTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    io2ConnectedTypeBinding.Format += new ConvertEventHandler(DoIo2ConnectedTypeBindingFormat);
                    io2ConnectedTypeBinding.Parse += new ConvertEventHandler(DoIo2ConnectedTypeBindingParse);
                    io2OptionPanel.AddConnectedTypeBinding(io2ConnectedTypeBinding);
                    io2OptionPanel.AddOutputCurrentBinding(new Binding("SelectedIndex", nY1OptionInfo.Io4, "PercentCc", false, DataSourceUpdateMode.OnPropertyChanged));

                    io2OptionPanel.IsInputOptionRules(nY1OptionInfo.Io4.IsInput);
                    if (nY1OptionInfo.Io4.IsInput)
                    {
                        io2OptionPanel.HoldIrretriggerRule(nY1OptionInfo.Io4.IsHold);
                    }
                }
                else if (string.Compare(panel.Name, PinNames.O3.ToString()) == 0)
                {
                    SwitchModeIoOptionPanel io3OptionPanel = panel as SwitchModeIoOptionPanel;
                    io3OptionPanel.InitializeOptionBy(ProjectServices.CurrentProject.IcName);

                    // O3 has no IsInput binding. Only its input type and connected type are bound,
                    // both to Io5.
                    io3InputTypeBinding = new Binding("SelectedIndex", this, "Io3IntputTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    io3InputTypeBinding.Format += new ConvertEventHandler(DoIo3InputTypeBindingFormat);
                    io3InputTypeBinding.Parse += new ConvertEventHandler(DoIo3InputTypeBindingParse);
                    io3OptionPanel.AddInputTypeBinding(io3InputTypeBinding);

                    // Reads the input-type index straight away, so the O3 selector shows the value
                    // computed from Io5's pull-low and latch flags.
                    io3InputTypeBinding.ReadValue();

                    if (!nY1OptionInfo.Io5.IsDrive && !nY1OptionInfo.Io5.DisCc)
                    {
                        Io3ConnectedTypeIndex = 2;
                    }
                    else
                    {
                        Io3ConnectedTypeIndex = Convert.ToInt16(nY1OptionInfo.Io5.IsDrive);
                    }
                    io3OptionPanel.SetDo01DataSource(Io3ConnectedTypeIndex);
                    io3ConnectedTypeBinding = new Binding("SelectedIndex", this, "Io3ConnectedTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    io3ConnectedTypeBinding.Format += new ConvertEventHandler(DoIo3ConnectedTypeBindingFormat);
                    io3ConnectedTypeBinding.Parse += new ConvertEventHandler(DoIo3ConnectedTypeBindingParse);
                    io3OptionPanel.AddConnectedTypeBinding(io3ConnectedTypeBinding);
                    io3OptionPanel.AddOutputCurrentBinding(new Binding("SelectedIndex", nY1OptionInfo.Io5, "PercentCc", false, DataSourceUpdateMode.OnPropertyChanged));

                    // O3 counts as an input whenever Io5 is not in normal mode.
                    io3OptionPanel.IsInputOptionRules(!nY1OptionInfo.Io5.IsNormalMode);
                }
                else if (string.Compare(panel.Name, PinNames.O4.ToString()) == 0)
                {
                    DefaultOptionPanel io4OptionPanel = panel as DefaultOptionPanel;

                    // O4 to O13 get only a connected-type binding and an output-current binding,
                    // each against model entries Io6 to Io15.
                    if (!nY1OptionInfo.Io6.IsDrive && !nY1OptionInfo.Io6.DisCc)
                    {
                        Io4ConnectedTypeIndex = 2;
                    }
                    else
                    {
                        Io4ConnectedTypeIndex = Convert.ToInt16(nY1OptionInfo.Io6.IsDrive);
                    }
                    io4OptionPanel.SetDo01DataSource(Io4ConnectedTypeIndex);
                    io4ConnectedTypeBinding = new Binding("SelectedIndex", this, "Io4ConnectedTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    io4ConnectedTypeBinding.Format += new ConvertEventHandler(DoIo4ConnectedTypeBindingFormat);
                    io4ConnectedTypeBinding.Parse += new ConvertEventHandler(DoIo4ConnectedTypeBindingParse);
                    io4OptionPanel.AddConnectedTypeBinding(io4ConnectedTypeBinding);
                    io4OptionPanel.AddOutputCurrentBinding(new Binding("SelectedIndex", nY1OptionInfo.Io6, "PercentCc", false, DataSourceUpdateMode.OnPropertyChanged));
                }
                else if (string.Compare(panel.Name, PinNames.O5.ToString()) == 0)
                {
                    DefaultOptionPanel io5OptionPanel = panel as DefaultOptionPanel;
                    if (!nY1OptionInfo.Io7.IsDrive && !nY1OptionInfo.Io7.DisCc)
                    {
                        Io5ConnectedTypeIndex = 2;
                    }
                    else
                    {
                        Io5ConnectedTypeIndex = Convert.ToInt16(nY1OptionInfo.Io7.IsDrive);
                    }
                    io5OptionPanel.SetDo01DataSource(Io5ConnectedTypeIndex);
                    io5ConnectedTypeBinding = new Binding("SelectedIndex", this, "Io5ConnectedTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    io5ConnectedTypeBinding.Format += new ConvertEventHandler(DoIo5ConnectedTypeBindingFormat);
                    io5ConnectedTypeBinding.Parse += new ConvertEventHandler(DoIo5ConnectedTypeBindingParse);
                    io5OptionPanel.AddConnectedTypeBinding(io5ConnectedTypeBinding);
                    io5OptionPanel.AddOutputCurrentBinding(new Binding("SelectedIndex", nY1OptionInfo.Io7, "PercentCc", false, DataSourceUpdateMode.OnPropertyChanged));

                }
                else if (string.Compare(panel.Name, PinNames.O6.ToString()) == 0)
                {
                    DefaultOptionPanel io6OptionPanel = panel as DefaultOptionPanel;
                    if (!nY1OptionInfo.Io8.IsDrive && !nY1OptionInfo.Io8.DisCc)
                    {
                        Io6ConnectedTypeIndex = 2;
                    }
                    else
                    {
                        Io6ConnectedTypeIndex = Convert.ToInt16(nY1OptionInfo.Io8.IsDrive);
                    }
                    io6OptionPanel.SetDo01DataSource(Io6ConnectedTypeIndex);
                    io6ConnectedTypeBinding = new Binding("SelectedIndex", this, "Io6ConnectedTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    io6ConnectedTypeBinding.Format += new ConvertEventHandler(DoIo6ConnectedTypeBindingFormat);
                    io6ConnectedTypeBinding.Parse += new ConvertEventHandler(DoIo6ConnectedTypeBindingParse);
                    io6OptionPanel.AddConnectedTypeBinding(io6ConnectedTypeBinding);
                    io6OptionPanel.AddOutputCurrentBinding(new Binding("SelectedIndex", nY1OptionInfo.Io8, "PercentCc", false, DataSourceUpdateMode.OnPropertyChanged));

                }
                else if (string.Compare(panel.Name, PinNames.O7.ToString()) == 0)
                {
                    DefaultOptionPanel io7OptionPanel = panel as DefaultOptionPanel;
                    if (!nY1OptionInfo.Io9.IsDrive && !nY1OptionInfo.Io9.DisCc)
                    {
                        Io7ConnectedTypeIndex = 2;
                    }
                    else
                    {
                        Io7ConnectedTypeIndex = Convert.ToInt16(nY1OptionInfo.Io9.IsDrive);
                    }
                    io7OptionPanel.SetDo01DataSource(Io7ConnectedTypeIndex);
                    io7ConnectedTypeBinding = new Binding("SelectedIndex", this, "Io7ConnectedTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    io7ConnectedTypeBinding.Format += new ConvertEventHandler(DoIo7ConnectedTypeBindingFormat);
                    io7ConnectedTypeBinding.Parse += new ConvertEventHandler(DoIo7ConnectedTypeBindingParse);
                    io7OptionPanel.AddConnectedTypeBinding(io7ConnectedTypeBinding);
                    io7OptionPanel.AddOutputCurrentBinding(new Binding("SelectedIndex", nY1OptionInfo.Io9, "PercentCc", false, DataSourceUpdateMode.OnPropertyChanged));

                }
                else if (string.Compare(panel.Name, PinNames.O8.ToString()) == 0)
                {
                    DefaultOptionPanel io8OptionPanel = panel as DefaultOptionPanel;
                    if (!nY1OptionInfo.Io10.IsDrive && !nY1OptionInfo.Io10.DisCc)
                    {
                        Io8ConnectedTypeIndex = 2;
                    }
                    else
                    {
                        Io8ConnectedTypeIndex = Convert.ToInt16(nY1OptionInfo.Io10.IsDrive);
                    }
                    io8OptionPanel.SetDo01DataSource(Io8ConnectedTypeIndex);
                    io8ConnectedTypeBinding = new Binding("SelectedIndex", this, "Io8ConnectedTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    io8ConnectedTypeBinding.Format += new ConvertEventHandler(DoIo8ConnectedTypeBindingFormat);
                    io8ConnectedTypeBinding.Parse += new ConvertEventHandler(DoIo8ConnectedTypeBindingParse);
                    io8OptionPanel.AddConnectedTypeBinding(io8ConnectedTypeBinding);
                    io8OptionPanel.AddOutputCurrentBinding(new Binding("SelectedIndex", nY1OptionInfo.Io10, "PercentCc", false, DataSourceUpdateMode.OnPropertyChanged));

                }
                else if (string.Compare(panel.Name, PinNames.O9.ToString()) == 0)
                {
                    DefaultOptionPanel io9OptionPanel = panel as DefaultOptionPanel;
                    if (!nY1OptionInfo.Io11.IsDrive && !nY1OptionInfo.Io11.DisCc)
                    {
                        Io9ConnectedTypeIndex = 2;
                    }
                    else
                    {
                        Io9ConnectedTypeIndex = Convert.ToInt16(nY1OptionInfo.Io11.IsDrive);
                    }
                    io9OptionPanel.SetDo01DataSource(Io9ConnectedTypeIndex);
                    io9ConnectedTypeBinding = new Binding("SelectedIndex", this, "Io9ConnectedTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    io9ConnectedTypeBinding.Format += new ConvertEventHandler(DoIo9ConnectedTypeBindingFormat);
                    io9ConnectedTypeBinding.Parse += new ConvertEventHandler(DoIo9ConnectedTypeBindingParse);
                    io9OptionPanel.AddConnectedTypeBinding(io9ConnectedTypeBinding);
                    io9OptionPanel.AddOutputCurrentBinding(new Binding("SelectedIndex", nY1OptionInfo.Io11, "PercentCc", false, DataSourceUpdateMode.OnPropertyChanged));

                }
                else if (string.Compare(panel.Name, PinNames.O10.ToString()) == 0)
                {
                    DefaultOptionPanel io10OptionPanel = panel as DefaultOptionPanel;
                    if (!nY1OptionInfo.Io12.IsDrive && !nY1OptionInfo.Io12.DisCc)
                    {
                        Io10ConnectedTypeIndex = 2;
                    }
                    else
                    {
                        Io10ConnectedTypeIndex = Convert.ToInt16(nY1OptionInfo.Io12.IsDrive);
                    }
                    io10OptionPanel.SetDo01DataSource(Io10ConnectedTypeIndex);
                    io10ConnectedTypeBinding = new Binding("SelectedIndex", this, "Io10ConnectedTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    io10ConnectedTypeBinding.Format += new ConvertEventHandler(DoIo10ConnectedTypeBindingFormat);
                    io10ConnectedTypeBinding.Parse += new ConvertEventHandler(DoIo10ConnectedTypeBindingParse);
                    io10OptionPanel.AddConnectedTypeBinding(io10ConnectedTypeBinding);
                    io10OptionPanel.AddOutputCurrentBinding(new Binding("SelectedIndex", nY1OptionInfo.Io12, "PercentCc", false, DataSourceUpdateMode.OnPropertyChanged));

                }
                else if (string.Compare(panel.Name, PinNames.O11.ToString()) == 0)
                {
                    DefaultOptionPanel io11OptionPanel = panel as DefaultOptionPanel;
                    if (!nY1OptionInfo.Io13.IsDrive && !nY1OptionInfo.Io13.DisCc)
                    {
                        Io11ConnectedTypeIndex = 2;
                    }
                    else
                    {
                        Io11ConnectedTypeIndex = Convert.ToInt16(nY1OptionInfo.Io13.IsDrive);
                    }
                    io11OptionPanel.SetDo01DataSource(Io11ConnectedTypeIndex);
                    io11ConnectedTypeBinding = new Binding("SelectedIndex", this, "Io11ConnectedTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    io11ConnectedTypeBinding.Format += new ConvertEventHandler(DoIo11ConnectedTypeBindingFormat);
                    io11ConnectedTypeBinding.Parse += new ConvertEventHandler(DoIo11ConnectedTypeBindingParse);
                    io11OptionPanel.AddConnectedTypeBinding(io11ConnectedTypeBinding);
                    io11OptionPanel.AddOutputCurrentBinding(new Binding("SelectedIndex", nY1OptionInfo.Io13, "PercentCc", false, DataSourceUpdateMode.OnPropertyChanged));

                }
                else if (string.Compare(panel.Name, PinNames.O12.ToString()) == 0)
                {
                    DefaultOptionPanel io12OptionPanel = panel as DefaultOptionPanel;
                    if (!nY1OptionInfo.Io14.IsDrive && !nY1OptionInfo.Io14.DisCc)
                    {
                        Io12ConnectedTypeIndex = 2;
                    }
                    else
                    {
                        Io12ConnectedTypeIndex = Convert.ToInt16(nY1OptionInfo.Io14.IsDrive);
                    }
                    io12OptionPanel.SetDo01DataSource(Io12ConnectedTypeIndex);
                    io12ConnectedTypeBinding = new Binding("SelectedIndex", this, "Io12ConnectedTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    io12ConnectedTypeBinding.Format += new ConvertEventHandler(DoIo12ConnectedTypeBindingFormat);
                    io12ConnectedTypeBinding.Parse += new ConvertEventHandler(DoIo12ConnectedTypeBindingParse);
                    io12OptionPanel.AddConnectedTypeBinding(io12ConnectedTypeBinding);
                    io12OptionPanel.AddOutputCurrentBinding(new Binding("SelectedIndex", nY1OptionInfo.Io14, "PercentCc", false, DataSourceUpdateMode.OnPropertyChanged));

                }
                else if (string.Compare(panel.Name, PinNames.O13.ToString()) == 0)
                {
                    DefaultOptionPanel io13OptionPanel = panel as DefaultOptionPanel;
                    if (!nY1OptionInfo.Io15.IsDrive && !nY1OptionInfo.Io15.DisCc)
                    {
                        Io13ConnectedTypeIndex = 2;
                    }
                    else
                    {
                        Io13ConnectedTypeIndex = Convert.ToInt16(nY1OptionInfo.Io15.IsDrive);
                    }
                    io13OptionPanel.SetDo01DataSource(Io13ConnectedTypeIndex);
                    io13ConnectedTypeBinding = new Binding("SelectedIndex", this, "Io13ConnectedTypeIndex", false, DataSourceUpdateMode.OnPropertyChanged);
                    io13ConnectedTypeBinding.Format += new ConvertEventHandler(DoIo13ConnectedTypeBindingFormat);
                    io13ConnectedTypeBinding.Parse += new ConvertEventHandler(DoIo13ConnectedTypeBindingParse);
                    io13OptionPanel.AddConnectedTypeBinding(io13ConnectedTypeBinding);
                    io13OptionPanel.AddOutputCurrentBinding(new Binding("SelectedIndex", nY1OptionInfo.Io15, "PercentCc", false, DataSourceUpdateMode.OnPropertyChanged));

                }
                else if (string.Compare(panel.Name, internalPageText) == 0)
                {
                    ((InternalOptionPanel)panel).LoadBy(nY1OptionInfo, ProjectServices.CurrentProject.IcName);
                }
                else if (string.Compare(panel.Name, modePageText) == 0)
                {
                    ((ModeOptionPanel)panel).LoadBy(nY1OptionInfo);
                }
            }
        }

        /// <summary>
        /// Keeps input assignments consistent after one pin's input state changes. EV and other IC
        /// series follow different rules. It can force other pins' IsInput, re-read their bindings
        /// and reapply their rules, and the re-reads run these checks again through the Format
        /// handlers.
        /// </summary>
        private void ResetExcessInput(PinNames pinName, bool isInput)
        {
            // In EV, IO1 and IO2 are forced to output only when both OKY and OKY2 are outputs.
            if (ProjectServices.CurrentProject.IcName == IcSeries.EV)
            {
                switch (pinName)
                {
                    case PinNames.OKY:
                        {
                            // Example: OKY becomes output while OKY2 is already output. Io3 and
                            // Io4 are set to false, and ReadValue runs ResetExcessInput(IO1,
                            // false), which changes nothing further.
                            if (!isInput && !nY1OptionInfo.Oky2OptionInfo.IsInput)
                            {
                                nY1OptionInfo.Io3.IsInput = isInput;
                                nY1OptionInfo.Io4.IsInput = isInput;

                                if (io1IsInputBinding != null)
                                {
                                    io1IsInputBinding.ReadValue();
                                    IsInputOptionRulesBy(PinNames.IO1.ToString(), isInput);
                                }
                                if (io2IsInputBinding != null)
                                {
                                    io2IsInputBinding.ReadValue();
                                    IsInputOptionRulesBy(PinNames.IO2.ToString(), isInput);
                                }
                            }
                            else
                            {
                                // In this branch the IO1 and IO2 rules are reapplied with OKY's
                                // new state, not their own. Each null check skips a pin whose
                                // binding was never created.
                                if (io1IsInputBinding != null)
                                {
                                    IsInputOptionRulesBy(
                                        PinNames.IO1.ToString(),
                                        isInput);
                                }
                                if (io2IsInputBinding != null)
                                {
                                    IsInputOptionRulesBy(
                                        PinNames.IO2.ToString(),
                                        isInput);
                                }
                            }
                            break;
                        }
                    case PinNames.OKY2:
                        {
                            if (!isInput && !nY1OptionInfo.Oky1OptionInfo.IsInput)
                            {
                                nY1OptionInfo.Io3.IsInput = isInput;
                                nY1OptionInfo.Io4.IsInput = isInput;

                                if (io1IsInputBinding != null)
                                {
                                    io1IsInputBinding.ReadValue();
                                    IsInputOptionRulesBy(PinNames.IO1.ToString(), isInput);
                                }
                                if (io2IsInputBinding != null)
                                {
                                    io2IsInputBinding.ReadValue();
                                    IsInputOptionRulesBy(PinNames.IO2.ToString(), isInput);
                                }
                            }
                            else
                            {
                                if (io1IsInputBinding != null)
                                {
                                    IsInputOptionRulesBy(
                                        PinNames.IO1.ToString(),
                                        isInput);
                                }
                                if (io2IsInputBinding != null)
                                {
                                    IsInputOptionRulesBy(
                                        PinNames.IO2.ToString(),
                                        isInput);
                                }
                            }
                            break;
                        }
                    default:
                        {
                            // When an IO pin becomes an input while neither OKY pin is one, OKY is
                            // forced to input, because at least one OKY must be an input alongside
                            // an input IO pin.
                            if (isInput && !nY1OptionInfo.Oky1OptionInfo.IsInput && !nY1OptionInfo.Oky2OptionInfo.IsInput)
                            {
                                nY1OptionInfo.Oky1OptionInfo.IsInput = true;

                                if (oky1IsInputBinding != null)
                                {
                                    // Re-reading the OKY binding shows the forced state and runs
                                    // ResetExcessInput for OKY through its Format handler.
                                    oky1IsInputBinding.ReadValue();
                                    IsInputOptionRulesBy(
                                        PinNames.OKY.ToString(),
                                        true);
                                }
                                // to show OKY page
                                if (Oky1InputChanged != null)
                                {
                                    Oky1InputChanged(this, new OptionEnabledEventArgs(nY1OptionInfo.Oky1OptionInfo.IsInput));
                                }
                            }
                            break;
                        }
                }
            }
            else
            {
                // For IC series other than EV, OKY alone decides whether IO1 and IO2 can stay
                // inputs.
                switch (pinName)
                {
                    case PinNames.OKY:
                        {
                            // OKY going to output forces IO1 to output. IO2 is forced too, except
                            // on IC names containing "03A", "03B" or "05A".
                            if (!isInput)
                            {
                                nY1OptionInfo.Io3.IsInput = false;
                                if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B") && !ProjectServices.CurrentProject.IcName.ToString().Contains("05A"))
                                {
                                    nY1OptionInfo.Io4.IsInput = false;
                                }

                                if (io1IsInputBinding != null)
                                {
                                    io1IsInputBinding.ReadValue();
                                    IsInputOptionRulesBy(PinNames.IO1.ToString(), false);
                                }
                                if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B") && !ProjectServices.CurrentProject.IcName.ToString().Contains("05A"))
                                {
                                    if (io2IsInputBinding != null)
                                    {
                                        io2IsInputBinding.ReadValue();
                                        IsInputOptionRulesBy(PinNames.IO2.ToString(), false);
                                    }
                                }
                            }
                            else
                            {
                                // When OKY becomes an input, IO1 and IO2 keep their own model
                                // input states and only have their rules reapplied.
                                if (io1IsInputBinding != null)
                                {
                                    IsInputOptionRulesBy(
                                        PinNames.IO1.ToString(),
                                        nY1OptionInfo.Io3.IsInput);
                                }
                                if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B") && !ProjectServices.CurrentProject.IcName.ToString().Contains("05A"))
                                {
                                    if (io2IsInputBinding != null)
                                    {
                                        IsInputOptionRulesBy(
                                            PinNames.IO2.ToString(),
                                            nY1OptionInfo.Io4.IsInput);
                                    }
                                }
                            }
                            break;
                        }
                    default:
                        {
                            // Example: IO1 becomes an input while OKY is an output. OKY is set to
                            // input, its binding re-read, its rules applied, and Oky1InputChanged
                            // raised with true.
                            if (isInput && !nY1OptionInfo.Oky1OptionInfo.IsInput)
                            {
                                nY1OptionInfo.Oky1OptionInfo.IsInput = true;

                                if (oky1IsInputBinding != null)
                                {
                                    oky1IsInputBinding.ReadValue();
                                    IsInputOptionRulesBy(
                                        PinNames.OKY.ToString(),
                                        true);
                                }
                                // to show OKY page
                                if (Oky1InputChanged != null)
                                {
                                    Oky1InputChanged(this, new OptionEnabledEventArgs(nY1OptionInfo.Oky1OptionInfo.IsInput));
                                }
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Writes the O13 connected-type choice into Io15. Index 2 clears both flags and also the
        /// model-wide DisCc. Index 0 or 1 sets DisCc and stores the index as IsDrive, then lets the
        /// project recompute the model-wide flag.
        /// </summary>
        private void DoIo13ConnectedTypeBindingParse(object sender, ConvertEventArgs e)
        {
            // Only control-to-model conversions to int are handled. Other target types pass
            // through unchanged.
            if (e.DesiredType != typeof(int)) { return; }

            if (int.Parse(e.Value.ToString()) == 2)
            {
                nY1OptionInfo.Io15.DisCc = false;
                nY1OptionInfo.Io15.IsDrive = false;
                nY1OptionInfo.DisCc = false;
            }
            else
            {
                nY1OptionInfo.Io15.DisCc = true;
                // Convert.ToBoolean of the boxed index gives false for 0 and true for 1.
                nY1OptionInfo.Io15.IsDrive = Convert.ToBoolean(e.Value);
                ProjectServices.CheckAndSetDisCc();
            }
        }

        /// <summary>
        /// Turns Io15's flags into the O13 index: 2 when DisCc is false, otherwise IsDrive as 0 or
        /// 1. This test reads DisCc alone, while LoadPins also checks IsDrive.
        /// </summary>
        private void DoIo13ConnectedTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (!nY1OptionInfo.Io15.DisCc)
            {
                e.Value = int.Parse("2");
            }
            else
            {
                e.Value = Convert.ToInt16(nY1OptionInfo.Io15.IsDrive);
            }
        }

        /// <summary>
        /// O12 handler. It uses the same three-way mapping on Io14, as do the Parse and Format
        /// pairs below, down to OKY.
        /// </summary>
        private void DoIo12ConnectedTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (int.Parse(e.Value.ToString()) == 2)
            {
                nY1OptionInfo.Io14.DisCc = false;
                nY1OptionInfo.Io14.IsDrive = false;
                nY1OptionInfo.DisCc = false;
            }
            else
            {
                nY1OptionInfo.Io14.DisCc = true;
                nY1OptionInfo.Io14.IsDrive = Convert.ToBoolean(e.Value);
                ProjectServices.CheckAndSetDisCc();
            }
        }

        private void DoIo12ConnectedTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (!nY1OptionInfo.Io14.DisCc)
            {
                e.Value = int.Parse("2");
            }
            else
            {
                e.Value = Convert.ToInt16(nY1OptionInfo.Io14.IsDrive);
            }
        }

        private void DoIo11ConnectedTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (int.Parse(e.Value.ToString()) == 2)
            {
                nY1OptionInfo.Io13.DisCc = false;
                nY1OptionInfo.Io13.IsDrive = false;
                nY1OptionInfo.DisCc = false;
            }
            else
            {
                nY1OptionInfo.Io13.DisCc = true;
                nY1OptionInfo.Io13.IsDrive = Convert.ToBoolean(e.Value);
                ProjectServices.CheckAndSetDisCc();
            }
        }

        private void DoIo11ConnectedTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (!nY1OptionInfo.Io13.DisCc)
            {
                e.Value = int.Parse("2");
            }
            else
            {
                e.Value = Convert.ToInt16(nY1OptionInfo.Io13.IsDrive);
            }
        }

        /// <summary>
        /// O10 to Io12. Selecting 2 clears the model-wide DisCc directly, while selecting 0 or 1
        /// leaves the model-wide value to ProjectServices.CheckAndSetDisCc.
        /// </summary>
        private void DoIo10ConnectedTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (int.Parse(e.Value.ToString()) == 2)
            {
                nY1OptionInfo.Io12.DisCc = false;
                nY1OptionInfo.Io12.IsDrive = false;
                nY1OptionInfo.DisCc = false;
            }
            else
            {
                nY1OptionInfo.Io12.DisCc = true;
                nY1OptionInfo.Io12.IsDrive = Convert.ToBoolean(e.Value);
                ProjectServices.CheckAndSetDisCc();
            }
        }

        private void DoIo10ConnectedTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (!nY1OptionInfo.Io12.DisCc)
            {
                e.Value = int.Parse("2");
            }
            else
            {
                e.Value = Convert.ToInt16(nY1OptionInfo.Io12.IsDrive);
            }
        }

        private void DoIo9ConnectedTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (int.Parse(e.Value.ToString()) == 2)
            {
                nY1OptionInfo.Io11.DisCc = false;
                nY1OptionInfo.Io11.IsDrive = false;
                nY1OptionInfo.DisCc = false;
            }
            else
            {
                nY1OptionInfo.Io11.DisCc = true;
                nY1OptionInfo.Io11.IsDrive = Convert.ToBoolean(e.Value);
                ProjectServices.CheckAndSetDisCc();
            }
        }

        private void DoIo9ConnectedTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (!nY1OptionInfo.Io11.DisCc)
            {
                e.Value = int.Parse("2");
            }
            else
            {
                e.Value = Convert.ToInt16(nY1OptionInfo.Io11.IsDrive);
            }
        }

        private void DoIo8ConnectedTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (int.Parse(e.Value.ToString()) == 2)
            {
                nY1OptionInfo.Io10.DisCc = false;
                nY1OptionInfo.Io10.IsDrive = false;
                nY1OptionInfo.DisCc = false;
            }
            else
            {
                nY1OptionInfo.Io10.DisCc = true;
                nY1OptionInfo.Io10.IsDrive = Convert.ToBoolean(e.Value);
                ProjectServices.CheckAndSetDisCc();
            }
        }

        private void DoIo8ConnectedTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (!nY1OptionInfo.Io10.DisCc)
            {
                e.Value = int.Parse("2");
            }
            else
            {
                e.Value = Convert.ToInt16(nY1OptionInfo.Io10.IsDrive);
            }
        }

        private void DoIo7ConnectedTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (int.Parse(e.Value.ToString()) == 2)
            {
                nY1OptionInfo.Io9.DisCc = false;
                nY1OptionInfo.Io9.IsDrive = false;
                nY1OptionInfo.DisCc = false;
            }
            else
            {
                nY1OptionInfo.Io9.DisCc = true;
                nY1OptionInfo.Io9.IsDrive = Convert.ToBoolean(e.Value);
                ProjectServices.CheckAndSetDisCc();
            }
        }

        private void DoIo7ConnectedTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (!nY1OptionInfo.Io9.DisCc)
            {
                e.Value = int.Parse("2");
            }
            else
            {
                e.Value = Convert.ToInt16(nY1OptionInfo.Io9.IsDrive);
            }
        }

        private void DoIo6ConnectedTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (int.Parse(e.Value.ToString()) == 2)
            {
                nY1OptionInfo.Io8.DisCc = false;
                nY1OptionInfo.Io8.IsDrive = false;
                nY1OptionInfo.DisCc = false;
            }
            else
            {
                nY1OptionInfo.Io8.DisCc = true;
                nY1OptionInfo.Io8.IsDrive = Convert.ToBoolean(e.Value);
                ProjectServices.CheckAndSetDisCc();
            }
        }

        private void DoIo6ConnectedTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (!nY1OptionInfo.Io8.DisCc)
            {
                e.Value = int.Parse("2");
            }
            else
            {
                e.Value = Convert.ToInt16(nY1OptionInfo.Io8.IsDrive);
            }
        }

        /// <summary>
        /// O5 to Io7, using the same 2/1/0 index meaning as the other connected-type handlers.
        /// </summary>
        private void DoIo5ConnectedTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (int.Parse(e.Value.ToString()) == 2)
            {
                nY1OptionInfo.Io7.DisCc = false;
                nY1OptionInfo.Io7.IsDrive = false;
                nY1OptionInfo.DisCc = false;
            }
            else
            {
                nY1OptionInfo.Io7.DisCc = true;
                nY1OptionInfo.Io7.IsDrive = Convert.ToBoolean(e.Value);
                ProjectServices.CheckAndSetDisCc();
            }
        }

        private void DoIo5ConnectedTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (!nY1OptionInfo.Io7.DisCc)
            {
                e.Value = int.Parse("2");
            }
            else
            {
                e.Value = Convert.ToInt16(nY1OptionInfo.Io7.IsDrive);
            }
        }

        private void DoIo4ConnectedTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (int.Parse(e.Value.ToString()) == 2)
            {
                nY1OptionInfo.Io6.DisCc = false;
                nY1OptionInfo.Io6.IsDrive = false;
                nY1OptionInfo.DisCc = false;
            }
            else
            {
                nY1OptionInfo.Io6.DisCc = true;
                nY1OptionInfo.Io6.IsDrive = Convert.ToBoolean(e.Value);
                ProjectServices.CheckAndSetDisCc();
            }
        }

        private void DoIo4ConnectedTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (!nY1OptionInfo.Io6.DisCc)
            {
                e.Value = int.Parse("2");
            }
            else
            {
                e.Value = Convert.ToInt16(nY1OptionInfo.Io6.IsDrive);
            }
        }

        /// <summary>
        /// O3 to Io5. This is the connected-type half of the O3 panel, beside the input-type
        /// handlers further down.
        /// </summary>
        private void DoIo3ConnectedTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (int.Parse(e.Value.ToString()) == 2)
            {
                nY1OptionInfo.Io5.DisCc = false;
                nY1OptionInfo.Io5.IsDrive = false;
                nY1OptionInfo.DisCc = false;
            }
            else
            {
                nY1OptionInfo.Io5.DisCc = true;
                nY1OptionInfo.Io5.IsDrive = Convert.ToBoolean(e.Value);
                ProjectServices.CheckAndSetDisCc();
            }
        }

        private void DoIo3ConnectedTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (!nY1OptionInfo.Io5.DisCc)
            {
                e.Value = int.Parse("2");
            }
            else
            {
                e.Value = Convert.ToInt16(nY1OptionInfo.Io5.IsDrive);
            }
        }

        private void DoIo2ConnectedTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }


            if (int.Parse(e.Value.ToString()) == 2)
            {
                nY1OptionInfo.Io4.DisCc = false;
                nY1OptionInfo.Io4.IsDrive = false;
                nY1OptionInfo.DisCc = false;
            }
            else
            {
                nY1OptionInfo.Io4.DisCc = true;
                nY1OptionInfo.Io4.IsDrive = Convert.ToBoolean(e.Value);
                ProjectServices.CheckAndSetDisCc();
            }
        }

        private void DoIo2ConnectedTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (!nY1OptionInfo.Io4.DisCc)
            {
                e.Value = int.Parse("2");
            }
            else
            {
                e.Value = Convert.ToInt16(nY1OptionInfo.Io4.IsDrive);
            }
        }

        /// <summary>
        /// IO1 to Io3. Example: choosing index 1 sets Io3.DisCc true and Io3.IsDrive true, and the
        /// Format handler then returns 1.
        /// </summary>
        private void DoIo1ConnectedTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (int.Parse(e.Value.ToString()) == 2)
            {
                nY1OptionInfo.Io3.DisCc = false;
                nY1OptionInfo.Io3.IsDrive = false;
                nY1OptionInfo.DisCc = false;
            }
            else
            {
                nY1OptionInfo.Io3.DisCc = true;
                nY1OptionInfo.Io3.IsDrive = Convert.ToBoolean(e.Value);
                ProjectServices.CheckAndSetDisCc();
            }
        }

        private void DoIo1ConnectedTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (!nY1OptionInfo.Io3.DisCc)
            {
                e.Value = int.Parse("2");
            }
            else
            {
                e.Value = Convert.ToInt16(nY1OptionInfo.Io3.IsDrive);
            }
        }

        /// <summary>
        /// OKY2 to Oky2OptionInfo, using the same 2/1/0 mapping.
        /// </summary>
        private void DoOky2ConnectedTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (int.Parse(e.Value.ToString()) == 2)
            {
                nY1OptionInfo.Oky2OptionInfo.DisCc = false;
                nY1OptionInfo.Oky2OptionInfo.IsDrive = false;
                nY1OptionInfo.DisCc = false;
            }
            else
            {
                nY1OptionInfo.Oky2OptionInfo.DisCc = true;
                nY1OptionInfo.Oky2OptionInfo.IsDrive = Convert.ToBoolean(e.Value);
                ProjectServices.CheckAndSetDisCc();
            }
        }

        private void DoOky2ConnectedTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (!nY1OptionInfo.Oky2OptionInfo.DisCc)
            {
                e.Value = int.Parse("2");
            }
            else
            {
                e.Value = Convert.ToInt16(nY1OptionInfo.Oky2OptionInfo.IsDrive);
            }
        }

        /// <summary>
        /// OKY to Oky1OptionInfo, using the same 2/1/0 mapping.
        /// </summary>
        private void DoOky1ConnectedTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (int.Parse(e.Value.ToString()) == 2)
            {
                nY1OptionInfo.Oky1OptionInfo.DisCc = false;
                nY1OptionInfo.Oky1OptionInfo.IsDrive = false;
                nY1OptionInfo.DisCc = false;
            }
            else
            {
                nY1OptionInfo.Oky1OptionInfo.DisCc = true;
                nY1OptionInfo.Oky1OptionInfo.IsDrive = Convert.ToBoolean(e.Value);
                ProjectServices.CheckAndSetDisCc();
            }
        }

        private void DoOky1ConnectedTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            if (!nY1OptionInfo.Oky1OptionInfo.DisCc)
            {
                e.Value = int.Parse("2");
            }
            else
            {
                e.Value = Convert.ToInt16(nY1OptionInfo.Oky1OptionInfo.IsDrive);
            }
        }

        /// <summary>
        /// Decodes the O3 input-type index into Io5 flags. Bit 1 is IsPullLow and bit 0 is
        /// DisLowLatch. This is the inverse of the Format handler below.
        /// </summary>
        private void DoIo3InputTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }
            // The index arrives as the selector's boxed int, so it is converted through its string
            // form. An index outside 0 to 3 leaves IsPullLow and DisLowLatch unchanged.
            int selectedIndex = int.Parse(e.Value.ToString());
            // Only NY1C007A also sets IsPullLow2. It follows IsPullLow unless VddVoltageIndex is
            // 0, the same rule RefreshIoPinPullLow2 applies.
            if (ProjectServices.CurrentProject.IcName == IcSeries.NY1C007A)
            {
                if (selectedIndex == 0)
                {
                    nY1OptionInfo.Io5.IsPullLow = false;
                    nY1OptionInfo.Io5.IsPullLow2 = false;
                    nY1OptionInfo.Io5.DisLowLatch = false;
                }
                else if (selectedIndex == 1)
                {
                    nY1OptionInfo.Io5.IsPullLow = false;
                    nY1OptionInfo.Io5.IsPullLow2 = false;
                    nY1OptionInfo.Io5.DisLowLatch = true;
                }
                else if (selectedIndex == 2)
                {
                    nY1OptionInfo.Io5.IsPullLow = true;
                    // Example: index 2 with VddVoltageIndex 1 gives IsPullLow true, IsPullLow2
                    // true and DisLowLatch false. With VddVoltageIndex 0, IsPullLow2 is false
                    // instead.
                    if (nY1OptionInfo.VddVoltageIndex == 0)
                    {
                        nY1OptionInfo.Io5.IsPullLow2 = false;
                    }
                    else
                    {
                        nY1OptionInfo.Io5.IsPullLow2 = true;
                    }
                    nY1OptionInfo.Io5.DisLowLatch = false;
                }
                else if (selectedIndex == 3)
                {
                    nY1OptionInfo.Io5.IsPullLow = true;
                    if (nY1OptionInfo.VddVoltageIndex == 0)
                    {
                        nY1OptionInfo.Io5.IsPullLow2 = false;
                    }
                    else
                    {
                        nY1OptionInfo.Io5.IsPullLow2 = true;
                    }
                    nY1OptionInfo.Io5.DisLowLatch = true;
                }
            }
            else
            {
                // For other IC series the same two-bit decoding applies, and IsPullLow2 is then
                // always cleared.
                if (selectedIndex == 0)
                {
                    nY1OptionInfo.Io5.IsPullLow = false;
                    nY1OptionInfo.Io5.DisLowLatch = false;
                }
                else if (selectedIndex == 1)
                {
                    nY1OptionInfo.Io5.IsPullLow = false;
                    nY1OptionInfo.Io5.DisLowLatch = true;
                }
                else if (selectedIndex == 2)
                {
                    nY1OptionInfo.Io5.IsPullLow = true;
                    nY1OptionInfo.Io5.DisLowLatch = false;
                }
                else if (selectedIndex == 3)
                {
                    nY1OptionInfo.Io5.IsPullLow = true;
                    nY1OptionInfo.Io5.DisLowLatch = true;
                }
                nY1OptionInfo.Io5.IsPullLow2 = false;
            }
            // Runs after each decode, including one that matched no index.
            ProjectServices.CheckAndSetDisCc();
        }

        /// <summary>
        /// Encodes Io5's flags as the selector index. The Parse handler is the inverse.
        /// </summary>
        private void DoIo3InputTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }
            // Example: IsPullLow true and DisLowLatch true give (1 << 1) | 1 = 3. IsPullLow false
            // and DisLowLatch true give 1.
            e.Value = Convert.ToInt16(((Convert.ToInt16(nY1OptionInfo.Io5.IsPullLow) & 0x01) << 1) | (Convert.ToInt16(nY1OptionInfo.Io5.DisLowLatch) & 0x01));
        }

        /// <summary>
        /// IO2's input-type Parse handler, the same decoding applied to Io4.
        /// </summary>
        private void DoIo2InputTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }
            int selectedIndex = int.Parse(e.Value.ToString());
            if (ProjectServices.CurrentProject.IcName == IcSeries.NY1C007A)
            {
                if (selectedIndex == 0)
                {
                    nY1OptionInfo.Io4.IsPullLow = false;
                    nY1OptionInfo.Io4.IsPullLow2 = false;
                    nY1OptionInfo.Io4.DisLowLatch = false;
                }
                else if (selectedIndex == 1)
                {
                    nY1OptionInfo.Io4.IsPullLow = false;
                    nY1OptionInfo.Io4.IsPullLow2 = false;
                    nY1OptionInfo.Io4.DisLowLatch = true;
                }
                else if (selectedIndex == 2)
                {
                    nY1OptionInfo.Io4.IsPullLow = true;
                    if (nY1OptionInfo.VddVoltageIndex == 0)
                    {
                        nY1OptionInfo.Io4.IsPullLow2 = false;
                    }
                    else
                    {
                        nY1OptionInfo.Io4.IsPullLow2 = true;
                    }
                    nY1OptionInfo.Io4.DisLowLatch = false;
                }
                else if (selectedIndex == 3)
                {
                    nY1OptionInfo.Io4.IsPullLow = true;
                    if (nY1OptionInfo.VddVoltageIndex == 0)
                    {
                        nY1OptionInfo.Io4.IsPullLow2 = false;
                    }
                    else
                    {
                        nY1OptionInfo.Io4.IsPullLow2 = true;
                    }
                    nY1OptionInfo.Io4.DisLowLatch = true;
                }
            }
            else
            {
                if (selectedIndex == 0)
                {
                    nY1OptionInfo.Io4.IsPullLow = false;
                    nY1OptionInfo.Io4.DisLowLatch = false;
                }
                else if (selectedIndex == 1)
                {
                    nY1OptionInfo.Io4.IsPullLow = false;
                    nY1OptionInfo.Io4.DisLowLatch = true;
                }
                else if (selectedIndex == 2)
                {
                    nY1OptionInfo.Io4.IsPullLow = true;
                    nY1OptionInfo.Io4.DisLowLatch = false;
                }
                else if (selectedIndex == 3)
                {
                    nY1OptionInfo.Io4.IsPullLow = true;
                    nY1OptionInfo.Io4.DisLowLatch = true;
                }
                nY1OptionInfo.Io4.IsPullLow2 = false;
            }
            ProjectServices.CheckAndSetDisCc();
        }

        private void DoIo2InputTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }
            e.Value = Convert.ToInt16(((Convert.ToInt16(nY1OptionInfo.Io4.IsPullLow) & 0x01) << 1) | (Convert.ToInt16(nY1OptionInfo.Io4.DisLowLatch) & 0x01));
        }

        /// <summary>
        /// IO1's input-type Parse handler, the same decoding applied to Io3.
        /// </summary>
        private void DoIo1InputTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }
            int selectedIndex = int.Parse(e.Value.ToString());
            if (ProjectServices.CurrentProject.IcName == IcSeries.NY1C007A)
            {
                if (selectedIndex == 0)
                {
                    nY1OptionInfo.Io3.IsPullLow = false;
                    nY1OptionInfo.Io3.IsPullLow2 = false;
                    nY1OptionInfo.Io3.DisLowLatch = false;
                }
                else if (selectedIndex == 1)
                {
                    nY1OptionInfo.Io3.IsPullLow = false;
                    nY1OptionInfo.Io3.IsPullLow2 = false;
                    nY1OptionInfo.Io3.DisLowLatch = true;
                }
                else if (selectedIndex == 2)
                {
                    nY1OptionInfo.Io3.IsPullLow = true;

                    if (nY1OptionInfo.VddVoltageIndex == 0)
                    {
                        nY1OptionInfo.Io3.IsPullLow2 = false;
                    }
                    else
                    {
                        nY1OptionInfo.Io3.IsPullLow2 = true;
                    }
                    nY1OptionInfo.Io3.DisLowLatch = false;
                }
                else if (selectedIndex == 3)
                {
                    nY1OptionInfo.Io3.IsPullLow = true;
                    if (nY1OptionInfo.VddVoltageIndex == 0)
                    {
                        nY1OptionInfo.Io3.IsPullLow2 = false;
                    }
                    else
                    {
                        nY1OptionInfo.Io3.IsPullLow2 = true;
                    }
                    nY1OptionInfo.Io3.DisLowLatch = true;
                }
            }
            else
            {
                if (selectedIndex == 0)
                {
                    nY1OptionInfo.Io3.IsPullLow = false;
                    nY1OptionInfo.Io3.DisLowLatch = false;
                }
                else if (selectedIndex == 1)
                {
                    nY1OptionInfo.Io3.IsPullLow = false;
                    nY1OptionInfo.Io3.DisLowLatch = true;
                }
                else if (selectedIndex == 2)
                {
                    nY1OptionInfo.Io3.IsPullLow = true;
                    nY1OptionInfo.Io3.DisLowLatch = false;
                }
                else if (selectedIndex == 3)
                {
                    nY1OptionInfo.Io3.IsPullLow = true;
                    nY1OptionInfo.Io3.DisLowLatch = true;
                }
                nY1OptionInfo.Io3.IsPullLow2 = false;
            }
            ProjectServices.CheckAndSetDisCc();
        }

        private void DoIo1InputTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }
            e.Value = Convert.ToInt16(((Convert.ToInt16(nY1OptionInfo.Io3.IsPullLow) & 0x01) << 1) | (Convert.ToInt16(nY1OptionInfo.Io3.DisLowLatch) & 0x01));
        }

        /// <summary>
        /// OKY2's decoding sets only IsPullLow and DisLowLatch and never changes IsPullLow2, on any
        /// IC series.
        /// </summary>
        private void DoOky2InputTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }
            int selectedIndex = int.Parse(e.Value.ToString());
            if (selectedIndex == 0)
            {
                nY1OptionInfo.Oky2OptionInfo.IsPullLow = false;
                nY1OptionInfo.Oky2OptionInfo.DisLowLatch = false;
            }
            else if (selectedIndex == 1)
            {
                nY1OptionInfo.Oky2OptionInfo.IsPullLow = false;
                nY1OptionInfo.Oky2OptionInfo.DisLowLatch = true;
            }
            else if (selectedIndex == 2)
            {
                nY1OptionInfo.Oky2OptionInfo.IsPullLow = true;
                nY1OptionInfo.Oky2OptionInfo.DisLowLatch = false;
            }
            else if (selectedIndex == 3)
            {
                nY1OptionInfo.Oky2OptionInfo.IsPullLow = true;
                nY1OptionInfo.Oky2OptionInfo.DisLowLatch = true;
            }
            ProjectServices.CheckAndSetDisCc();
        }

        /// <summary>
        /// Same two-bit encoding for OKY2. Example: IsPullLow true and DisLowLatch false give index
        /// 2.
        /// </summary>
        private void DoOky2InputTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }
            e.Value = Convert.ToInt16(((Convert.ToInt16(nY1OptionInfo.Oky2OptionInfo.IsPullLow) & 0x01) << 1) | (Convert.ToInt16(nY1OptionInfo.Oky2OptionInfo.DisLowLatch) & 0x01));
        }

        /// <summary>
        /// OKY's decoding, including the NY1C007A rule for IsPullLow2.
        /// </summary>
        private void DoOkyInputTypeBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }
            int selectedIndex = int.Parse(e.Value.ToString());
            if (ProjectServices.CurrentProject.IcName == IcSeries.NY1C007A)
            {
                if (selectedIndex == 0)
                {
                    nY1OptionInfo.Oky1OptionInfo.IsPullLow = false;
                    nY1OptionInfo.Oky1OptionInfo.IsPullLow2 = false;
                    nY1OptionInfo.Oky1OptionInfo.DisLowLatch = false;
                }
                else if (selectedIndex == 1)
                {
                    nY1OptionInfo.Oky1OptionInfo.IsPullLow = false;
                    nY1OptionInfo.Oky1OptionInfo.IsPullLow2 = false;
                    nY1OptionInfo.Oky1OptionInfo.DisLowLatch = true;
                }
                else if (selectedIndex == 2)
                {
                    nY1OptionInfo.Oky1OptionInfo.IsPullLow = true;
                    if (nY1OptionInfo.VddVoltageIndex == 0)
                    {
                        nY1OptionInfo.Oky1OptionInfo.IsPullLow2 = false;
                    }
                    else
                    {
                        nY1OptionInfo.Oky1OptionInfo.IsPullLow2 = true;
                    }
                    nY1OptionInfo.Oky1OptionInfo.DisLowLatch = false;
                }
                else if (selectedIndex == 3)
                {
                    nY1OptionInfo.Oky1OptionInfo.IsPullLow = true;
                    if (nY1OptionInfo.VddVoltageIndex == 0)
                    {
                        nY1OptionInfo.Oky1OptionInfo.IsPullLow2 = false;
                    }
                    else
                    {
                        nY1OptionInfo.Oky1OptionInfo.IsPullLow2 = true;
                    }
                    nY1OptionInfo.Oky1OptionInfo.DisLowLatch = true;
                }
            }
            else
            {
                if (selectedIndex == 0)
                {
                    nY1OptionInfo.Oky1OptionInfo.IsPullLow = false;
                    nY1OptionInfo.Oky1OptionInfo.DisLowLatch = false;
                }
                else if (selectedIndex == 1)
                {
                    nY1OptionInfo.Oky1OptionInfo.IsPullLow = false;
                    nY1OptionInfo.Oky1OptionInfo.DisLowLatch = true;
                }
                else if (selectedIndex == 2)
                {
                    nY1OptionInfo.Oky1OptionInfo.IsPullLow = true;
                    nY1OptionInfo.Oky1OptionInfo.DisLowLatch = false;
                }
                else if (selectedIndex == 3)
                {
                    nY1OptionInfo.Oky1OptionInfo.IsPullLow = true;
                    nY1OptionInfo.Oky1OptionInfo.DisLowLatch = true;
                }
                nY1OptionInfo.Oky1OptionInfo.IsPullLow2 = false;
            }
            ProjectServices.CheckAndSetDisCc();
        }

        /// <summary>
        /// Encodes OKY's pull-low and latch flags as the input-type index.
        /// </summary>
        private void DoOkyInputTypeBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }
            e.Value = Convert.ToInt16(((Convert.ToInt16(nY1OptionInfo.Oky1OptionInfo.IsPullLow) & 0x01) << 1) | (Convert.ToInt16(nY1OptionInfo.Oky1OptionInfo.DisLowLatch) & 0x01));
        }

        /// <summary>
        /// Runs on every model-to-control read of IO2's IsInput binding, including ReadValue calls.
        /// It leaves e.Value unchanged and uses the read to recheck cross-pin inputs and the
        /// project's output pin state.
        /// </summary>
        private void DoIo2IsInputBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            bool isInput = Convert.ToBoolean(e.Value);

            // A ReadValue issued inside ResetExcessInput lands here again for the pin that was
            // re-read, so changes to other pins spread through these Format handlers.
            ResetExcessInput(PinNames.IO2, isInput);
            ProjectServices.ChangeToOutputPin();
        }

        /// <summary>
        /// Same read hook for IO1.
        /// </summary>
        private void DoIo1IsInputBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            bool isInput = Convert.ToBoolean(e.Value);

            ResetExcessInput(PinNames.IO1, isInput);
            ProjectServices.ChangeToOutputPin();
        }

        /// <summary>
        /// Same read hook for OKY2. In EV, its OKY2 case can force IO1 and IO2 to output.
        /// </summary>
        private void DoOky2IsInputBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            bool isInput = Convert.ToBoolean(e.Value);

            ResetExcessInput(PinNames.OKY2, isInput);
            ProjectServices.ChangeToOutputPin();
        }

        /// <summary>
        /// Same read hook for OKY. It runs whenever ResetExcessInput forces OKY to input and
        /// re-reads its binding.
        /// </summary>
        private void DoOky1IsInputBindingFormat(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(int)) { return; }

            bool isInput = Convert.ToBoolean(e.Value);

            ResetExcessInput(PinNames.OKY, isInput);
            ProjectServices.ChangeToOutputPin();
        }

        /// <summary>
        /// Handles the user changing IO2 between input and output. The early return on an unchanged
        /// value stops the cascade from running again when the binding re-parses the same value.
        /// </summary>
        private void DoIo2IsInputBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(bool)) { return; }

            bool isInput = Convert.ToBoolean(e.Value);
            if (isInput == nY1OptionInfo.Io4.IsInput) { return; }

            // The model is updated before the cascade, because ResetExcessInput and the project
            // calls read the new IsInput values.
            nY1OptionInfo.Io4.IsInput = isInput;
            // An input pin gets its page created in the project. When IO2 becomes an output and
            // every pin is then an output, the OKY pages fall back to sentence "1".
            if (isInput)
            {
                ProjectServices.CreatePinPage(PinNames.IO2.ToString());
            }
            else if (ProjectServices.IsAllOutputPins())
            {
                SetFixedOKYSentence();
            }
            // Panel rules first, then the cross-pin input checks, then the project's channel and
            // sentence recalculation. That way the recalculation sees any inputs that
            // ResetExcessInput forced.
            IsInputOptionRulesBy(PinNames.IO2.ToString(), isInput);
            ResetExcessInput(PinNames.IO2, isInput);
            ProjectServices.SetChannelOnOff();
            ProjectServices.GetOkyMaximumSentences();
            ProjectServices.ChangeToOutputPin();
            ProjectServices.CheckAndSetDisCc();

            if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B"))
            {
                var modePanel = GetPanelBy(modePageText);
                if (modePanel is ModeOptionPanel)
                {
                    var option = ((ModeOptionPanel)modePanel);
                    option.ReloadInputOption(PinNames.IO2, isInput);
                }
            }
        }

        /// <summary>
        /// The same cascade for IO1, using Io3.
        /// </summary>
        private void DoIo1IsInputBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(bool)) { return; }

            bool isInput = Convert.ToBoolean(e.Value);
            if (isInput == nY1OptionInfo.Io3.IsInput) { return; }

            nY1OptionInfo.Io3.IsInput = isInput;
            if (isInput)
            {
                ProjectServices.CreatePinPage(PinNames.IO1.ToString());
            }
            else if (ProjectServices.IsAllOutputPins())
            {
                SetFixedOKYSentence();
            }
            IsInputOptionRulesBy(PinNames.IO1.ToString(), isInput);
            ResetExcessInput(PinNames.IO1, isInput);
            ProjectServices.SetChannelOnOff();
            ProjectServices.GetOkyMaximumSentences();
            ProjectServices.ChangeToOutputPin();
            ProjectServices.CheckAndSetDisCc();

            if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B"))
            {
                var modePanel = GetPanelBy(modePageText);
                if (modePanel is ModeOptionPanel)
                {
                    var option = ((ModeOptionPanel)modePanel);
                    option.ReloadInputOption(PinNames.IO1, isInput);
                }
            }
        }

        /// <summary>
        /// Handles OKY2 between input and output. In EV, turning it to output when it has sentences
        /// and not all pins are outputs asks for confirmation first.
        /// </summary>
        private void DoOky2IsInputBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(bool)) { return; }

            bool isInput = Convert.ToBoolean(e.Value);
            if (isInput == nY1OptionInfo.Oky2OptionInfo.IsInput) { return; }

            if (!isInput && ProjectServices.CurrentProject.IcName == IcSeries.EV)
            {
                if (ProjectServices.HasSentenceAt(PinNames.OKY2) && !ProjectServices.IsAllOutputPins())
                {
                    if (MessageBoxEx.Show(
                        FormSingleton.MainForm,
                        "This setting will clear all OKY2 sentences. Continue?",
                        Application.ProductName,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        // On No, the binding is given true to store and the local value is reset.
                        // The model still holds true, so the check below returns without changing
                        // anything.
                        e.Value = true;
                        isInput = true;
                    }
                }
            }

            // The model is written here, after the dialog. A refused change therefore never
            // reaches the model.
            if (nY1OptionInfo.Oky2OptionInfo.IsInput != isInput)
            {
                nY1OptionInfo.Oky2OptionInfo.IsInput = isInput;
            }
            else
            {
                return;
            }

            if (isInput)
            {
                ProjectServices.CreatePinPage(PinNames.OKY2.ToString());
            }
            // Unlike IO1, IO2 and OKY, OKY2 has no all-outputs fallback to sentence "1".
            IsInputOptionRulesBy(PinNames.OKY2.ToString(), isInput);
            ResetExcessInput(PinNames.OKY2, isInput);
            ProjectServices.SetChannelOnOff();
            ProjectServices.GetOkyMaximumSentences();
            ProjectServices.ChangeToOutputPin();
            ProjectServices.CheckAndSetDisCc();

            if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B"))
            {
                var modePanel = GetPanelBy(modePageText);
                if (modePanel is ModeOptionPanel)
                {
                    var option = ((ModeOptionPanel)modePanel);
                    option.ReloadInputOption(PinNames.OKY2, isInput);
                }
            }
        }

        /// <summary>
        /// Handles OKY between input and output, including the EV confirmation before OKY sentences
        /// are cleared.
        /// </summary>
        private void DoOkyIsInputBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(bool)) { return; }

            bool isInput = Convert.ToBoolean(e.Value);
            if (isInput == nY1OptionInfo.Oky1OptionInfo.IsInput) { return; }

            // The model is set before the dialog, so the checks inside the dialog branch see OKY
            // as an output.
            nY1OptionInfo.Oky1OptionInfo.IsInput = isInput;

            if (!isInput && ProjectServices.CurrentProject.IcName == IcSeries.EV)
            {
                if (!ProjectServices.IsAllOutputPins() && ProjectServices.HasSentenceAt(PinNames.OKY))
                {
                    if (MessageBoxEx.Show(
                        FormSingleton.MainForm,
                        "This setting will clear all " + (ProjectServices.CurrentProject.IcName == IcSeries.EV ? "OKY" : string.Empty) + " sentences. Continue?",
                        Application.ProductName,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        // On No, both the binding value and the model go back to input, and
                        // nothing else in the cascade runs.
                        e.Value = true;
                        nY1OptionInfo.Oky1OptionInfo.IsInput = true;
                        return;
                    }
                }
            }

            // Past the dialog, the order matches the IO pins. One extra step then raises
            // Oky1InputChanged with the new state before the mode panel is updated.
            if (isInput)
            {
                ProjectServices.CreatePinPage(PinNames.OKY.ToString());
            }
            else if (ProjectServices.IsAllOutputPins())
            {
                SetFixedOKYSentence();
            }
            IsInputOptionRulesBy(PinNames.OKY.ToString(), isInput);
            ResetExcessInput(PinNames.OKY, isInput);
            ProjectServices.SetChannelOnOff();
            ProjectServices.GetOkyMaximumSentences();
            ProjectServices.ChangeToOutputPin();
            ProjectServices.CheckAndSetDisCc();

            if (Oky1InputChanged != null)
            {
                Oky1InputChanged(this, new OptionEnabledEventArgs(isInput));
            }

            if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B"))
            {
                var modePanel = GetPanelBy(modePageText);
                if (modePanel is ModeOptionPanel)
                {
                    var option = ((ModeOptionPanel)modePanel);
                    option.ReloadInputOption(PinNames.OKY, isInput);
                }
            }
        }

        /// <summary>
        /// Points the start and end sentence of the OKY script's page-0 and page-1 groups at
        /// sentence "1", if those groups have sentences. Only the first script named "OKY" is
        /// changed.
        /// </summary>
        private void SetFixedOKYSentence()
        {
            foreach (IScript script in ProjectServices.CurrentProject.Pins)
            {
                if (script.Name == "OKY")
                {
                    foreach (ISentenceGroup group in script.SentenceGroup)
                    {
                        if (group.Name == "OKY_Page0" || group.Name == "OKY_Page1")
                        {
                            if (group.Sentences.Count > 0)
                            {
                                group.StartSentenceName = "1";
                                group.EndSentenceName = "1";
                            }
                        }
                    }
                    // Stops after the first OKY script, whether or not any of its groups matched.
                    break;
                }
            }
        }

        /// <summary>
        /// Passes OKY's random/sequential choice to the project and reapplies the reset rule. It
        /// leaves e.Value alone, so the binding still stores EnRandom.
        /// </summary>
        private void DoOkyTriggerFunBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(bool)) { return; }

            bool enRandom = Convert.ToBoolean(e.Value);

            ProjectServices.ChangeTriggerFunction(PinNames.OKY, enRandom);

            Oky1OptionPanel option = GetPanelBy(PinNames.OKY.ToString()) as Oky1OptionPanel;
            if (option != null)
            {
                option.ResetOnOffRule(enRandom);
            }

        }

        /// <summary>
        /// Same as the OKY handler, for OKY2.
        /// </summary>
        private void DoOky2TriggerFuncBindingParse(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(bool)) { return; }

            bool isRandom = Convert.ToBoolean(e.Value);

            ProjectServices.ChangeTriggerFunction(PinNames.OKY2, isRandom);

            DefaultOkyOptionPanel option = GetPanelBy("OKY2") as DefaultOkyOptionPanel;
            if (option != null)
            {
                option.ResetOnOffRule(isRandom);
            }
        }

        /// <summary>
        /// Applies OKY2's edge-loop choice. There is no DesiredType check here. A RadioGroupBox
        /// that is returning to its default value is ignored, so resetting it to default does not
        /// apply the rules.
        /// </summary>
        private void DoOky2EdgeLoopBindingParse(object sender, ConvertEventArgs e)
        {
            if (sender is Binding)
            {
                Binding binding = sender as Binding;
                if (binding.BindableComponent is RadioGroupBox && ((RadioGroupBox)binding.BindableComponent).IsReturnDefault)
                {
                    return;
                }
            }

            bool isEdgeLoop = Convert.ToBoolean(e.Value);
            // The model is written before the rules run, so rules that read the model already see
            // the new edge-loop value.
            nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop = isEdgeLoop;

            DefaultOkyOptionPanel option = GetPanelBy("OKY2") as DefaultOkyOptionPanel;
            if (option == null) { return; }

            // Every OKY2 rule that depends on edge-loop is reapplied with the new value: loop end,
            // loop on/off, retrigger, level, toggle, pause/resume, trigger function and hold.
            option.LoopEndRule(
                isEdgeLoop,
                nY1OptionInfo.Oky2OptionInfo.EnRepeatPlayStop);
            option.LoopOnOffRule(
                isEdgeLoop);
            option.RetriggerRule(isEdgeLoop);
            option.LevelRule(
                nY1OptionInfo.Oky2OptionInfo.EnLevelSequential,
                isEdgeLoop);
            option.ToggleRule(isEdgeLoop);
            option.PauseResumeRule(
                nY1OptionInfo.Oky2OptionInfo.EnToggle,
                isEdgeLoop,
                nY1OptionInfo.Oky2OptionInfo.EnRepeatPlayStop);
            option.TriggerFunctionRule(
                isEdgeLoop,
                nY1OptionInfo.Oky2OptionInfo.EnLevelSequential);
            option.HoldReule(isEdgeLoop);

            // The mode panel's OKY2 entry gets the matching retrigger, level and hold updates.
            if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B"))
            {
                var modePanel = GetPanelBy(modePageText);
                if (modePanel is ModeOptionPanel)
                {
                    ((ModeOptionPanel)modePanel).RetriggerRule(PinNames.OKY2, isEdgeLoop);
                    ((ModeOptionPanel)modePanel).LevelRuleBy(PinNames.OKY2, nY1OptionInfo.Oky2OptionInfo.EnLevelSequential, isEdgeLoop);
                    ((ModeOptionPanel)modePanel).HoldRule(PinNames.OKY2, nY1OptionInfo.Oky2OptionInfo.EnToggle, isEdgeLoop);
                }
            }
        }

        /// <summary>
        /// Applies OKY2's level-sequential choice. The model still holds the old value at this
        /// point, so the incoming value is passed to the rules directly.
        /// </summary>
        private void DoOky2LevelSequentialBindingParse(object sender, ConvertEventArgs e)
        {
            DefaultOkyOptionPanel option = GetPanelBy("OKY2") as DefaultOkyOptionPanel;
            if (option == null) { return; }

            // Edge-loop comes from the model because it is not the setting being changed.
            option.TriggerFunctionRule(
                nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop,
                Convert.ToBoolean(e.Value));

            option.LevelRule(
                Convert.ToBoolean(e.Value),
                nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop);

            if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B"))
            {
                var modePanel = GetPanelBy(modePageText);
                if (modePanel is ModeOptionPanel)
                {
                    ((ModeOptionPanel)modePanel).LevelRuleBy(
                       PinNames.OKY2,
                       Convert.ToBoolean(e.Value),
                       nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop);
                }
            }
        }

        /// <summary>
        /// Updates OKY2's loop-end rule from the incoming loop on/off value, before the binding
        /// stores it.
        /// </summary>
        private void DoOky2LoopOnOffBindingParse(object sender, ConvertEventArgs e)
        {
            DefaultOkyOptionPanel option = GetPanelBy("OKY2") as DefaultOkyOptionPanel;
            if (option == null) { return; }

            option.LoopEndRule(
                nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop,
                Convert.ToBoolean(e.Value));
        }

        /// <summary>
        /// When pause is disabled, the toggle rule is applied with false. Example: disPause true
        /// gives ToggleRule(false).
        /// </summary>
        private void DoOky2PauseResumeBindingParse(object sender, ConvertEventArgs e)
        {
            bool disPause = Convert.ToBoolean(e.Value);

            DefaultOkyOptionPanel option = GetPanelBy("OKY2") as DefaultOkyOptionPanel;
            if (option == null) { return; }
            option.ToggleRule(!disPause);
        }

        /// <summary>
        /// Applies OKY2's toggle choice. It skips a RadioGroupBox returning to default, as the
        /// edge-loop handler does.
        /// </summary>
        private void DoOky2ToggleBindingParse(object sender, ConvertEventArgs e)
        {
            if (sender is Binding)
            {
                Binding binding = sender as Binding;
                if (binding.BindableComponent is RadioGroupBox && ((RadioGroupBox)binding.BindableComponent).IsReturnDefault)
                {
                    return;
                }
            }
            DefaultOkyOptionPanel option = GetPanelBy("OKY2") as DefaultOkyOptionPanel;
            if (option == null) { return; }

            // The new toggle value drives the edge-loop and pause/resume rules before the binding
            // stores it.
            option.EdgeLoopRule(Convert.ToBoolean(e.Value));
            option.PauseResumeByToggleRule(Convert.ToBoolean(e.Value));

            if (!ProjectServices.CurrentProject.IcName.ToString().Contains("03A") && !ProjectServices.CurrentProject.IcName.ToString().Contains("03B"))
            {
                var modePanel = GetPanelBy(modePageText);
                if (modePanel is ModeOptionPanel)
                {
                    ((ModeOptionPanel)modePanel).HoldRule(PinNames.OKY2, Convert.ToBoolean(e.Value), nY1OptionInfo.Oky2OptionInfo.EnEdgeLoop);
                }
            }
        }

        /// <summary>
        /// Forwards panel edits unless a tab selection is in progress. Listeners get the panel as
        /// sender.
        /// </summary>
        private void DoContentChanged(object sender, EventArgs e)
        {
            if (isPageSelected) { return; }
            if (ContentChanged != null) ContentChanged(sender, e);
        }

        /// <summary>
        /// The switch has finished, so later panel edits are forwarded again.
        /// </summary>
        private void DoSelectedIndexChanged(object sender, EventArgs e)
        {
            isPageSelected = false;
        }

        /// <summary>
        /// Fills the display area with the control colour before the base painting. This replaces
        /// the background erase skipped in OnPaintBackground.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(SystemBrushes.Control, this.DisplayRectangle);
            base.OnPaint(e);
        }

        /// <summary>
        /// Left empty on purpose. With AllPaintingInWmPaint set, OnPaint does the only background
        /// fill.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        /// <summary>
        /// Marks a selection in progress before the base raises Selecting. ContentChanged events
        /// raised by panels during the switch are then dropped.
        /// </summary>
        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            isPageSelected = true;
            base.OnSelecting(e);
        }
        #endregion Methods 
    }
}
