/*
 * Holds the single open project in static state and routes edits, saves, builds and simulations
 * through it, raising static events with a null sender so the GUI can refresh. Creating, loading
 * or switching the IC series first initializes the chip specification, caches one project per
 * series and starts a background preview build. Preview builds run on worker threads, one at a
 * time under a lock, and report ROM sizes through ImmediateBuilded. An optional WinForms timer
 * saves a copy into a Temp folder beside the executable every three minutes. Simulation entry
 * points turn a section, a time window of a section, or a whole sentence into a temporary Demo
 * section, pair it with copied per-pin color and gamma settings, and show it in a modal dialog.
 * The full build checks ROM size, section length, project content and output current while
 * advancing the main form's progress bar, then converts the project file to a BIN file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent.Dialog;
using Quaneno.ActionConverter;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Core.Data;
using Quaneno.NorriTec.Generator;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.Dialog;
using Quaneno.NorriTec.Gui.SettingsGridViewControl;
using Quaneno.NorriTec.Project;
using Quaneno.NorriTec.Utility;
namespace Quaneno.NorriTec.Services.Project
{
    /// <summary>
    /// Provides services for the Project.
    /// </summary>
    public static class ProjectServices
    {
        /// <summary>
        /// Caches one project per IC series, keyed by series. CreateProject, LoadProject and
        /// ChangeIcSeries fill it. ChangeIcSeries reuses an entry instead of creating a new project
        /// when that series was visited before. CloseProject empties it, so a later project starts
        /// with no cached series.
        /// </summary>
        private static readonly Dictionary<IcSeries, IProject> icSeriesProjects = new Dictionary<IcSeries, IProject>();

        /// <summary>
        /// Taken by GetBuildResult, so background builds run one at a time even when ImmediateBuild
        /// starts several threads in quick succession.
        /// </summary>
        private static readonly object lockObject = new object();
        /// <summary>
        /// Worker threads started by ImmediateBuild. Entries that have reached the Stopped state
        /// are pruned at the start of the next ImmediateBuild call, so the list holds only recent
        /// threads.
        /// </summary>
        private static readonly List<Thread> currentBuildThreads = new List<Thread>();
        /// <summary>
        /// Last all-output-pins state reported through AllOutputPinsChanged. ChangeToOutputPin
        /// compares against it and raises the event only on a change. It is set from the project on
        /// create and load, and reset to false on an IC-series change and on close.
        /// </summary>
        private static bool lastIsOutput;

        private static QColorSettings oldSettings = new QColorSettings();
        /// <summary>
        /// Created lazily by AutoSave. Being a WinForms timer, its Tick runs on the UI thread, and
        /// the tick handler moves the actual save onto a worker thread.
        /// </summary>
        private static System.Windows.Forms.Timer autoSaveTimer = null;
        /// <summary>
        /// Worker threads started by autoSaveTimer_Tick. Stopped ones are pruned on the next tick,
        /// in the same way as currentBuildThreads.
        /// </summary>
        private static readonly List<Thread> autoSaveThreads=new List<Thread>();
        #region ProjectServices events.
        /// <summary>
        /// Represents a method called when a project has loaded.
        /// </summary>
        public static event EventHandler<ProjectEventArgs> ProjectLoaded;
        /// <summary>
        /// Represents a method called when a project has closed.
        /// </summary>
        public static event EventHandler<ProjectEventArgs> ProjectClosed;
        /// <summary>
        /// Represents a method called when a project has been saving.
        /// </summary>
        public static event EventHandler<ProjectEventArgs> ProjectSaving;
        /// <summary>
        /// Raised by CheckOverSectionLength before a full build, with one shared CancelEventArgs
        /// that starts uncancelled. If Cancel is true after every handler has run, BuildProject
        /// stops without showing a message.
        /// </summary>
        public static event System.ComponentModel.CancelEventHandler ProjectBeforeBuilding;
        /// <summary>
        /// Represents a method called when the Ic series has changed.
        /// </summary>
        public static event EventHandler<ProjectEventArgs> IcSeriesChanged;
        /// <summary>
        /// Represents a method called when a section has added.
        /// </summary>
        public static event EventHandler<SectionEventArgs> SectionAdded;
        /// <summary>
        /// Represents a method called when a section has removed.
        /// </summary>
        public static event EventHandler<SectionEventArgs> SectionRemoved;
        /// <summary>
        /// Represents a method called when sections have cleared.
        /// </summary>
        public static event EventHandler<EventArgs> SectionCleared;
        /// <summary>
        /// Represents a method called when a section has been updated.
        /// </summary>
        public static event EventHandler<ProjectEventArgs> SectionUpdate;
        /// <summary>
        /// Raised with the current project when sentence content needs refreshing, by
        /// ChangePopState and by ChangeToOutputPin.
        /// </summary>
        public static event EventHandler<ProjectEventArgs> SentenceUpdate;
        /// <summary>
        /// Raised by SwitchMode after the Io5 mode flags are updated and before the preview build
        /// starts.
        /// </summary>
        public static event EventHandler<ProjectEventArgs> ModeStiched;
        /// <summary>
        /// Carries the number of sentences allowed, as worked out by GetOkyMaximumSentences from
        /// the OKY input settings.
        /// </summary>
        public static event EventHandler<SentenceNumberEventArgs> SentencesNumberChanged;
        /// <summary>
        /// Raised by GetBuildResult on a background build thread with the data ROM, total ROM and
        /// per-section ROM sizes. Handlers that touch controls must marshal to the UI thread
        /// themselves.
        /// </summary>
        public static event EventHandler<RomInfoEventArgs> ImmediateBuilded;
        /// <summary>
        /// Raised by ChangeToOutputPin only when the all-output state differs from lastIsOutput,
        /// together with the OKY1 low-active flag.
        /// </summary>
        public static event EventHandler<AllOutputPinsChangeEventArgs> AllOutputPinsChanged;

        /// <summary>
        /// Raised by ChangeTriggerFunction with the pin and the text Random or Sequential.
        /// </summary>
        public static event EventHandler<TriggerFunEventArgs> TriggerFunctionChanged;

        #endregion

        #region ProjectServices Methods.

        /// <summary>
        /// Gets current project instance.
        /// </summary>
        public static IProject CurrentProject { get; private set; }
        /// <summary>
        /// Gets current project file path.
        /// </summary>
        public static string CurrentProjectFilePath
        {
            get
            {
                // Gives an empty string rather than null when no project is open, so callers can
                // compare against string.Empty without a null check.
                if (CurrentProject != null)
                {
                    return CurrentProject.FilePath;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the current project is null.
        /// </summary>
        public static bool IsNullProject
        {
            get
            {
                if (CurrentProject == null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// When false, LoadProject rejects projects for the EV series. Both BuildProject overloads
        /// also copy its value onto the NY1BinFile converter they create.
        /// </summary>
        public static bool EnEngineerVersion { get; set; }

        /// <summary>
        /// Adds a section into project.
        /// </summary>
        /// <param name="section"></param>
        public static void AddSection(ISection section)
        {
            // Without an open project the call is ignored and no event is raised.
            if (CurrentProject != null)
            {
                CurrentProject.AddSection(section);
                if (SectionAdded != null)
                {
                    // Events here are raised with a null sender because the class is static; the
                    // section travels in the event arguments.
                    SectionAdded(null, new SectionEventArgs(section));
                }
            }
        }
        /// <summary>
        /// Change IC series. 
        /// </summary>
        /// <param name="icName">Ic name to be changed.</param>
        /// <returns>A value indicating whether the change was successful.</returns>
        public static bool ChangeIcSeries(IcSeries icName)
        {
            // The shared chip specification is switched to the target series before any project
            // for that series is created or built.
            ChipSpecification.Initialize(icName);
            // A project for the target series is created and cached only the first time that
            // series is chosen; later switches reuse the cached object.
            if (!icSeriesProjects.ContainsKey(icName))
            {
                IProject project = new DefaultProject(icName);
                project.Create(icName);
                icSeriesProjects[icName] = project;
            }
            // Requires an open project, because CurrentProject is read without a null check. The
            // cached target inherits the current file path, so a save after the switch writes to
            // the same file.
            icSeriesProjects[icName].FilePath = CurrentProject.FilePath;
            // ExChangedProject is given the current project and the target-series project, and the
            // project it returns becomes the current one.
            ExChangedProject exChangedProject = new ExChangedProject(CurrentProject, icSeriesProjects[icName]);
            CurrentProject = exChangedProject.GetExChangedProject();
            // A preview build starts on a worker thread. lastIsOutput is then cleared, so the next
            // ChangeToOutputPin reports the all-output state again if it is true.
            ImmediateBuild();
            lastIsOutput = false;
            if (IcSeriesChanged != null)
            {
                IcSeriesChanged(null, new ProjectEventArgs(CurrentProject));
            }
            // Returns true whenever the steps above complete.
            return true;
        }
        /// <summary>
        /// Raises SentenceUpdate with the current project and changes no state itself.
        /// </summary>
        public static void ChangePopState()
        {
            if (SentenceUpdate != null)
            {
                SentenceUpdate(null, new ProjectEventArgs(CurrentProject));
            }
        }
        /// <summary>
        /// Change the section content.
        /// </summary>
        public static void ChangeSectionContent()
        {
            if (SectionUpdate != null)
            {
                SectionUpdate(null, new ProjectEventArgs(CurrentProject));
            }
        }
        /// <summary>
        /// Example: with lastIsOutput false and every pin now an output, AllOutputPinsChanged fires
        /// with true and lastIsOutput becomes true; a second call in the same state fires nothing.
        /// lastIsOutput is updated only when a handler is attached. SentenceUpdate fires on every
        /// call and a preview build always follows.
        /// </summary>
        public static void ChangeToOutputPin()
        {
            bool isAllOutputPins = IsAllOutputPins();
            if (AllOutputPinsChanged != null && lastIsOutput != isAllOutputPins)
            {
                lastIsOutput = isAllOutputPins;
                AllOutputPinsChanged(null, new AllOutputPinsChangeEventArgs(isAllOutputPins, CurrentProject.Settings.Oky1OptionInfo.IsLowActive));
            }
            if (SentenceUpdate != null)
            {
                SentenceUpdate(null, new ProjectEventArgs(CurrentProject));
            }
            ImmediateBuild();
        }
        /// <summary>
        /// Turns the flag into the trigger text carried by TriggerFunctionChanged: true gives
        /// Random and false gives Sequential. Nothing in the project is changed here.
        /// </summary>
        public static void ChangeTriggerFunction(PinNames pinName, bool isRandom)
        {
            string strTrigger = string.Empty;
            if (isRandom)
            {
                strTrigger = "Random";
            }
            else
            {
                strTrigger= "Sequential";
            }
            if (TriggerFunctionChanged != null)
            {
                TriggerFunctionChanged.Invoke(null, new TriggerFunEventArgs(pinName, strTrigger));
            }
        }
        /// <summary>
        /// Delegates to the project when one is open; otherwise does nothing.
        /// </summary>
        public static void CheckAndSetDisCc()
        {
            if (CurrentProject != null)
            {
                CurrentProject.CheckAndSetDisCc();
            }
        }
        /// <summary>
        /// Clears all sections of current project.
        /// </summary>
        public static void ClearSection()
        {
            // SectionCleared fires only when there was an open project to clear.
            if (CurrentProject != null)
            {
                CurrentProject.ClearSection();
                if (SectionCleared != null)
                {
                    SectionCleared(null, new EventArgs());
                }
            }
        }
        /// <summary>
        /// The autosave timer is stopped first. The project is then disposed and cleared, and the
        /// series cache and lastIsOutput are reset. No timer tick fires afterward until AutoSave
        /// starts the timer again. ProjectClosed carries a null project because CurrentProject is
        /// already cleared when it is raised.
        /// </summary>
        public static void CloseProject()
        {
            if (CurrentProject != null)
            {
                if (autoSaveTimer != null)
                {
                    autoSaveTimer.Stop();
                }
                CurrentProject.Dispose();
                CurrentProject = null;
                lastIsOutput = false;
                icSeriesProjects.Clear();
                if (ProjectClosed != null)
                {
                    ProjectClosed(null, new ProjectEventArgs(CurrentProject));
                }
            }
        }
        /// <summary>
        /// Returns false when no project is open.
        /// </summary>
        public static bool ContainsSection(string sectionName)
        {
            if (CurrentProject != null)
            {
                return CurrentProject.ContainsSection(sectionName);
            }
            return false;
        }
        /// <summary>
        /// Both pin-page calls are ignored when no project is open. ReCorrectPopOnOff also calls
        /// DeletePinPage, with the page name POP.
        /// </summary>
        public static void CreatePinPage(string pinName)
        {
            if (CurrentProject != null)
            {
                CurrentProject.CreatePinPage(pinName);
            }
        }
        public static void DeletePinPage(string pinName)
        {
            if (CurrentProject != null)
            {
                CurrentProject.DeletePinPage(pinName);
            }
        }
        /// <summary>
        /// The first call creates the timer with a 180000 ms interval, which is three minutes, and
        /// starts it. Later calls stop and restart it, which restarts the countdown, so each call
        /// postpones the next autosave by a full interval.
        /// </summary>
        public static void AutoSave()
        {
            if (autoSaveTimer == null)
            {
                autoSaveTimer = new System.Windows.Forms.Timer();
                autoSaveTimer.Tick += autoSaveTimer_Tick;
                autoSaveTimer.Interval = 180000;//3 minutes
                autoSaveTimer.Start();
            }
            else
            {
                if (autoSaveTimer.Enabled)
                {
                    autoSaveTimer.Stop();
                }
                autoSaveTimer.Start();
            }
        }

        private static void AutoSaveProjectFile()
        {
            // Autosave copies go into a Temp folder beside the entry assembly, created on demand.
            // The copy takes the project's own file name, or Project.prj for a project that has no
            // path yet. Example: a project saved as Demo.prj is copied to Temp\Demo.prj in the
            // program folder.
            string tempFolder = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            string projectFileName = "Project.prj";
            if (CurrentProject.FilePath != "" && CurrentProject.FilePath != string.Empty)
            {
                projectFileName = Path.GetFileName(CurrentProject.FilePath);
            }
            if (!Directory.Exists(Path.Combine(tempFolder, "Temp")))
            {
                Directory.CreateDirectory(Path.Combine(tempFolder, "Temp"));
            }
            string filePath = Path.Combine(tempFolder, "Temp", projectFileName);
            // SaveAsProject is given the temp path, so the project's own path is captured here and
            // written back afterward; whatever SaveAs does to FilePath, the project keeps pointing
            // at its own file and not at the autosave copy. This runs on a worker thread, so
            // ProjectSaving handlers are called from that thread too.
            string currentProjectPath = CurrentProject.FilePath;
            SaveAsProject(filePath);
            CurrentProject.FilePath = currentProjectPath;
        }

        private static void autoSaveTimer_Tick(object sender, EventArgs e)
        {
            // Ticks are ignored while no project is open.
            if (CurrentProject != null)
            {
                // Stopped threads are collected in ascending index order and then removed from the
                // highest index down, so each RemoveAt leaves the indexes still to be removed
                // unchanged. Example: threads stopped at 0 and 2 are removed as 2, then 0.
                List<int> removeThreadIndexes = new List<int>();
                //check stopped thread
                for (int i = 0; i < autoSaveThreads.Count; i++)
                {
                    if (autoSaveThreads[i].ThreadState == ThreadState.Stopped)
                    {
                        removeThreadIndexes.Add(i);
                    }
                }
                if (removeThreadIndexes.Count > 0)
                {
                    removeThreadIndexes.Reverse();
                    foreach (int index in removeThreadIndexes)
                    {
                        autoSaveThreads.RemoveAt(index);
                    }
                    removeThreadIndexes.Clear();
                    removeThreadIndexes = null;
                }

                // A full garbage collection is forced before each autosave thread starts. The save
                // runs off the UI thread, so the window is not blocked while the copy is written.
                System.GC.Collect();
                Thread callThread = new Thread(AutoSaveProjectFile);
                autoSaveThreads.Add(callThread);
                callThread.Start();
            }
        }
        /// <summary>
        /// Create a project by ICs series name.
        /// </summary>
        /// <param name="icName">IC series name.</param>
        /// <returns>Returns false if the project could not be created.</returns>
        public static bool CreateProject(IcSeries icName)
        {
            // ChipSpecification is initialized for the series before Create, and the default
            // section built below reads its pin list from it.
            IProject project = new DefaultProject();
            ChipSpecification.Initialize(icName);
            // When Create fails, the method returns false without touching CurrentProject or the
            // cache.
            if (project.Create(icName))
            {
                CurrentProject = project;
                icSeriesProjects[CurrentProject.IcName] = CurrentProject;
                lastIsOutput = IsAllOutputPins();

                // Each new project gets one section named Sec1, with a channel for each of the
                // first ChannelNumber chip pins. Every channel is flat at level 0 from time 0 to
                // 1000. Example: a chip with four channels gives four two-node channels.
                ISection section = new DefaultSection("Sec1");
                for (int i = 0; i < ChipSpecification.ChipInfo.Io.ChannelNumber; i++)
                {
                    IChannel channel = new DefaultChannel(ChipSpecification.ChipInfo.Io.Pins[i].Name);
                    channel.Nodes.Add(new GeneralNode(0, 0));
                    channel.Nodes.Add(new GeneralNode(1000, 0));
                    section.Channels.Add(channel);
                }
                project.AddSection(section);

                // ProjectLoaded is raised after Sec1 is added, so listeners see the complete
                // project, and the first preview build follows.
                if (ProjectLoaded != null)
                {
                    ProjectLoaded(null, new ProjectEventArgs(project));
                }
                ImmediateBuild();
            }
            else
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Listeners are told through SectionUpdate, not SectionAdded, so they refresh the whole
        /// section list.
        /// </summary>
        public static void InsertSectionAt(int index, ISection srcSection)
        {
            if (CurrentProject != null)
            {
                CurrentProject.InsertSectionAt(index, srcSection);
                if (SectionUpdate != null)
                {
                    SectionUpdate(null, new ProjectEventArgs(CurrentProject));
                }
            }
        }

        /// <summary>
        /// Counts every step in every sentence of every pin, then subtracts that from the chip's
        /// step capacity. Example: StepNumber 256 and 40 used steps give 216. Without chip info,
        /// the used count itself is returned and not a remaining count. Requires an open project.
        /// </summary>
        public static int GetEmptyStepCount()
        {
            int allStepCount = 0;
            foreach (IScript pin in CurrentProject.Pins)
            {
                foreach (ISentenceGroup group in pin.SentenceGroup)
                {
                    foreach (ISentence sentence in group.Sentences)
                    {
                        allStepCount += sentence.Steps.Count;
                    }
                }
            }
            if (ChipSpecification.ChipInfo != null)
            {
                return ChipSpecification.ChipInfo.Table.StepNumber - allStepCount;
            }
            return allStepCount;
        }
        /// <summary>
        /// Same walk as GetEmptyStepCount without the subtraction. Steps with no section name are
        /// counted here, even though GetBuildResult leaves them out of the build.
        /// </summary>
        public static int GetStepCount()
        {
            int allStepCount = 0;
            foreach (IScript pin in CurrentProject.Pins)
            {
                foreach (ISentenceGroup group in pin.SentenceGroup)
                {
                    foreach (ISentence sentence in group.Sentences)
                    {
                        allStepCount += sentence.Steps.Count;
                    }
                }
            }
            return allStepCount;
        }
        /// <summary>
        /// Works out the longest mute that fits in memory shared among the output channels. EV uses
        /// 262144 units and other series 8192, each divided by 16 times the output channel count
        /// with integer division and then multiplied by 1000. Example: a non-EV project with 3
        /// output channels gives 8192 / 48 = 170, so 170000.
        /// </summary>
        public static double GetMaxMuteLength()
        {
            long usedSize = 0;
            int outputChannelCount = CurrentProject.GetOutputChannelCount();
            if (CurrentProject.IcName == IcSeries.EV)
            {
                usedSize = (262144 / (16 * outputChannelCount)) * 1000;
            }
            else
            {
                usedSize = (8192 / (16 * outputChannelCount)) * 1000;
            }
            // The value is aligned to the chip time base. If alignment rounded it up past the raw
            // size, one time-base step is taken off to bring it back down.
            double alignmentUsedSize = ChipSpecification.GetAlignmentTimeBaseValue((long)usedSize);
            if (alignmentUsedSize > usedSize)
            {
                alignmentUsedSize -= ChipSpecification.TimeBase;
            }
            // For series other than EV and the enum's zero value, the result is also capped at
            // 127937.5. Example: the 170000 above, once aligned, is cut to 127937.5.
            if (CurrentProject.IcName != IcSeries.EV && CurrentProject.IcName != 0)
            {
                if (alignmentUsedSize > 127937.5)
                {
                    alignmentUsedSize = 127937.5;
                }
            }
            return alignmentUsedSize;
        }
        /// <summary>
        /// Reports the sentence limit through SentencesNumberChanged instead of returning it. EV
        /// projects get the chip's SentenceNumber when OKY1 or OKY2 is an input. Other series get
        /// it only when OKY1 is an input. Every other case gets 1. Nothing is raised when no
        /// project is open.
        /// </summary>
        public static void GetOkyMaximumSentences()
        {
            if (CurrentProject != null)
            {
                if (CurrentProject.IcName == IcSeries.EV)
                {
                    if (CurrentProject.Settings.Oky1OptionInfo.IsInput || CurrentProject.Settings.Oky2OptionInfo.IsInput)
                    {
                        if (SentencesNumberChanged != null)
                        {
                            SentencesNumberChanged(null, new SentenceNumberEventArgs(ChipSpecification.ChipInfo.Table.SentenceNumber));
                        }
                    }
                    else
                    {
                        if (SentencesNumberChanged != null)
                        {
                            SentencesNumberChanged(null, new SentenceNumberEventArgs(1));
                        }
                    }
                }
                else
                {
                    if (CurrentProject.Settings.Oky1OptionInfo.IsInput)
                    {
                        if (SentencesNumberChanged != null)
                        {
                            SentencesNumberChanged(null, new SentenceNumberEventArgs(ChipSpecification.ChipInfo.Table.SentenceNumber));
                        }
                    }
                    else
                    {
                        if (SentencesNumberChanged != null)
                        {
                            SentencesNumberChanged(null, new SentenceNumberEventArgs(1));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Walks the chip's pins in chip order and keeps those set up as outputs. OKY follows the
        /// OKY1 option, OKY2 the OKY2 option, IO1 the Io3 setting, IO2 the Io4 setting and O3 the
        /// Io5 normal mode; every other pin is always kept. Returns an empty list when no project
        /// is open. The order of this list decides the default color cycle in
        /// SetSimulationSettings.
        /// </summary>
        public static List<Pin> GetOutputPins()
        {
            List<Pin> outputPins = new List<Pin>();
            if (CurrentProject != null)
            {
                foreach (Pin pin in ChipSpecification.ChipInfo.Io.Pins)
                {
                    if (string.Compare(pin.Name, PinNames.OKY.ToString()) == 0)
                    {
                        if (!CurrentProject.Settings.Oky1OptionInfo.IsInput)
                        {
                            outputPins.Add(pin);
                        }
                    }
                    else if (string.Compare(pin.Name, PinNames.OKY2.ToString()) == 0)
                    {
                        if (!CurrentProject.Settings.Oky2OptionInfo.IsInput)
                        {
                            outputPins.Add(pin);
                        }
                    }
                    else if (string.Compare(pin.Name, PinNames.IO1.ToString()) == 0)
                    {
                        if (!CurrentProject.Settings.Io3.IsInput)
                        {
                            outputPins.Add(pin);
                        }
                    }
                    else if (string.Compare(pin.Name, PinNames.IO2.ToString()) == 0)
                    {
                        if (!CurrentProject.Settings.Io4.IsInput)
                        {
                            outputPins.Add(pin);
                        }
                    }
                    else if (string.Compare(pin.Name, PinNames.O3.ToString()) == 0)
                    {
                        if (CurrentProject.Settings.Io5.IsNormalMode)
                        {
                            outputPins.Add(pin);
                        }
                    }
                    else
                    {
                        outputPins.Add(pin);
                    }
                }
            }
            return outputPins;
        }
        /// <summary>
        /// Gets the section by specified section name.
        /// </summary>
        /// <param name="sectionName">Specified section name.</param>
        /// <returns>Returns a value indicating the section instance.</returns>
        public static ISection GetSection(string sectionName)
        {
            // Names are matched ignoring case and the first match wins. Returns null when no
            // project is open or no section matches.
            if (CurrentProject != null)
            {
                foreach (ISection section in CurrentProject.Sections)
                {
                    if (string.Compare(sectionName, section.Name, true) == 0)
                    {
                        return section;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only the first script whose name matches the pin name, ignoring case, is examined. The
        /// result is true if any of its sentence groups holds at least one sentence. Requires an
        /// open project.
        /// </summary>
        public static bool HasSentenceAt(PinNames pinName)
        {
            bool hasSentence = false;
            foreach (IScript script in CurrentProject.Pins)
            {
                if (string.Compare(script.Name, pinName.ToString(), true) == 0)
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        if (sentenceGroup.Sentences.Count > 0)
                        {
                            hasSentence = true;
                            break;
                        }
                    }
                    break;
                }
            }
            return hasSentence;
        }

        /// <summary>
        /// Starts a preview build on a new worker thread after pruning stopped threads, removing
        /// from the highest index down so earlier indexes stay valid. The build waits on
        /// lockObject, so calls made in quick succession queue up, and each builds the project as
        /// it stands when its turn comes.
        /// </summary>
        public static void ImmediateBuild()
        {
            List<int> removeThreadIndexes = new List<int>();
            for (int i = 0; i < currentBuildThreads.Count; i++)
            {
                if (currentBuildThreads[i].ThreadState == ThreadState.Stopped)
                {
                    removeThreadIndexes.Add(i);
                }
            }
            if (removeThreadIndexes.Count > 0)
            {
                removeThreadIndexes.Reverse();
                foreach (int index in removeThreadIndexes)
                {
                    currentBuildThreads.RemoveAt(index);
                }
                removeThreadIndexes.Clear();
                removeThreadIndexes = null;
            }

            // A full garbage collection is forced before every build thread starts.
            System.GC.Collect();
            Thread callThread = new Thread(GetBuildResult);
            currentBuildThreads.Add(callThread);
            callThread.Start();
        }
        /// <summary>
        /// False when no project is open.
        /// </summary>
        public static bool IsAllOutputPins()
        {
            if (CurrentProject != null)
            {
                return CurrentProject.IsAllOutputPins();
            }
            else
            {
                return false;
            }
        }




        /// <summary>
        /// Loads a project from local disk. 
        /// </summary>
        /// <param name="filePath">File path of project.</param>
        /// <returns>A value indicating whether the project was loaded.</returns>
        public static bool LoadProject(string filePath)
        {
            // The file is first loaded into a fresh project. A failed load, or an EV project while
            // EnEngineerVersion is false, returns false and leaves the current project unchanged.
            IProject project = new DefaultProject();
            if (project.Load(filePath))
            {
                if (project.IcName == IcSeries.EV)
                {
                    if (!EnEngineerVersion)
                    {
                        return false;
                    }
                }
                // Only after these checks pass does the chip specification switch and the loaded
                // project become current and cached for its series.
                ChipSpecification.Initialize(project.IcName);
                CurrentProject = project;
                icSeriesProjects[project.IcName] = project;
                lastIsOutput = IsAllOutputPins();
                // Before ProjectLoaded is raised, mute steps are matched to mute sections and the
                // POP page is removed if power-on play does not use it, so listeners see the
                // corrected project.
                ReCorrectMuteStep();
                ReCorrectPopOnOff();
                if (ProjectLoaded != null)
                {
                    ProjectLoaded(null, new ProjectEventArgs(project));
                }
                ImmediateBuild();
            }
            else
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// SectionRemoved is raised only when the project reports that the section was actually
        /// removed.
        /// </summary>
        public static void RemoveSection(ISection section)
        {
            if (CurrentProject != null)
            {
                if (CurrentProject.RemoveSection(section))
                {
                    if (SectionRemoved != null)
                    {
                        SectionRemoved(null, new SectionEventArgs(section));
                    }
                }
            }
        }
        /// <summary>
        /// The project does the rename, and listeners get a general SectionUpdate.
        /// </summary>
        public static void RenameSection(string oldName, string newName)
        {
            if (CurrentProject != null)
            {
                CurrentProject.RenameSection(oldName, newName);
                if (SectionUpdate != null)
                {
                    SectionUpdate(null, new ProjectEventArgs(CurrentProject));
                }
            }
        }
        /// <summary>
        /// Saves current project as target file name.
        /// </summary>
        /// <param name="filePath">Save as target file path.</param>
        public static void SaveAsProject(string filePath)
        {
            // Both save methods first drop the POP page when power-on play does not use it and
            // then raise ProjectSaving, so anything a handler writes into the project goes into
            // the file. Nothing happens when no project is open.
            if (CurrentProject != null)
            {
                ReCorrectPopOnOff();
                if (ProjectSaving != null)
                {
                    ProjectSaving(null, new ProjectEventArgs(CurrentProject));
                }
                CurrentProject.SaveAs(filePath);
            }
        }
        /// <summary>
        /// Saves current project.
        /// </summary>
        public static void SaveProject()
        {
            // Same sequence as SaveAsProject, but writes to the project's own path.
            if (CurrentProject != null)
            {
                ReCorrectPopOnOff();
                if (ProjectSaving != null)
                {
                    ProjectSaving(null, new ProjectEventArgs(CurrentProject));
                }
                CurrentProject.Save();
            }
        }

        /// <summary>
        /// Resets channel on/off state in the project, then tells listeners to refresh sections.
        /// </summary>
        public static void SetChannelOnOff()
        {
            if (CurrentProject != null)
            {
                CurrentProject.InitailizeChannelOnOff();
                if (SectionUpdate != null)
                {
                    SectionUpdate(null, new ProjectEventArgs(CurrentProject));
                }
            }
        }
        /// <summary>
        /// The page-one sentence is created before the flags change. DisOutput is always set to the
        /// opposite of IsNormalMode, the same rule ReCorrectModeSwitch applies. A preview build
        /// follows the ModeStiched event.
        /// </summary>
        public static void SwitchMode(bool isNormalMode)
        {
            if (CurrentProject != null)
            {
                CurrentProject.CreatePage1Sentence();
                CurrentProject.Settings.Io5.IsNormalMode = isNormalMode;
                CurrentProject.Settings.Io5.DisOutput = !isNormalMode;
                if (ModeStiched != null)
                {
                    ModeStiched(null, new ProjectEventArgs(CurrentProject));
                }
                ImmediateBuild();
            }
        }

        /// <summary>
        /// Requires the current project to be a DefaultProject. Names are compared case-sensitively
        /// and the first match is returned. Returns null when nothing matches or no project is
        /// open.
        /// </summary>
        public static QColorSettings GetQColorSettings(string SectionName)
        {
            if (CurrentProject != null)
            {
                DefaultProject mCurrentProject = CurrentProject as DefaultProject;
                QColorSettings QColorSettings = null;
                foreach (QColorSettings settings in mCurrentProject.SectionQColorSettings)
                {
                    if (settings.Name == SectionName)
                    {
                        QColorSettings = settings;
                        break;
                    }
                }
                return QColorSettings;
            }
            return null;
        }
        
        /// <summary>
        /// Replaces the stored settings that have the same name, or appends them when none exist.
        /// It then rebuilds the project's simulation settings from the current output pins.
        /// Requires the current project to be a DefaultProject.
        /// </summary>
        public static void RefreshQColorSettings(QColorSettings Settings)
        {
            DefaultProject mCurrentProject = CurrentProject as DefaultProject;
            bool haveSetting = false;
            for (int i = 0; i < mCurrentProject.SectionQColorSettings.Count; i++)
            {
                if (mCurrentProject.SectionQColorSettings[i].Name == Settings.Name)
                {
                    mCurrentProject.SectionQColorSettings[i] = Settings;
                    haveSetting = true;
                    break;
                }
            }
            if (!haveSetting)
            {
                mCurrentProject.SectionQColorSettings.Add(Settings);
            }

            // A fresh SimulationSettings replaces the project's whole set, so colors and groups
            // stored for other pins are not carried over. Pins named as the red, green or blue pin
            // get that color and group #1; every other output pin gets a default entry. Example:
            // with red pin IO1, green IO2 and blue O3, those three form group #1.
            SimulationSettings SimulationSettings = new SimulationSettings();

            foreach (Pin OutputPin in GetOutputPins())
            {
                PinSimulationSetting PinSimulationSetting = new PinSimulationSetting();
                PinSimulationSetting.Name = OutputPin.Name;
                PinSimulationSetting.Text = OutputPin.Text;

                if (OutputPin.Name == Settings.Pins.RedPin)
                {
                    PinSimulationSetting.Color = SimulationColor.Red;
                    PinSimulationSetting.RGBGroup = "#1";
                }
                else if (OutputPin.Name == Settings.Pins.GreenPin)
                {
                    PinSimulationSetting.Color = SimulationColor.Green;
                    PinSimulationSetting.RGBGroup = "#1";
                }
                else if (OutputPin.Name == Settings.Pins.BluePin)
                {
                    PinSimulationSetting.Color = SimulationColor.Blue;
                    PinSimulationSetting.RGBGroup = "#1";
                }
                SimulationSettings.Pins.Add(PinSimulationSetting);
            }

            mCurrentProject.SimulationSettings = SimulationSettings;
        }


        /// <summary>
        /// Get design mute section at specified length.
        /// </summary>
        /// <param name="muteLength">Specified mute length.</param>
        /// <returns>Returns mute section.</returns>
        private static ISection GetMuteSection(double muteLength)
        {
            // Returns the first mute section whose length equals the requested length exactly as a
            // double. Non-mute sections are never returned. Requires an open project.
            foreach (ISection section in CurrentProject.Sections)
            {
                if (section.IsMute)
                {
                    if (section.Length == muteLength)
                    {
                        return section;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Runs on a build thread and holds lockObject for the whole build, so only one preview
        /// build runs at a time.
        /// </summary>
        private static void GetBuildResult()
        {
            lock (lockObject)
            {
                // Any exception during the build is caught and discarded, so that build ends with
                // no ImmediateBuilded event.
                try
                {
                    NY1BinFile ny1BinFile = new NY1BinFile();
                    // Sections are copied into a new list. Every pin script is rebuilt with new
                    // group and sentence objects that keep only steps naming a section, while the
                    // step objects themselves are reused. Example: a sentence with three steps,
                    // one with an empty section name, is built with two.
                    List<ISection> sections = new List<ISection>();
                    foreach (ISection section in CurrentProject.Sections)
                    {
                        sections.Add(section);
                    }
                    List<IScript> pins = new List<IScript>();
                    foreach (IScript script in CurrentProject.Pins)
                    {
                        IScript pin = new DefaultScript(script.Name);
                        foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                        {
                            ISentenceGroup changeSentenceGroup = new DefaultSentenceGroup(sentenceGroup.Name);
                            changeSentenceGroup.StartSentenceName = sentenceGroup.StartSentenceName;
                            changeSentenceGroup.EndSentenceName = sentenceGroup.EndSentenceName;
                            foreach (ISentence sentence in sentenceGroup.Sentences)
                            {
                                DefaultSentence changeSentence = new DefaultSentence(sentence.Name);
                                foreach (IStep step in sentence.Steps)
                                {
                                    if (step.SectionName != null && step.SectionName != string.Empty)
                                    {
                                        changeSentence.AddStep(step);
                                    }
                                }
                                changeSentenceGroup.Sentences.Add(changeSentence);
                            }
                            pin.SentenceGroup.Add(changeSentenceGroup);
                        }
                        pins.Add(pin);
                    }


                    // The converter works on the project settings, the copied lists and the IC
                    // series. Its data ROM, total ROM and per-section ROM sizes are then reported
                    // through ImmediateBuilded on this worker thread.
                    ny1BinFile.Convert(CurrentProject.Settings, sections, pins, CurrentProject.IcName);
                    if (ImmediateBuilded != null)
                    {
                        RomInfoEventArgs argsTemp = new RomInfoEventArgs();
                        argsTemp.DataRomSize = ny1BinFile.DataRomSize;
                        argsTemp.DataSize = (long)ny1BinFile.RomSize;
                        argsTemp.SectionDataRomSize = ny1BinFile.SectionRomSize;
                        ImmediateBuilded(null,argsTemp);
                    }

                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Tries Mute1, Mute2 and so on, and returns the first name no section uses, compared
        /// ignoring case. Example: with Mute1 and mute2 present it returns Mute3. Requires an open
        /// project.
        /// </summary>
        private static string GetMuteSectionName()
        {
            bool isExist = false;
            int i = 1;
            string sectionName = string.Empty;
            while (true)
            {
                isExist = false;
                sectionName = string.Format("Mute{0}", i);
                foreach (ISection section in CurrentProject.Sections)
                {
                    if (string.Compare(sectionName, section.Name, true) == 0)
                    {
                        isExist = true;
                        break;
                    }
                }
                if (!isExist)
                {
                    break;
                }
                i++;
            }
            return sectionName;
        }
        /// <summary>
        /// Called from LoadProject. A mute step whose section name is not in the project is pointed
        /// at an existing mute section of exactly the same length or, if none exists, at a new flat
        /// mute section with a fresh MuteN name. For a mute step whose section does exist, a mute
        /// section with that name and a positive length overwrites the step's MuteLength.
        /// </summary>
        private static void ReCorrectMuteStep()
        {
            foreach (IScript script in CurrentProject.Pins)
            {
                foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                {
                    foreach (ISentence sentence in sentenceGroup.Sentences)
                    {
                        foreach (IStep step in sentence.Steps)
                        {
                            if (step.IsMute)
                            {
                                if (!CurrentProject.ContainsSection(step.SectionName))
                                {
                                    ISection section = GetMuteSection(step.MuteLength);
                                    if (section != null)
                                    {
                                        step.SectionName = section.Name;
                                    }
                                    else
                                    {
                                        // The new section has one channel per chip channel at
                                        // level 0, from time 0 to the mute length. It is added
                                        // before the next step is checked, so later steps of the
                                        // same length reuse it through GetMuteSection.
                                        ISection muteSection = new DefaultSection(GetMuteSectionName());
                                        muteSection.Length = step.MuteLength;
                                        muteSection.IsMute = true;
                                        for (int i = 0; i < ChipSpecification.ChipInfo.Io.ChannelNumber; i++)
                                        {
                                            IChannel channel = new DefaultChannel(ChipSpecification.ChipInfo.Io.Pins[i].Name);
                                            channel.Nodes.Add(new GeneralNode(0, 0));
                                            channel.Nodes.Add(new GeneralNode(step.MuteLength, 0));
                                            muteSection.Channels.Add(channel);
                                        }
                                        CurrentProject.AddSection(muteSection);
                                        step.SectionName = muteSection.Name;
                                    }
                                }
                                else
                                {
                                    // The loop does not break, so if several mute sections share
                                    // the name, the last one's length is used. A length of 0,
                                    // meaning no mute section matched, leaves the step untouched.
                                    double muteLength = 0;
                                    foreach (ISection section in CurrentProject.Sections)
                                    {
                                        if (section.IsMute && section.Name == step.SectionName)
                                        {
                                            muteLength = section.Length;
                                        }
                                    }
                                    if (step.MuteLength != muteLength && muteLength > 0)
                                    {
                                        step.MuteLength = muteLength;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes the POP pin page when power-on play is disabled or is assigned to OKY1. Called
        /// on load and before every save.
        /// </summary>
        private static void ReCorrectPopOnOff()
        {
            if (CurrentProject != null)
            {
                if (!CurrentProject.Settings.EnPowerOnPlay || CurrentProject.Settings.EnPowerOnForOky1)
                {
                    DeletePinPage("POP");
                }
            }
        }
        /// <summary>
        /// Applies the SwitchMode rule to the stored settings: output is disabled exactly when Io5
        /// is not in normal mode.
        /// </summary>
        private static void ReCorrectModeSwitch()
        {
            if (CurrentProject != null)
            {
                CurrentProject.Settings.Io5.DisOutput = !CurrentProject.Settings.Io5.IsNormalMode;
            }
        }

        /// <summary>
        /// Builds working copies of the project's gamma curves and per-pin simulation settings for
        /// every current output pin and shows them in the settings dialog. The dialog's results are
        /// merged back only on OK. Requires the current project to be a DefaultProject.
        /// </summary>
        public static void SetSimulationSettings()
        {
            DefaultProject mCurrentProject = CurrentProject as DefaultProject;
            GammaAdjustSettings GammaAdjustSettings = new GammaAdjustSettings();

            // Pins with no stored curve get a linear curve from (0,0) to (100,100). Stored curves
            // are copied dot by dot into new objects, so edits in the dialog do not reach the
            // project until they are merged back.
            if (mCurrentProject.GammaAdjustSettings.GammaAdjustCurves.Count <= 0)
            {
                foreach (Pin OutputPin in GetOutputPins())
                {
                    GammaAdjustCurve GammaAdjustCurve = new GammaAdjustCurve();
                    GammaAdjustCurve.Name = OutputPin.Name;
                    GammaAdjustCurve.Text = OutputPin.Text;

                    ICurve curve = new PathCurve();
                    List<IDot> curveDots = new List<IDot>();

                    IDot minDot = new Dot(0, 0);
                    IDot maxDot = new Dot(100, 100);
                    curveDots.Add(minDot);
                    curveDots.Add(maxDot);
                    curve.PathDots = curveDots;
                    GammaAdjustCurve.Curve = curve;

                    GammaAdjustSettings.GammaAdjustCurves.Add(GammaAdjustCurve);
                }
            }
            else
            {
                foreach (Pin OutputPin in GetOutputPins())
                {
                    bool isExists = false;
                    foreach (GammaAdjustCurve GammaAdjustCurve in mCurrentProject.GammaAdjustSettings.GammaAdjustCurves)
                    {
                        if (GammaAdjustCurve.Name == OutputPin.Name)
                        {
                            isExists = true;
                            GammaAdjustCurve gammaAdjustCurve = new GammaAdjustCurve();
                            gammaAdjustCurve.Name = OutputPin.Name;
                            gammaAdjustCurve.Text = OutputPin.Text;

                            ICurve iCurve = new PathCurve();
                            List<IDot> iCurveDots = new List<IDot>();
                            foreach (IDot oldCurveDot in GammaAdjustCurve.Curve.PathDots)
                            {
                                IDot newCurveDot = new Dot(oldCurveDot.Abscissa, oldCurveDot.Ordinate);
                                iCurveDots.Add(newCurveDot);
                            }
                            iCurve.PathDots = iCurveDots;
                            gammaAdjustCurve.Curve = iCurve;

                            GammaAdjustSettings.GammaAdjustCurves.Add(gammaAdjustCurve);

                            break;
                        }
                    }
                    if (!isExists)
                    {
                        GammaAdjustCurve GammaAdjustCurve = new GammaAdjustCurve();
                        GammaAdjustCurve.Name = OutputPin.Name;
                        GammaAdjustCurve.Text = OutputPin.Text;

                        ICurve curve = new PathCurve();
                        List<IDot> curveDots = new List<IDot>();

                        IDot minDot = new Dot(0, 0);
                        IDot maxDot = new Dot(100, 100);
                        curveDots.Add(minDot);
                        curveDots.Add(maxDot);
                        curve.PathDots = curveDots;
                        GammaAdjustCurve.Curve = curve;

                        GammaAdjustSettings.GammaAdjustCurves.Add(GammaAdjustCurve);
                    }
                }
            }
            // The gamma settings are labeled with the product name, with a fixed prefix removed
            // and a fixed build tag appended.
            GammaAdjustSettings.ProductVersion = ApplicationInfo.AssemblyProduct.Replace("Q-Light ", string.Empty) + " [Build: 181018.00]";

            SimulationSettings SimulationSettings = new SimulationSettings();
            // When the project has no pin settings yet, colors cycle by position in the output pin
            // list: index 0 red, 1 green, 2 blue, 3 red again, and so on. Otherwise stored entries
            // are copied by name, and output pins missing from the store get a default entry.
            if (mCurrentProject.SimulationSettings.Pins.Count <= 0)
            {
                List<Pin> outputPins = GetOutputPins();
                foreach (Pin OutputPin in outputPins)
                {
                    PinSimulationSetting pinSimulationSetting = new PinSimulationSetting();
                    pinSimulationSetting.Name = OutputPin.Name;
                    pinSimulationSetting.Text = OutputPin.Text;
                    int pinIndex = outputPins.IndexOf(OutputPin);
                    if (pinIndex % 3 == 1)
                    {
                        pinSimulationSetting.Color = SimulationColor.Green;
                    }
                    else if (pinIndex % 3 == 2)
                    {
                        pinSimulationSetting.Color = SimulationColor.Blue;
                    }
                    else
                    {
                        pinSimulationSetting.Color = SimulationColor.Red;
                    }
                    SimulationSettings.Pins.Add(pinSimulationSetting);
                }
            }
            else
            {
                foreach (Pin OutputPin in GetOutputPins())
                {
                    bool i = false;
                    foreach (PinSimulationSetting pinSimulationSetting in mCurrentProject.SimulationSettings.Pins)
                    {
                        if (OutputPin.Name == pinSimulationSetting.Name)
                        {
                            i = true;
                            PinSimulationSetting newPinSimulationSetting = new PinSimulationSetting();
                            newPinSimulationSetting.Name = pinSimulationSetting.Name;
                            newPinSimulationSetting.Text = pinSimulationSetting.Text;
                            // Only red, green and blue pass through the switch; any other color
                            // value leaves the new entry's default.
                            switch (pinSimulationSetting.Color)
                            {
                                case SimulationColor.Red:
                                    newPinSimulationSetting.Color = SimulationColor.Red;
                                    break;
                                case SimulationColor.Green:
                                    newPinSimulationSetting.Color = SimulationColor.Green;
                                    break;
                                case SimulationColor.Blue:
                                    newPinSimulationSetting.Color = SimulationColor.Blue;
                                    break;
                            }
                            newPinSimulationSetting.RGBGroup = pinSimulationSetting.RGBGroup;

                            SimulationSettings.Pins.Add(newPinSimulationSetting);
                            break;
                        }
                    }
                    if (!i)
                    {
                        PinSimulationSetting newPinSimulationSetting = new PinSimulationSetting();
                        newPinSimulationSetting.Name = OutputPin.Name;
                        newPinSimulationSetting.Text = OutputPin.Text;

                        SimulationSettings.Pins.Add(newPinSimulationSetting);
                    }
                }
            }

            SettingsDialog dialog = new SettingsDialog();
            dialog.LoadData(SimulationSettings, GammaAdjustSettings);
            // On OK, each returned pin setting either updates the stored entry of the same name in
            // place, color and RGB group only, or is appended. Each returned curve either replaces
            // the stored curve of the same name or is appended. Any other dialog result leaves the
            // project untouched.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                foreach (PinSimulationSetting loadedPinSimulationSetting in dialog.SimulationSettings.Pins)
                {
                    bool i = false;
                    foreach (PinSimulationSetting mSimulationSetting in mCurrentProject.SimulationSettings.Pins)
                    {
                        if (loadedPinSimulationSetting.Name == mSimulationSetting.Name)
                        {
                            i = true;
                            mSimulationSetting.Color = loadedPinSimulationSetting.Color;
                            mSimulationSetting.RGBGroup = loadedPinSimulationSetting.RGBGroup;
                            break;
                        }
                    }
                    if (!i)
                    {
                        mCurrentProject.SimulationSettings.Pins.Add(loadedPinSimulationSetting);
                    }
                }

                foreach (GammaAdjustCurve loadedGammaAdjustCurve in dialog.GammaAdjustSettings.GammaAdjustCurves)
                {
                    bool i = false;
                    foreach (GammaAdjustCurve mGammaAdjustCurve in mCurrentProject.GammaAdjustSettings.GammaAdjustCurves)
                    {
                        if (loadedGammaAdjustCurve.Name == mGammaAdjustCurve.Name)
                        {
                            i = true;
                            mGammaAdjustCurve.Curve = loadedGammaAdjustCurve.Curve;
                            break;
                        }
                    }
                    if (!i)
                    {
                        mCurrentProject.GammaAdjustSettings.GammaAdjustCurves.Add(loadedGammaAdjustCurve);
                    }
                }
            }
            else
            {
                return;
            }
        }



        /// <summary>
        /// Normalizes RGB groups in place on the given settings. Pins whose group contains # are
        /// gathered by group name, and every other pin forms a group of its own. A # group without
        /// exactly three pins is dissolved by setting its pins' group to -. A three-pin group with
        /// any repeated color is recolored red, green, blue in list order.
        /// </summary>
        private static void CorrectSimulationSettings(SimulationSettings SimulationSettings)
        {
            List<SimulationRgbGroup> GroupLists = new List<SimulationRgbGroup>();

            foreach (PinSimulationSetting pinSimulationSetting in SimulationSettings.Pins)
            {
                if (pinSimulationSetting.RGBGroup.Contains("#"))
                {
                    bool IsFinded = false;
                    foreach (SimulationRgbGroup SimulationRgbGroup in GroupLists)
                    {
                        if (SimulationRgbGroup.Name == pinSimulationSetting.RGBGroup)
                        {
                            IsFinded = true;
                            SimulationRgbGroup.Pins.Add(pinSimulationSetting);
                            break;
                        }
                    }
                    if (!IsFinded)
                    {
                        SimulationRgbGroup SimulationRgbGroup = new SimulationRgbGroup();
                        SimulationRgbGroup.Name = pinSimulationSetting.RGBGroup;
                        SimulationRgbGroup.Pins.Add(pinSimulationSetting);
                        GroupLists.Add(SimulationRgbGroup);
                    }
                }
                else
                {
                    SimulationRgbGroup SimulationRgbGroup = new SimulationRgbGroup();
                    SimulationRgbGroup.Name = pinSimulationSetting.RGBGroup;
                    SimulationRgbGroup.Pins.Add(pinSimulationSetting);
                    GroupLists.Add(SimulationRgbGroup);
                }
            }

            List<SimulationRgbGroup> DeleteGroupLists = new List<SimulationRgbGroup>();
            foreach (SimulationRgbGroup SimulationRgbGroup in GroupLists)
            {
                if (SimulationRgbGroup.Name.Contains("#"))
                {
                    if (SimulationRgbGroup.Pins.Count != 3)
                    {
                        DeleteGroupLists.Add(SimulationRgbGroup);
                    }
                }
            }
            if (DeleteGroupLists.Count > 0)
            {
                foreach (SimulationRgbGroup SimulationRgbGroup in DeleteGroupLists)
                {
                    foreach (PinSimulationSetting PinSimulationSetting in SimulationRgbGroup.Pins)
                    {
                        PinSimulationSetting.RGBGroup = "-";
                    }
                }
                DeleteGroupLists.Clear();
            }

            // Example: a #1 group colored red, red, blue becomes red, green, blue, while a #2
            // group with two pins was already set to - above and keeps its colors.
            foreach (SimulationRgbGroup SimulationRgbGroup in GroupLists)
            {
                if (SimulationRgbGroup.Name.Contains("#"))
                {
                    if (SimulationRgbGroup.Pins.Count == 3)
                    {
                        if (SimulationRgbGroup.Pins[0].Color == SimulationRgbGroup.Pins[1].Color || SimulationRgbGroup.Pins[1].Color == SimulationRgbGroup.Pins[2].Color || SimulationRgbGroup.Pins[2].Color == SimulationRgbGroup.Pins[0].Color)
                        {
                            SimulationRgbGroup.Pins[0].Color = SimulationColor.Red;
                            SimulationRgbGroup.Pins[1].Color = SimulationColor.Green;
                            SimulationRgbGroup.Pins[2].Color = SimulationColor.Blue;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sort order for groups: # groups come before all others and are ordered by the number
        /// after #, parsed from the name. Example: #10 sorts after #2, and any # group sorts before
        /// -. Two non-# groups compare equal.
        /// </summary>
        private static int CompareGroupNumber(SimulationRgbGroup group1, SimulationRgbGroup group2)
        {
            if (group1.Name.Contains("#") && group2.Name.Contains("#"))
            {
                // Convert.ToInt32 throws if the text after # is not an integer, so # group names
                // must be # followed by a number.
                int g1 = Convert.ToInt32(group1.Name.Substring(1));
                int g2 = Convert.ToInt32(group2.Name.Substring(1));
                g1.CompareTo(g2);
                if (g1 > g2)
                {
                    return 1;
                }
                else if (g1 < g2)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else if (group1.Name.Contains("#") && !group2.Name.Contains("#"))
            {
                return -1;
            }
            else if (!group1.Name.Contains("#") && group2.Name.Contains("#"))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Orders groups by the fixed rank of the first pin's name, from OKY through O6. Groups
        /// with no pins, or whose first pin is outside that list, compare equal to everything.
        /// </summary>
        private static int ComparePinSortIndex(SimulationRgbGroup group1, SimulationRgbGroup group2)
        {
            int g1 = -1;
            int g2 = -1;
            if (group1.Pins.Count > 0)
            {
                g1 = GetPinSortIndex(group1.Pins[0].Name);
            }

            if (group2.Pins.Count > 0)
            {
                g2 = GetPinSortIndex(group2.Pins[0].Name);
            }

            if (g1 != -1 && g2 != -1)
            {
                if (g1 > g2)
                {
                    return 1;
                }
                else if (g1 < g2)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            return 0;
        }
        /// <summary>
        /// Returns the fixed rank of a pin name, 1 for OKY through 7 for O6, or -1 for any other
        /// name, OKY2 included. Matching is case-sensitive, and the table is rebuilt on every call.
        /// </summary>
        private static int GetPinSortIndex(string PinName)
        {
            int result = -1;
            Dictionary<string, int> PinSort = new Dictionary<string, int>();

            PinSort.Add("OKY", 1);
            PinSort.Add("IO1", 2);
            PinSort.Add("IO2", 3);
            PinSort.Add("O3", 4);
            PinSort.Add("O4", 5);
            PinSort.Add("O5", 6);
            PinSort.Add("O6", 7);
            if (PinSort.ContainsKey(PinName))
            {
                result = PinSort[PinName];
            }
            PinSort.Clear();
            return result;
        }
        /// <summary>
        /// Groups pins the same way as CorrectSimulationSettings without changing them, then orders
        /// the groups for display.
        /// </summary>
        private static List<SimulationRgbGroup> GenerateSimulationRgbGroups(SimulationSettings SimulationSettings)
        {
            List<SimulationRgbGroup> SimulationRgbGroups = new List<SimulationRgbGroup>();
            foreach (PinSimulationSetting pinSimulationSetting in SimulationSettings.Pins)
            {
                if (pinSimulationSetting.RGBGroup.Contains("#"))
                {
                    bool IsFinded = false;
                    foreach (SimulationRgbGroup SimulationRgbGroup in SimulationRgbGroups)
                    {
                        if (SimulationRgbGroup.Name == pinSimulationSetting.RGBGroup)
                        {
                            IsFinded = true;
                            SimulationRgbGroup.Pins.Add(pinSimulationSetting);
                            break;
                        }
                    }
                    if (!IsFinded)
                    {
                        SimulationRgbGroup SimulationRgbGroup = new SimulationRgbGroup();
                        SimulationRgbGroup.Name = pinSimulationSetting.RGBGroup;
                        SimulationRgbGroup.Pins.Add(pinSimulationSetting);
                        SimulationRgbGroups.Add(SimulationRgbGroup);
                    }
                }
                else
                {
                    SimulationRgbGroup SimulationRgbGroup = new SimulationRgbGroup();
                    SimulationRgbGroup.Name = pinSimulationSetting.RGBGroup;
                    SimulationRgbGroup.Pins.Add(pinSimulationSetting);
                    SimulationRgbGroups.Add(SimulationRgbGroup);
                }
            }
            bool isFindedRgb = false;
            foreach (SimulationRgbGroup group in SimulationRgbGroups)
            {
                if (group.Name.Contains("#"))
                {
                    isFindedRgb = true;
                    break;
                }
            }
            // When at least one # group exists, sorting by group number puts every non-# group
            // after all # groups. The non-# groups are then cut out from the first such index and
            // appended again in pin-rank order. Without # groups, the whole list is sorted by pin
            // rank. Example: -(O3), #2, -(OKY), #1 end up as #1, #2, -(OKY), -(O3).
            if (isFindedRgb)
            {
                SimulationRgbGroups.Sort(CompareGroupNumber);
                List<SimulationRgbGroup> nonRgbGroups = new List<SimulationRgbGroup>();
                int nonRgbIndex = -1;
                foreach (SimulationRgbGroup group in SimulationRgbGroups)
                {
                    if (!group.Name.Contains("#"))
                    {
                        nonRgbGroups.Add(group);
                        if (nonRgbIndex == -1)
                        {
                            nonRgbIndex = SimulationRgbGroups.IndexOf(group);
                        }
                    }
                }
                if (nonRgbGroups.Count > 0)
                {
                    nonRgbGroups.Sort(ComparePinSortIndex);
                    SimulationRgbGroups.RemoveRange(nonRgbIndex, SimulationRgbGroups.Count - nonRgbIndex);
                    foreach (SimulationRgbGroup group in nonRgbGroups)
                    {
                        SimulationRgbGroups.Add(group);
                    }
                }
            }
            else
            {
                SimulationRgbGroups.Sort(ComparePinSortIndex);
            }
            return SimulationRgbGroups;
        }


        /// <summary>
        /// Shows a section in the modal simulation dialog. Per-pin settings are copied from the
        /// project for every output pin, with defaults for pins not stored. These are normalized by
        /// CorrectSimulationSettings, paired with copied or default linear gamma curves, and
        /// grouped for display. The project's own settings are not changed here. A null section
        /// does nothing. Requires the current project to be a DefaultProject.
        /// </summary>
        public static void Simulation(ISection Section,bool Loop)
        {
            if (Section != null)
            {
                SimulationDialog SimulationDialog = new SimulationDialog();
                SimulationDialog.Loop = Loop;
                List<Pin> outputPins = GetOutputPins();

                DefaultProject mCurrentProject = CurrentProject as DefaultProject;
                SimulationSettings SimulationSettings = new SimulationSettings();
                foreach (Pin OutputPin in outputPins)
                {
                    bool IsFinded = false;
                    foreach (PinSimulationSetting pinSimulationSetting in mCurrentProject.SimulationSettings.Pins)
                    {
                        if (OutputPin.Name == pinSimulationSetting.Name)
                        {
                            IsFinded = true;
                            PinSimulationSetting newPinSimulationSetting = new PinSimulationSetting();
                            newPinSimulationSetting.Name = pinSimulationSetting.Name;
                            newPinSimulationSetting.Text = pinSimulationSetting.Text;
                            switch (pinSimulationSetting.Color)
                            {
                                case SimulationColor.Red:
                                    newPinSimulationSetting.Color = SimulationColor.Red;
                                    break;
                                case SimulationColor.Green:
                                    newPinSimulationSetting.Color = SimulationColor.Green;
                                    break;
                                case SimulationColor.Blue:
                                    newPinSimulationSetting.Color = SimulationColor.Blue;
                                    break;
                            }
                            newPinSimulationSetting.RGBGroup = pinSimulationSetting.RGBGroup;
                            SimulationSettings.Pins.Add(newPinSimulationSetting);
                            break;
                        }
                    }
                    if (!IsFinded)
                    {
                        PinSimulationSetting newPinSimulationSetting = new PinSimulationSetting();
                        newPinSimulationSetting.Name = OutputPin.Name;
                        newPinSimulationSetting.Text = OutputPin.Text;
                        SimulationSettings.Pins.Add(newPinSimulationSetting);
                    }
                }
                // Normalization works on the copies, so an invalid group in the project is
                // corrected for this run only.
                CorrectSimulationSettings(SimulationSettings);
                GammaAdjustSettings GammaAdjustSettings = new GammaAdjustSettings();
                foreach (Pin OutputPin in outputPins)
                {
                    bool IsFinded = false;
                    foreach (GammaAdjustCurve loadedGammaAdjustCurve in mCurrentProject.GammaAdjustSettings.GammaAdjustCurves)
                    {
                        if (loadedGammaAdjustCurve.Name == OutputPin.Name)
                        {
                            IsFinded = true;
                            GammaAdjustCurve GammaAdjustCurve = new GammaAdjustCurve();
                            GammaAdjustCurve.Name = loadedGammaAdjustCurve.Name;
                            GammaAdjustCurve.Text = loadedGammaAdjustCurve.Text;

                            ICurve curve = new PathCurve();
                            List<IDot> curveDots = new List<IDot>();
                            foreach (IDot loadedCurveDot in loadedGammaAdjustCurve.Curve.PathDots)
                            {
                                IDot curveDot = new Dot(loadedCurveDot.Abscissa, loadedCurveDot.Ordinate);
                                curveDots.Add(curveDot);
                            }
                            curve.PathDots = curveDots;
                            GammaAdjustCurve.Curve = curve;
                            GammaAdjustSettings.GammaAdjustCurves.Add(GammaAdjustCurve);
                            break;
                        }
                    }
                    if (!IsFinded)
                    {
                        GammaAdjustCurve GammaAdjustCurve = new GammaAdjustCurve();
                        GammaAdjustCurve.Name = OutputPin.Name;
                        GammaAdjustCurve.Text = OutputPin.Text;

                        ICurve curve = new PathCurve();
                        List<IDot> curveDots = new List<IDot>();

                        IDot minDot = new Dot(0, 0);
                        IDot maxDot = new Dot(100, 100);
                        curveDots.Add(minDot);
                        curveDots.Add(maxDot);
                        curve.PathDots = curveDots;
                        GammaAdjustCurve.Curve = curve;

                        GammaAdjustSettings.GammaAdjustCurves.Add(GammaAdjustCurve);
                    }
                }

                List<SimulationRgbGroup> SimulationRgbGroups = GenerateSimulationRgbGroups(SimulationSettings);

                SimulationDialog.InitializeSimulation(Section, SimulationSettings, GammaAdjustSettings, SimulationRgbGroups);
                SimulationDialog.ShowDialog();
            }
        }
        /// <summary>
        /// Simulates the window from StartTime to EndTime of a section. The window must satisfy 0
        /// &lt;= StartTime &lt; EndTime &lt;= Length; any other window, or a null section, does
        /// nothing.
        /// </summary>
        public static void Simulation(ISection Section, bool Loop, double StartTime, double EndTime)
        {
            if (Section == null)
            {
                return;
            }
            if (0 <= StartTime && StartTime <= Section.Length && 0 <= EndTime && EndTime <= Section.Length && StartTime < EndTime)
            {
                // The full window resamples each channel on the chip time base and simulates that
                // copy, keeping the channel enable flags.
                if (StartTime == 0 && EndTime == Section.Length)
                {
                    ISection DemoSection = new DefaultSection("Demo");
                    DemoSection.Length = Section.Length;
                    foreach (IChannel Channel in Section.Channels)
                    {
                        IChannel DemoChannel = new DefaultChannel();
                        DemoChannel.Name = Channel.Name;
                        DemoChannel.Label = Channel.Label;
                        DemoChannel.Enable = Channel.Enable;
                        DemoChannel.Nodes = GuiHandler.GenerateCurveSectionByTimeBase(Channel.Nodes, ChipSpecification.TimeBase);
                        DemoSection.Channels.Add(DemoChannel);
                    }
                    Simulation(DemoSection, Loop);
                }
                else
                {
                    ISection DemoSection = new DefaultSection("Demo");
                    // A partial window becomes a Demo section of length EndTime - StartTime. Each
                    // channel's nodes are split into node sections. Those with a node inside the
                    // window, or whose span contains StartTime or EndTime, are kept in order as
                    // keys. A channel with a single node section always keeps it.
                    DemoSection.Length = EndTime - StartTime;

                    foreach (IChannel Channel in Section.Channels)
                    {
                        IChannel DemoChannel = new DefaultChannel();
                        DemoChannel.Name = Channel.Name;
                        DemoChannel.Label = Channel.Label;

                        List<NodeSection> NodeSectionLists = GuiHandler.AnalyzeDataNodes(Channel.Nodes);
                        List<NodeSection> Keys = new List<NodeSection>();
                        if (NodeSectionLists.Count == 1)
                        {
                            Keys.Add(NodeSectionLists[0]);
                        }
                        else if (NodeSectionLists.Count > 1)
                        {
                            foreach (NodeSection NodeSection in NodeSectionLists)
                            {
                                bool IsContinue = false;
                                for (int i = NodeSection.StartIndex; i <= NodeSection.EndIndex; i++)
                                {
                                    if (StartTime <= Channel.Nodes[i].Time && Channel.Nodes[i].Time <= EndTime)
                                    {
                                        IsContinue = true;
                                        Keys.Add(NodeSection);
                                        break;
                                    }
                                }

                                if (!IsContinue)
                                {
                                    INode beginNode = Channel.Nodes[NodeSection.StartIndex];
                                    INode endNode = Channel.Nodes[NodeSection.EndIndex];
                                    if ((beginNode.Time <= StartTime && StartTime <= endNode.Time) || (beginNode.Time <= EndTime && EndTime <= endNode.Time))
                                    {
                                        Keys.Add(NodeSection);
                                    }
                                }
                            }
                        }

                        List<INode> DemoNodes = new List<INode>();
                        if (Keys.Count == 1)
                        {
                            NodeSection NodeSection = Keys[0];
                            // A single general key is cut at both ends by linear interpolation,
                            // with level = L0 + (t - t0) * (L1 - L0) / (t1 - t0). The start uses
                            // the key's first two nodes and the end its last two. Example: nodes
                            // (0,0) and (1000,100) with StartTime 250 give a start node at
                            // (250,25). An end that falls exactly on a node copies that node.
                            if (NodeSection.Type == SectionType.General)
                            {
                                if (StartTime != Channel.Nodes[NodeSection.StartIndex].Time)
                                {
                                    INode currentNode = Channel.Nodes[NodeSection.StartIndex];
                                    INode nextNode = Channel.Nodes[NodeSection.StartIndex + 1];
                                    double preLevel = currentNode.Level + ((StartTime - currentNode.Time) * (nextNode.Level - currentNode.Level)) / (nextNode.Time - currentNode.Time);
                                    DemoNodes.Add(new GeneralNode(StartTime, preLevel));
                                }
                                else
                                {
                                    INode startNode = new GeneralNode((Channel.Nodes[NodeSection.StartIndex]).Time, (Channel.Nodes[NodeSection.StartIndex]).Level);
                                    DemoNodes.Add(startNode);
                                }

                                if (EndTime != Channel.Nodes[NodeSection.EndIndex].Time)
                                {
                                    INode currentNode = Channel.Nodes[NodeSection.EndIndex - 1];
                                    INode nextNode = Channel.Nodes[NodeSection.EndIndex];
                                    double nextLevel = currentNode.Level + ((EndTime - currentNode.Time) * (nextNode.Level - currentNode.Level)) / (nextNode.Time - currentNode.Time);
                                    DemoNodes.Add(new GeneralNode(EndTime, nextLevel));
                                }
                                else
                                {
                                    INode endNode = new GeneralNode((Channel.Nodes[NodeSection.EndIndex]).Time, (Channel.Nodes[NodeSection.EndIndex]).Level);
                                    DemoNodes.Add(endNode);
                                }
                            }
                            else if (NodeSection.Type == SectionType.CublicSpline)
                            {
                                // A spline key is sampled on the time base, and only samples
                                // inside the window are kept.
                                List<INode> cublicSpline = new List<INode>();
                                for (int j = NodeSection.StartIndex; j <= NodeSection.EndIndex; j++)
                                {
                                    INode node = new GeneralNode(Channel.Nodes[j].Time, Channel.Nodes[j].Level,Channel.Nodes[j].Type);
                                    cublicSpline.Add(node);
                                }
                                List<INode> sections = GuiHandler.GenerateNodesByTimeBase(cublicSpline, ChipSpecification.TimeBase);
                                foreach (INode node in sections)
                                {
                                    if (StartTime <= node.Time && node.Time <= EndTime)
                                    {
                                        DemoNodes.Add(node);
                                    }
                                }
                            }
                        }
                        else if (Keys.Count > 1)
                        {
                            // With several keys, the first gives its start, interpolated when the
                            // window starts inside it, and its end node; for a spline it gives the
                            // samples from StartTime on. The last gives its start, skipped when it
                            // repeats the previous node, and its end interpolated at EndTime; for
                            // a spline, the samples up to EndTime. Keys in between are copied
                            // whole.
                            for (int j = 0; j < Keys.Count; j++)
                            {
                                if (j == 0)
                                {
                                    NodeSection NodeSection = Keys[j];
                                    if (NodeSection.Type == SectionType.General)
                                    {
                                        INode preNode = null;
                                        if (StartTime != Channel.Nodes[NodeSection.StartIndex].Time)
                                        {
                                            INode currentNode = Channel.Nodes[NodeSection.StartIndex];
                                            INode nextNode = Channel.Nodes[NodeSection.StartIndex + 1];
                                            double preLevel = currentNode.Level + ((StartTime - currentNode.Time) * (nextNode.Level - currentNode.Level)) / (nextNode.Time - currentNode.Time);
                                            preNode = new GeneralNode(StartTime, preLevel);
                                        }
                                        else
                                        {
                                            preNode = new GeneralNode((Channel.Nodes[NodeSection.StartIndex]).Time, (Channel.Nodes[NodeSection.StartIndex]).Level);
                                        }
                                        if (preNode != null)
                                        {
                                            DemoNodes.Add(preNode);
                                        }

                                        INode nextNode1 = new GeneralNode((Channel.Nodes[NodeSection.EndIndex]).Time, (Channel.Nodes[NodeSection.EndIndex]).Level);
                                        DemoNodes.Add(nextNode1);
                                    }
                                    else if (NodeSection.Type == SectionType.CublicSpline)
                                    {
                                        List<INode> cublicSpline = new List<INode>();
                                        for (int n = NodeSection.StartIndex; n <= NodeSection.EndIndex; n++)
                                        {
                                            INode node = new GeneralNode(Channel.Nodes[n].Time, Channel.Nodes[n].Level, Channel.Nodes[n].Type);
                                            cublicSpline.Add(node);
                                        }
                                        List<INode> sections = GuiHandler.GenerateNodesByTimeBase(cublicSpline, ChipSpecification.TimeBase);
                                        foreach (INode node in sections)
                                        {
                                            if (node.Time >= StartTime)
                                            {
                                                DemoNodes.Add(node);
                                            }
                                        }
                                    }
                                }
                                else if (j == Keys.Count - 1)
                                {
                                    NodeSection NodeSection = Keys[j];
                                    if (NodeSection.Type == SectionType.General)
                                    {
                                        INode preNode = new GeneralNode((Channel.Nodes[NodeSection.StartIndex]).Time, (Channel.Nodes[NodeSection.StartIndex]).Level);
                                        if (DemoNodes.Count > 0)
                                        {
                                            INode node = DemoNodes[DemoNodes.Count - 1];
                                            if (node.Time != preNode.Time || node.Level != preNode.Level)
                                            {
                                                DemoNodes.Add(preNode);
                                            }
                                        }
                                        else
                                        {
                                            DemoNodes.Add(preNode);
                                        }

                                        INode nextNode = null;
                                        if (EndTime != Channel.Nodes[NodeSection.EndIndex].Time)
                                        {
                                            INode currentNode = Channel.Nodes[NodeSection.EndIndex - 1];
                                            INode nextNode1 = Channel.Nodes[NodeSection.EndIndex];
                                            double nextLevel = currentNode.Level + ((EndTime - currentNode.Time) * (nextNode1.Level - currentNode.Level)) / (nextNode1.Time - currentNode.Time);
                                            nextNode = new GeneralNode(EndTime, nextLevel);
                                        }
                                        else
                                        {
                                            nextNode = new GeneralNode((Channel.Nodes[NodeSection.EndIndex]).Time, (Channel.Nodes[NodeSection.EndIndex]).Level);
                                        }
                                        if (nextNode != null)
                                        {
                                            DemoNodes.Add(nextNode);
                                        }
                                    }
                                    else if (NodeSection.Type == SectionType.CublicSpline)
                                    {
                                        List<INode> cublicSpline = new List<INode>();
                                        for (int n = NodeSection.StartIndex; n <= NodeSection.EndIndex; n++)
                                        {
                                            INode node = new GeneralNode(Channel.Nodes[n].Time, Channel.Nodes[n].Level, Channel.Nodes[n].Type);
                                            cublicSpline.Add(node);
                                        }
                                        List<INode> sections = GuiHandler.GenerateNodesByTimeBase(cublicSpline, ChipSpecification.TimeBase);
                                        // A spline's first sample is dropped when it repeats the
                                        // last node already collected, so the junction appears
                                        // only once.
                                        if (sections.Count > 0 && DemoNodes.Count > 0)
                                        {
                                            INode node = DemoNodes[DemoNodes.Count - 1];
                                            INode node1 = sections[0];
                                            if (node.Time == node1.Time && node.Level == node1.Level)
                                            {
                                                sections.RemoveAt(0);
                                            }
                                        }
                                        foreach (INode node in sections)
                                        {
                                            if (node.Time <= EndTime)
                                            {
                                                DemoNodes.Add(node);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    NodeSection NodeSection = Keys[j];
                                    if (NodeSection.Type == SectionType.General)
                                    {
                                        for (int n = NodeSection.StartIndex; n <= NodeSection.EndIndex; n++)
                                        {
                                            INode node = new GeneralNode(Channel.Nodes[n].Time, Channel.Nodes[n].Level, Channel.Nodes[n].Type);
                                            DemoNodes.Add(node);
                                        }

                                        // After a middle general section is copied, the node two
                                        // from the end is dropped when it equals the one before
                                        // it. For a two-node section, this removes its first node
                                        // where it repeats the previous section's end.
                                        if (DemoNodes.Count > 2)
                                        {
                                            INode node = DemoNodes[DemoNodes.Count - 2];
                                            INode node1 = DemoNodes[DemoNodes.Count - 3];
                                            if (node.Time == node1.Time && node.Level == node1.Level)
                                            {
                                                DemoNodes.RemoveAt(DemoNodes.Count - 2);
                                            }
                                        }
                                    }
                                    else if (NodeSection.Type == SectionType.CublicSpline)
                                    {
                                        List<INode> cublicSpline = new List<INode>();
                                        for (int n = NodeSection.StartIndex; n <= NodeSection.EndIndex; n++)
                                        {
                                            INode node = new GeneralNode(Channel.Nodes[n].Time, Channel.Nodes[n].Level, Channel.Nodes[n].Type);
                                            cublicSpline.Add(node);
                                        }
                                        List<INode> sections = GuiHandler.GenerateNodesByTimeBase(cublicSpline, ChipSpecification.TimeBase);
                                        // Same junction check as for the last key.
                                        if (sections.Count > 0 && DemoNodes.Count > 0)
                                        {
                                            INode node = DemoNodes[DemoNodes.Count - 1];
                                            INode node1 = sections[0];
                                            if (node.Time == node1.Time && node.Level == node1.Level)
                                            {
                                                sections.RemoveAt(0);
                                            }
                                        }
                                        foreach (INode node in sections)
                                        {
                                            DemoNodes.Add(node);
                                        }
                                    }
                                }
                            }
                        }

                        // All collected times are shifted back by StartTime, so the Demo channel
                        // starts at 0. Example: a node at 600 in a window starting at 250 ends up
                        // at 350. A channel with no keys ends up empty.
                        foreach (INode node in DemoNodes)
                        {
                            node.Time -= StartTime;
                        }
                        DemoChannel.Nodes = DemoNodes;
                        DemoSection.Channels.Add(DemoChannel);
                    }
                    Simulation(DemoSection, Loop);
                }
            }
        }
        /// <summary>
        /// Simulates from StartTime to the end of the section. Section.Length is read here, so the
        /// section passed in must not be null.
        /// </summary>
        public static void Simulation(ISection Section, bool Loop, double StartTime)
        {
            Simulation(Section, Loop, StartTime, Section.Length);
        }

        /// <summary>
        /// Simulation for current Sentence.
        /// </summary>
        /// <param name="Sentence"></param>
        public static void Simulation(ISentence Sentence, bool Loop)
        {
            // Simulates a whole sentence by turning each step into a section for every output pin
            // and joining those sections in step order. A null sentence, or one with no steps,
            // does nothing.
            if (Sentence!=null)
            {
                if (Sentence.Steps.Count > 0)
                {
                    List<ISection> simulationSections = new List<ISection>();

                    List<Pin> pins = GetOutputPins();
                    foreach (IStep step in Sentence.Steps)
                    {
                        ISection section = null;
                        if (step.IsMute)
                        {
                            section = new DefaultSection();
                            section.IsMute = true;
                            section.Name = step.SectionName;
                            foreach (Pin pin in pins)
                            {
                                IChannel channel = new DefaultChannel();
                                channel.Name = pin.Name;
                                channel.Label = pin.Text;
                                channel.Nodes.Add(new GeneralNode(0, 0));
                                // The step's extension scales time: Extension1, 2, 4 and 8
                                // multiply by 1, 2, 4 and 8. A mute step becomes a flat level-0
                                // channel of MuteLength times that factor. Example: MuteLength 500
                                // with Extension2 spans 0 to 1000.
                                int extension = 1;
                                switch (step.Extension)
                                {
                                    case Extensions.Extension1:
                                        extension = 1;
                                        break;
                                    case Extensions.Extension2:
                                        extension = 2;
                                        break;
                                    case Extensions.Extension4:
                                        extension = 4;
                                        break;
                                    case Extensions.Extension8:
                                        extension = 8;
                                        break;
                                }
                                channel.Nodes.Add(new GeneralNode((step.MuteLength*extension), 0));
                                section.Channels.Add(channel);
                            }
                        }
                        else
                        {
                            // A section step copies nodes from the named section. A pin listed in
                            // EnableOutputs as enabled gets its nodes with times scaled by the
                            // extension. A pin listed as disabled gets a flat level-0 line over
                            // the scaled section length. An unlisted pin gets the section's own
                            // node objects, unscaled. The named section must exist, since its name
                            // and channels are read without a check.
                            ISection mSection = GetSection(step.SectionName);
                            section = new DefaultSection();
                            section.IsMute = false;
                            section.Name = mSection.Name;
                            foreach (Pin pin in pins)
                            {
                                IChannel channel = new DefaultChannel();
                                channel.Name = pin.Name;
                                channel.Label = pin.Text;
                               
                                int extension=1;
                                switch (step.Extension)
                                {
                                    case Extensions.Extension1:
                                        extension = 1;
                                        break;
                                    case Extensions.Extension2:
                                        extension = 2;
                                        break;
                                    case Extensions.Extension4:
                                        extension = 4;
                                        break;
                                    case Extensions.Extension8:
                                        extension = 8;
                                        break;
                                }
                                if (step.EnableOutputs.ContainsKey(pin.Name))
                                {
                                    if (step.EnableOutputs[pin.Name])
                                    {
                                        foreach (IChannel mChannel in mSection.Channels)
                                        {
                                            if (mChannel.Name == pin.Name)
                                            {
                                                foreach (INode node in mChannel.Nodes)
                                                {
                                                    channel.Nodes.Add(new GeneralNode(node.Time * extension, node.Level, node.Type));
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        channel.Nodes.Add(new GeneralNode(0, 0));
                                        channel.Nodes.Add(new GeneralNode((mSection.Length * extension), 0));
                                    }
                                }
                                else
                                {
                                    foreach (IChannel mChannel in mSection.Channels)
                                    {
                                        if (mChannel.Name == pin.Name)
                                        {
                                            foreach (INode node in mChannel.Nodes)
                                            {
                                                channel.Nodes.Add(node);
                                            }
                                            break;
                                        }
                                    }
                                }
                                section.Channels.Add(channel);
                            }
                        }

                        if (section != null)
                        {
                            simulationSections.Add(section);
                        }
                    }
                    ISection DemoSection = new DefaultSection("Demo");
                    double Length=0;
                    double channelLength = 0;
                    // Channels are joined pin by pin, with each step's nodes offset by the length
                    // of the steps before it. A node is dropped only when it has the same time and
                    // level as the previous node, so a junction with a level change keeps both
                    // nodes. Example: a mute from 0 to 1000 followed by a section flat at 50 for
                    // 300 gives (0,0), (1000,0), (1000,50), (1300,50).
                    foreach (Pin pin in pins)
                    {
                        IChannel DemoChannel = new DefaultChannel();
                        DemoChannel.Name = pin.Name;
                        DemoChannel.Label = pin.Text;
                        Length = 0;
                        foreach (ISection section in simulationSections)
                        {
                            foreach (IChannel channel in section.Channels)
                            {
                                if (channel.Name == DemoChannel.Name)
                                {
                                    foreach (INode node in channel.Nodes)
                                    {
                                        INode preNode = null;
                                        INode nextNode = new GeneralNode(Length + node.Time, node.Level);
                                        if (DemoChannel.Nodes.Count > 0)
                                        {
                                            preNode = DemoChannel.Nodes[DemoChannel.Nodes.Count - 1];
                                        }
                                        if (preNode != null)
                                        {
                                            if (preNode.Time != nextNode.Time)
                                            {
                                                DemoChannel.Nodes.Add(nextNode);
                                            }
                                            else
                                            {
                                                if (preNode.Level != nextNode.Level)
                                                {
                                                    DemoChannel.Nodes.Add(nextNode);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            DemoChannel.Nodes.Add(nextNode);
                                        }
                                    }
                                    // Each step adds its channel's span from first to last node.
                                    // Length restarts for each pin, so the Demo length ends up as
                                    // the last pin's total.
                                    channelLength = channel.Nodes[channel.Nodes.Count - 1].Time - channel.Nodes[0].Time;
                                    Length += channelLength;
                                    break;
                                }
                            }
                        }
                        DemoSection.Channels.Add(DemoChannel);
                    }
                    DemoSection.Length = (double)Length;

                    foreach (IChannel Channel in DemoSection.Channels)
                    {
                        // Each channel's nodes go through GuiHandler.OptimizeNodes before the Demo
                        // section is shown.
                        GuiHandler.OptimizeNodes(Channel.Nodes);
                    }
                    Simulation(DemoSection, Loop);
                }
            }
        }

        /// <summary>
        /// Reports an over-size ROM from the main form's section manager, with a message giving the
        /// maximum size that manager reports. Returns false with an empty message when there is no
        /// main form or tab manager.
        /// </summary>
        private static bool CheckOverRomSize(out string errorMessage)
        {
            errorMessage = string.Empty;
            bool isError = false;
            if (FormSingleton.MainForm != null)
            {
                if (FormSingleton.MainForm.TabManagerControl != null)
                {
                    if (FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionManager.OverRomSize)
                    {
                        string maxRomSize = FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionManager.MaxRomSize;
                        errorMessage = "ROM Size exceeds maximum " + maxRomSize + " H!";
                        isError = true;
                    }
                }
            }
            return isError;
        }

        /// <summary>
        /// True when no handler is attached or when Cancel is still false after the handlers run.
        /// </summary>
        internal static bool CheckOverSectionLength()
        {
            if (ProjectBeforeBuilding != null)
            {
                System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs(false);
                ProjectBeforeBuilding(null, args);
                return !args.Cancel;
            }
            return true;
        }

        /// <summary>
        /// Verifies a project file built from the current project's file path, so the content
        /// checked comes from that path and not from the in-memory project. On failure the
        /// verifier's message is passed out.
        /// </summary>
        private static bool CheckProjectContent(out string errorMessage)
        {
            errorMessage = string.Empty;
            NY1BinFile binFile = new NY1BinFile(CurrentProject.FilePath);
            NY1ProjectFile projectFile = binFile.ProjectFile;
            NY1VerifyProject VerifyProject = new NY1VerifyProject();
            if (!VerifyProject.Verify(projectFile, out errorMessage))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The constant current sum of outputs is limited to 150mA on NY1C007A.
        /// </summary>
        /// <returns></returns>
        private static bool ConstantCurrentOverLimit()
        {
            // Applies only to NY1C007A with ConstantCurrentIndex 1. It counts output pins not set
            // to drive across seven: OKY1, Io3 and Io4 when they are not inputs, Io5 in normal
            // mode, and Io6, Io7 and Io8 always. More than five, so six or seven, returns true.
            // Example: five such pins returns false.
            bool result = false;
            if (CurrentProject != null)
            {
                if (CurrentProject.IcName == IcSeries.NY1C007A)
                {
                    if (CurrentProject.Settings.ConstantCurrentIndex == 1)
                    {
                        int noDriverNumber = 0;
                        if (!CurrentProject.Settings.Oky1OptionInfo.IsInput && !CurrentProject.Settings.Oky1OptionInfo.IsDrive)
                        {
                            noDriverNumber++;
                        }
                        if (!CurrentProject.Settings.Io3.IsInput && !CurrentProject.Settings.Io3.IsDrive)
                        {
                            noDriverNumber++;
                        }
                        if (!CurrentProject.Settings.Io4.IsInput && !CurrentProject.Settings.Io4.IsDrive)
                        {
                            noDriverNumber++;
                        }
                        if (CurrentProject.Settings.Io5.IsNormalMode && !CurrentProject.Settings.Io5.IsDrive)
                        {
                            noDriverNumber++;
                        }
                        if (!CurrentProject.Settings.Io6.IsDrive)
                        {
                            noDriverNumber++;
                        }
                        if (!CurrentProject.Settings.Io7.IsDrive)
                        {
                            noDriverNumber++;
                        }
                        if (!CurrentProject.Settings.Io8.IsDrive)
                        {
                            noDriverNumber++;
                        }

                        if (noDriverNumber > 5)
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Builds a project file without the interactive checks. It loads the file, turns
        /// EnEngineerVersion on, and converts the current project's file. It returns false when the
        /// converter reports Fail or throws. The flag is set after LoadProject, so it affects the
        /// conversion but not the load's EV check.
        /// </summary>
        public static bool BuildProject(string filePath)
        {
            bool result = true;
            LoadProject(filePath);
            EnEngineerVersion = true;
            try
            {
                NY1BinFile ny1BinFile = new NY1BinFile();
                ny1BinFile.EnEngineerVersion = EnEngineerVersion;
                if (((IConverter)ny1BinFile).Convert( CurrentProject.FilePath).Result == ConverterResults.Fail)
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                string messageBoxContent = ex.Message;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Interactive build that moves the main form's progress bar through 10, 20, 30, 50, 55,
        /// 60, 80 and 98 percent. The checks run in this order: ROM size, section length through
        /// ProjectBeforeBuilding, project content, then the output-current warning, which does not
        /// stop the build.
        /// </summary>
        public static void BuildProject()
        {

            #region SetProgress
            if (FormSingleton.MainForm != null)
            {
                FormSingleton.MainForm.BeginProgress();
                FormSingleton.MainForm.SetProgressPercentage(10);
            }
            #endregion

            string messageBoxTitle = Application.ProductName;
            string messageBoxContent = string.Empty;
            if (CheckOverRomSize(out messageBoxContent))
            {
                if (FormSingleton.MainForm != null)
                {
                    FormSingleton.MainForm.EndProgress();
                    MessageBoxEx.Show(FormSingleton.MainForm, messageBoxContent, messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            #region SetProgress
            if (FormSingleton.MainForm != null)
            {
                FormSingleton.MainForm.SetProgressPercentage(20);
            }
            #endregion
            if (!CheckOverSectionLength())
            {
                if (FormSingleton.MainForm != null)
                {
                    FormSingleton.MainForm.EndProgress();
                }
                return;
            }
            #region SetProgress
            if (FormSingleton.MainForm != null)
            {
                FormSingleton.MainForm.SetProgressPercentage(30);
            }
            #endregion
            if (!CheckProjectContent(out messageBoxContent))
            {
                if (FormSingleton.MainForm != null)
                {
                    FormSingleton.MainForm.EndProgress();
                    MessageBoxEx.Show(FormSingleton.MainForm, messageBoxContent, messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            #region SetProgress
            if (FormSingleton.MainForm != null)
            {
                FormSingleton.MainForm.SetProgressPercentage(50);
            }
            #endregion
            if (ConstantCurrentOverLimit())
            {
                if (FormSingleton.MainForm != null)
                {
                    string constantCurrentInfo = "If total output current exceeds 150mA at the same time, IC will enter sleep mode automatically.";
                    MessageBoxEx.Show(FormSingleton.MainForm, constantCurrentInfo, messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            #region SetProgress
            if (FormSingleton.MainForm != null)
            {
                FormSingleton.MainForm.SetProgressPercentage(55);
            }
            #endregion
            // Conversion works from the project's file path, so a project with an empty path is
            // not built and no message appears.
            if (CurrentProject != null)
            {
                if (CurrentProject.FilePath != string.Empty)
                {
                    IConverter ny1BinFile = new NY1BinFile();
                    ((NY1BinFile)ny1BinFile).EnEngineerVersion = EnEngineerVersion;
                    #region SetProgress
                    if (FormSingleton.MainForm != null)
                    {

                        FormSingleton.MainForm.SetProgressPercentage(60);
                    }
                    #endregion
                    if (ny1BinFile.Convert( CurrentProject.FilePath).Result == ConverterResults.Successful)
                    {
                        #region SetProgress
                        if (FormSingleton.MainForm != null)
                        {
                            FormSingleton.MainForm.SetProgressPercentage(80);
                            // On success, the main form's data ROM display is updated with the
                            // converter's sizes before the OK message. Any other result shows an
                            // error message instead.
                            FormSingleton.MainForm.UpdataDataRom(((NY1BinFile)ny1BinFile).DataRomSize, ((NY1BinFile)ny1BinFile).SectionRomSize);
                            FormSingleton.MainForm.SetProgressPercentage(98);
                            FormSingleton.MainForm.EndProgress();
                            MessageBoxEx.Show(FormSingleton.MainForm, "Build BIN file OK!", messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        #endregion
                    }
                    else
                    {
                        if (FormSingleton.MainForm != null)
                        {
                            FormSingleton.MainForm.EndProgress();
                            MessageBoxEx.Show(FormSingleton.MainForm, "Build BIN file failed!", messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
