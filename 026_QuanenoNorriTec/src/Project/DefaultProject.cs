/*
 * Wraps one project-file object and exposes its IC series, option settings, sections and pin
 * scripts through IProject, so every property reads or writes that object's state directly.
 * Creating a project sets the series, builds a script with a Page0 sentence group for each pin
 * that can take input, and then derives output-disable flags and section channel enables from each
 * pin's input or mode setting. Loading reads the file and then runs a fixed chain of passes that
 * bring options, channel names, node timing and mute data into line. Removing or renaming a
 * section updates the SectionName of every step that refers to it. Saving first forces
 * series-specific option values, then stamps a product version and writes the file.
 * Series-specific branches are chosen by a substring of the IcSeries name ("03A"/"03B", "05A",
 * "07A") or by equality with IcSeries.EV.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

using Quaneno.Tools;
using Quaneno.Action.Core;

using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Core.Data;
using Quaneno.NorriTec.Generator;

namespace Quaneno.NorriTec.Project
{
    /// <summary>
    /// Most branching in this class is decided by the project's IcSeries. Each
    /// "Recorrect"/"ReCorrect" pass rewrites the loaded data in place rather than rejecting it, so
    /// a file that loads always comes back normalized.
    /// </summary>
    public class DefaultProject : IProject
    {
        /// <summary>
        /// The single holder of all project state; it is readonly, so the same file object serves
        /// the project's whole lifetime and Load fills it rather than replacing it.
        /// </summary>
        private readonly NY1ProjectFile projectFile = new NY1ProjectFile();

        /// <summary>
        /// Computed from FilePath on every read, so it follows a path change made by SaveAs or the
        /// FilePath setter.
        /// </summary>
        public string Directory
        {
            get
            {
                return Path.GetDirectoryName(projectFile.FilePath);
            }
        }
        public string FilePath
        {
            get { return projectFile.FilePath; }
            set { projectFile.FilePath = value; }
        }
        /// <summary>
        /// Read-only here; the series is set through the IcSeries constructor, Create, or whatever
        /// the loaded file carries.
        /// </summary>
        public IcSeries IcName
        {
            get { return projectFile.IcName; }
        }
        public NY1OptionInfo Settings
        {
            get { return projectFile.Settings; }
        }
        /// <summary>
        /// Wraps the live section list in a new ReadOnlyCollection on each read; the wrapper
        /// reflects later changes to the list but blocks add and remove, so structural edits must
        /// go through AddSection, InsertSectionAt, RemoveSection or ClearSection.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<ISection> Sections
        {
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<ISection>(projectFile.Sections); }
        }
        /// <summary>
        /// Unlike Sections, this hands out the live list itself, so callers can add, remove or
        /// reorder scripts directly; code such as CreatePinPage keeps it sorted with ScriptCompare
        /// after adding.
        /// </summary>
        public List<IScript> Pins
        {
            get { return projectFile.Pins; }
        }
        public ProjectInformation Informations
        {
            get { return projectFile.Informations; }
        }
        public List<Quaneno.NorriTec.Generator.QColorSettings> SectionQColorSettings
        {
            get { return projectFile.SectionQColorSettings; }
            set { projectFile.SectionQColorSettings = value; }
        }
        public Action.Gui.ActionComponent.Dialog.GammaAdjustSettings GammaAdjustSettings
        {
            get { return projectFile.GammaAdjustSettings; }
            set { projectFile.GammaAdjustSettings = value; }
        }
        public Gui.SettingsGridViewControl.SimulationSettings SimulationSettings
        {
            get { return projectFile.SimulationSettings; }
            set { projectFile.SimulationSettings = value; }
        }


        /// <summary>
        /// Strips a fixed prefix from the assembly product name and appends a build tag; Save
        /// overwrites this with its own version string before writing.
        /// </summary>
        public DefaultProject()
        {
            this.projectFile.ProductVersion = ApplicationInfo.AssemblyProduct.Replace("Q-Light ", string.Empty) + " [Build: 181018.00]";
        }
        /// <summary>
        /// Only records the series; no scripts, sections or IO flags are built until Create or Load
        /// is called.
        /// </summary>
        public DefaultProject(IcSeries icName)
            : this()
        {
            this.projectFile.IcName = icName;
        }

        #region Interface methods
        /// <summary>
        /// A section already in the list (by List.Contains equality) is rejected with false, so
        /// duplicates never enter. The section is added before its channel enables are set from the
        /// current pin settings, so a new section matches the IO configuration at once.
        /// </summary>
        public bool AddSection(ISection section)
        {
            if (!this.projectFile.Sections.Contains(section))
            {
                this.projectFile.Sections.Add(section);
                this.SetChannelOnOff(section);

                return true;
            }

            return false;
        }
        /// <summary>
        /// Folds the DisCc flags of the pins that act as outputs for this series into the single
        /// project-level DisCc. An output pin counts when it is not an input, or for Io5 when it is
        /// in normal mode; Io6 to Io8 count unconditionally where the series has them.
        /// </summary>
        public void CheckAndSetDisCc()
        {
            if (projectFile.Settings != null)
            {
                List<bool> collection = new List<bool>();

                // The 03A/03B test must come before the others because these branches are tried by
                // substring in order; a series name matching none of them leaves the collection
                // empty.
                if (projectFile.IcName.ToString().Contains("03A") || projectFile.IcName.ToString().Contains("03B"))
                {
                    if (!projectFile.Settings.Oky1OptionInfo.IsInput)
                        collection.Add(projectFile.Settings.Oky1OptionInfo.DisCc);
                    if (!projectFile.Settings.Io3.IsInput)
                        collection.Add(projectFile.Settings.Io3.DisCc);
                    if (!projectFile.Settings.Io4.IsInput)
                        collection.Add(projectFile.Settings.Io4.DisCc);
                }
                else if (projectFile.IcName.ToString().Contains("05A"))
                {
                    if (!projectFile.Settings.Oky1OptionInfo.IsInput)
                        collection.Add(projectFile.Settings.Oky1OptionInfo.DisCc);
                    if (!projectFile.Settings.Io3.IsInput)
                        collection.Add(projectFile.Settings.Io3.DisCc);
                    if (!projectFile.Settings.Io4.IsInput)
                        collection.Add(projectFile.Settings.Io4.DisCc);
                    if (projectFile.Settings.Io5.IsNormalMode)
                        collection.Add(projectFile.Settings.Io5.DisCc);
                    collection.Add(projectFile.Settings.Io6.DisCc);
                }
                else if (projectFile.IcName.ToString().Contains("07A"))
                {
                    if (!projectFile.Settings.Oky1OptionInfo.IsInput)
                        collection.Add(projectFile.Settings.Oky1OptionInfo.DisCc);
                    if (!projectFile.Settings.Io3.IsInput)
                        collection.Add(projectFile.Settings.Io3.DisCc);
                    if (!projectFile.Settings.Io4.IsInput)
                        collection.Add(projectFile.Settings.Io4.DisCc);
                    if (projectFile.Settings.Io5.IsNormalMode)
                        collection.Add(projectFile.Settings.Io5.DisCc);
                    collection.Add(projectFile.Settings.Io6.DisCc);
                    collection.Add(projectFile.Settings.Io7.DisCc);
                    collection.Add(projectFile.Settings.Io8.DisCc);
                }
                else if (projectFile.IcName == IcSeries.EV)
                {
                    if (!projectFile.Settings.Oky1OptionInfo.IsInput)
                        collection.Add(projectFile.Settings.Oky1OptionInfo.DisCc);
                    if (!projectFile.Settings.Io3.IsInput)
                        collection.Add(projectFile.Settings.Io3.DisCc);
                    if (!projectFile.Settings.Io4.IsInput)
                        collection.Add(projectFile.Settings.Io4.DisCc);
                    if (projectFile.Settings.Io5.IsNormalMode)
                        collection.Add(projectFile.Settings.Io5.DisCc);
                    collection.Add(projectFile.Settings.Io6.DisCc);
                    collection.Add(projectFile.Settings.Io7.DisCc);
                    collection.Add(projectFile.Settings.Io8.DisCc);
                }

                // Project DisCc is true only when every collected pin flag is true, for example
                // flags {true, false, true} give false. With nothing collected, the result depends
                // only on the series.
                if (collection.Count > 0)
                {
                    if (collection.Contains(false))
                        projectFile.Settings.DisCc = false;
                    else
                        projectFile.Settings.DisCc = true;
                }
                else if (projectFile.IcName == IcSeries.NY1C007A)
                    projectFile.Settings.DisCc = false;
                else
                    projectFile.Settings.DisCc = true;

                collection.Clear();
                collection = null;
            }
        }
        /// <summary>
        /// Empties the section list and the sentence list of every group, but keeps every pin
        /// script and its sentence groups, so the pin and page structure survives.
        /// </summary>
        public void ClearSection()
        {
            projectFile.Sections.Clear();

            foreach (IScript script in projectFile.Pins)
            {
                foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                {
                    sentenceGroup.Sentences.Clear();
                }
            }
        }
        public bool ContainsSection(string sectionName)
        {
            return this.projectFile.ContainsSection(sectionName);
        }
        /// <summary>
        /// Order matters: the series is set first because InitializeIoOnOff branches on it, and the
        /// IO flags are settled before channel enables are derived from them. Scripts are appended
        /// to the existing pin list without clearing it. Always returns true.
        /// </summary>
        public bool Create(IcSeries icName)
        {
            projectFile.IcName = icName;
            CreateDefaultSentence();

            InitializeIoOnOff();
            InitailizeChannelOnOff();

            // NY1C007A additionally starts with EnIo1Ps2 turned on; other series leave that
            // setting as the file object holds it.
            if (icName == IcSeries.NY1C007A)
                this.Settings.EnIo1Ps2 = true;

            return true;
        }
        /// <summary>
        /// Adds a "&lt;pin&gt;_Page1" sentence group to every script whose name contains OKY, IO or
        /// POP (case-sensitive substring), unless a group with exactly that name already exists.
        /// Running it again adds nothing, and nothing happens when Settings is null.
        /// </summary>
        public void CreatePage1Sentence()
        {
            if (projectFile.Settings != null)
            {
                foreach (IScript script in projectFile.Pins)
                {
                    if (script.Name.Contains("OKY") || script.Name.Contains("IO") || script.Name.Contains("POP"))
                    {
                        bool IsExist = false;
                        ISentenceGroup sentenceGroup = new DefaultSentenceGroup(script.Name + "_Page1");
                        // The candidate group is built before the search only to get its name;
                        // when a match exists it is simply dropped.
                        foreach (ISentenceGroup item in script.SentenceGroup)
                        {
                            if (string.Compare(item.Name, sentenceGroup.Name) == 0)
                            {
                                IsExist = true;
                                break;
                            }
                        }
                        if (!IsExist)
                            script.SentenceGroup.Add(sentenceGroup);
                    }
                }
            }
        }
        /// <summary>
        /// A pin whose name already exists, compared case-insensitively, makes this a no-op, so a
        /// pin name appears only once.
        /// </summary>
        public void CreatePinPage(string pinName)
        {
            foreach (IScript existing in projectFile.Pins)
            {
                if (string.Compare(existing.Name, pinName, true) == 0)
                {
                    return;
                }
            }

            // 此函數只提供使用者建構新的腳位。

            IScript script = new DefaultScript(pinName);
            // On 03A/03B a new pin's Page0 starts with a sentence named like the first sentence of
            // the OKY pin's OKY_Page0 group and given that sentence's steps through AddStep. The
            // OKY lookups are exact, case-sensitive name matches. When OKY or its Page0 group is
            // missing or empty, the new Page0 is left empty.
            if (projectFile.IcName.ToString().Contains("03A")
                || projectFile.IcName.ToString().Contains("03B"))
            {
                ISentenceGroup sentenceGroup0 = new DefaultSentenceGroup(pinName + "_Page0");
                foreach (IScript item in projectFile.Pins)
                {
                    if (item.Name == "OKY")
                    {
                        foreach (ISentenceGroup okyGroup in item.SentenceGroup)
                        {
                            if (okyGroup.Name == "OKY_Page0")
                            {
                                if (okyGroup.Sentences.Count > 0)
                                {
                                    ISentence newSen = new DefaultSentence(okyGroup.Sentences[0].Name);
                                    foreach (IStep step in okyGroup.Sentences[0].Steps)
                                        newSen.AddStep(step);
                                    sentenceGroup0.Sentences.Add(newSen);
                                }
                                break;
                            }
                        }
                        break;
                    }
                }

                script.SentenceGroup.Add(sentenceGroup0);
            }
            else
            {
                // Outside 03A/03B, the pin gets Page0 and, when Io5 is not in normal mode, a Page1
                // group as well; this mirrors how RecorrectPopOnPlaySentence builds the POP pin.
                if (this.projectFile.Settings.Io5.IsNormalMode)
                {
                    ISentenceGroup sentenceGroup = new DefaultSentenceGroup(pinName + "_Page0");
                    script.SentenceGroup.Add(sentenceGroup);
                }
                else
                {
                    ISentenceGroup sentenceGroup = new DefaultSentenceGroup(pinName + "_Page0");
                    script.SentenceGroup.Add(sentenceGroup);
                    ISentenceGroup page1Group = new DefaultSentenceGroup(pinName + "_Page1");
                    script.SentenceGroup.Add(page1Group);
                }
            }

            // Pins are sorted with ScriptCompare after every addition so the list keeps its
            // canonical order.
            projectFile.Pins.Add(script);
            projectFile.Pins.Sort(new ScriptCompare());
        }
        /// <summary>
        /// Removes only the first script whose name matches case-insensitively; an unknown name
        /// changes nothing.
        /// </summary>
        public void DeletePinPage(string pinName)
        {
            foreach (IScript script in projectFile.Pins)
            {
                if (string.Compare(script.Name, pinName, true) == 0)
                {
                    // The break right after Remove is required: continuing the foreach over a list
                    // that was just modified would throw InvalidOperationException.
                    projectFile.Pins.Remove(script);
                    break;
                }
            }
        }
        public void Dispose()
        {
            this.projectFile.Dispose();
        }
        /// <summary>
        /// Counts pins acting as outputs from a fixed base per series plus one for each optional
        /// pin set to output. For example, 05A with OKY1 as output, Io3 as input and Io5 in normal
        /// mode gives 2 + 1 + 0 + 1 = 4.
        /// </summary>
        public int GetOutputChannelCount()
        {
            int channelCount = 0;

            // 03A/03B can only reach 3, since OKY1 is the only optional pin counted.
            if (projectFile.IcName.ToString().Contains("03A")
                || projectFile.IcName.ToString().Contains("03B"))
            {
                channelCount = 2;

                if (!projectFile.Settings.Oky1OptionInfo.IsInput)
                    channelCount++;
            }
            else if (projectFile.IcName.ToString().Contains("05A"))
            {
                channelCount = 2;

                if (!projectFile.Settings.Oky1OptionInfo.IsInput)
                    channelCount++;
                if (!projectFile.Settings.Io3.IsInput)
                    channelCount++;
                if (projectFile.Settings.Io5.IsNormalMode)
                    channelCount++;
            }
            else if (projectFile.IcName == IcSeries.EV)
            {
                // EV ranges from 10 up to 15 when all five optional pins are outputs.
                channelCount = 10;  // 固定為10毛「不包含2個PRE」

                if (!projectFile.Settings.Oky1OptionInfo.IsInput)
                    channelCount++;
                if (!projectFile.Settings.Oky2OptionInfo.IsInput)
                    channelCount++;
                if (!projectFile.Settings.Io3.IsInput)
                    channelCount++;
                if (!projectFile.Settings.Io4.IsInput)
                    channelCount++;
                if (projectFile.Settings.Io5.IsNormalMode)
                    channelCount++;
            }
            else
            {
                // Any series not matched above, 07A included, starts at 3 and adds OKY1, Io3, Io4
                // and Io5, so it ranges from 3 to 7.
                channelCount = 3;

                if (!projectFile.Settings.Oky1OptionInfo.IsInput)
                    channelCount++;
                if (!projectFile.Settings.Io3.IsInput)
                    channelCount++;
                if (!projectFile.Settings.Io4.IsInput)
                    channelCount++;
                if (projectFile.Settings.Io5.IsNormalMode)
                    channelCount++;
            }

            return channelCount;
        }
        /// <summary>
        /// Moves a section that is already in the list. The index is applied after removal, so it
        /// is a position in the shortened list; for [A, B, C], moving A to index 2 gives [B, C, A].
        /// Valid indexes run from 0 to Count - 1. A section not in the list returns false and
        /// nothing changes.
        /// </summary>
        public bool InsertSectionAt(int index, ISection srcSection)
        {
            if (this.projectFile.Sections.Contains(srcSection))
            {
                this.projectFile.Sections.Remove(srcSection);
                this.projectFile.Sections.Insert(index, srcSection);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Settles the pin output-disable flags first, then applies the same pin settings to each
        /// section's channel enables.
        /// </summary>
        public void InitailizeChannelOnOff()
        {
            this.SetIoOnOff();

            foreach (ISection section in this.Sections)
            {
                this.SetChannelOnOff(section);
            }
        }
        public bool IsAllOutputPins()
        {
            return this.projectFile.IsAllOutputPins();
        }
        /// <summary>
        /// Returns false, skipping all corrections, when the file cannot be read. On success the
        /// passes run in this order: options, Io5 mode switch, channel names, sort, POP pin, node
        /// timing, mute lengths, step mute, UVLO, OKY page names, hold and irretrigger.
        /// </summary>
        public bool Load(string filePath)
        {
            if (!this.projectFile.Load(filePath))
                return false;

            /// 因為以前版本沒有設定OK1的功能項，故要自動更正。
            ReCorrectOptions();
            // ReCorrectOptions must run before this because it calls CheckAndSetDisCc on the
            // loaded settings; this step then only ties Io5 output disable to Io5 mode.
            ReCorrectModeSwitch();
            ReCorrectPinName();

            // The sort runs before the POP pass, so a POP script added on load is appended after
            // the sorted pins rather than sorted in.
            this.Pins.Sort(new ScriptCompare());

            /// 因為之前Ver_2.23.171031.00以前的version沒有添加POP句集，就無法輸出其POP_Page0 (組件的DLL)&POP_Page1 (上電乃回播功能)，所以要檢查回來補上。
            this.RecorrectPopOnPlaySentence();
            ///輸入多餘的channel時會繪製在圖上，故要檢查刪除。
            this.RecorrectActionChannelNode();
            // Runs after the node-timing pass, so mute-length truncation works on last-node times
            // that are already grid-aligned and equal across channels.
            ReCorrectMuteStepLength();
            RecorrectStepIsMute();
            RecorrectUvlo();
            RecorrectSentenceGroup();
            RecorrectHoldIrretrigger();

            return true;
        }
        /// <summary>
        /// For every pin that is an input, a hold setting forces irretrigger on, separately for the
        /// primary trigger mode and TriggerMode2. It only ever sets irretrigger and never clears
        /// it. Pins that are outputs keep their flags as loaded, and Io5 is not visited. For
        /// example, Io3 as input with IsHold true and TriggerMode2.IsHold false gets IsIrretrigger
        /// true and leaves TriggerMode2.IsIrretrigger unchanged.
        /// </summary>
        private void RecorrectHoldIrretrigger()
        {
            var settings = projectFile.Settings;

            if (settings.Oky1OptionInfo.IsInput)
            {
                if (settings.Oky1OptionInfo.IsHold)
                    settings.Oky1OptionInfo.IsIrretrigger = true;
                if (settings.Oky1OptionInfo.TriggerMode2.IsHold)
                    settings.Oky1OptionInfo.TriggerMode2.IsIrretrigger = true;
            }
            if (settings.Oky2OptionInfo.IsInput)
            {
                if (settings.Oky2OptionInfo.IsHold)
                    settings.Oky2OptionInfo.IsIrretrigger = true;
                if (settings.Oky2OptionInfo.TriggerMode2.IsHold)
                    settings.Oky2OptionInfo.TriggerMode2.IsIrretrigger = true;
            }
            if (settings.Io3.IsInput)
            {
                if (settings.Io3.IsHold)
                    settings.Io3.IsIrretrigger = true;
                if (settings.Io3.TriggerMode2.IsHold)
                    settings.Io3.TriggerMode2.IsIrretrigger = true;
            }
            if (settings.Io4.IsInput)
            {
                if (settings.Io4.IsHold)
                    settings.Io4.IsIrretrigger = true;
                if (settings.Io4.TriggerMode2.IsHold)
                    settings.Io4.TriggerMode2.IsIrretrigger = true;
            }
            if (settings.Io6.IsInput)
            {
                if (settings.Io6.IsHold)
                    settings.Io6.IsIrretrigger = true;
                if (settings.Io6.TriggerMode2.IsHold)
                    settings.Io6.TriggerMode2.IsIrretrigger = true;
            }
            if (settings.Io7.IsInput)
            {
                if (settings.Io7.IsHold)
                    settings.Io7.IsIrretrigger = true;
                if (settings.Io7.TriggerMode2.IsHold)
                    settings.Io7.TriggerMode2.IsIrretrigger = true;
            }
            if (settings.Io8.IsInput)
            {
                if (settings.Io8.IsHold)
                    settings.Io8.IsIrretrigger = true;
                if (settings.Io8.TriggerMode2.IsHold)
                    settings.Io8.TriggerMode2.IsIrretrigger = true;
            }
            if (settings.Io9.IsInput)
            {
                if (settings.Io9.IsHold)
                    settings.Io9.IsIrretrigger = true;
                if (settings.Io9.TriggerMode2.IsHold)
                    settings.Io9.TriggerMode2.IsIrretrigger = true;
            }
            if (settings.Io10.IsInput)
            {
                if (settings.Io10.IsHold)
                    settings.Io10.IsIrretrigger = true;
                if (settings.Io10.TriggerMode2.IsHold)
                    settings.Io10.TriggerMode2.IsIrretrigger = true;
            }
            if (settings.Io11.IsInput)
            {
                if (settings.Io11.IsHold)
                    settings.Io11.IsIrretrigger = true;
                if (settings.Io11.TriggerMode2.IsHold)
                    settings.Io11.TriggerMode2.IsIrretrigger = true;
            }
            if (settings.Io12.IsInput)
            {
                if (settings.Io12.IsHold)
                    settings.Io12.IsIrretrigger = true;
                if (settings.Io12.TriggerMode2.IsHold)
                    settings.Io12.TriggerMode2.IsIrretrigger = true;
            }
            if (settings.Io13.IsInput)
            {
                if (settings.Io13.IsHold)
                    settings.Io13.IsIrretrigger = true;
                if (settings.Io13.TriggerMode2.IsHold)
                    settings.Io13.TriggerMode2.IsIrretrigger = true;
            }
            if (settings.Io14.IsInput)
            {
                if (settings.Io14.IsHold)
                    settings.Io14.IsIrretrigger = true;
                if (settings.Io14.TriggerMode2.IsHold)
                    settings.Io14.TriggerMode2.IsIrretrigger = true;
            }
            if (settings.Io15.IsInput)
            {
                if (settings.Io15.IsHold)
                    settings.Io15.IsIrretrigger = true;
                if (settings.Io15.TriggerMode2.IsHold)
                    settings.Io15.TriggerMode2.IsIrretrigger = true;
            }
        }
        /// <summary>
        /// Applies only to 03A/03B and only to the first script named exactly OKY and its first
        /// group named OKY_Page0.
        /// </summary>
        private void RecorrectSentenceGroup()
        {
            /// 因為Ver.2.19.110110.00版本以前OKY_Page0沒有註冊OKY_page0 group name，會導致QUEST無法讀取OKY_Page0的語句
            /// 所以調回正確的sentence name命名。

            if (projectFile.IcName.ToString().Contains("03A") || projectFile.IcName.ToString().Contains("03B"))
            {
                foreach (var pin in projectFile.Pins)
                {
                    if (pin.Name == "OKY")
                    {
                        foreach (var pinSG in pin.SentenceGroup)
                        {
                            if (pinSG.Name == "OKY_Page0")
                            {
                                // The group's start and end sentence names become "1" when it
                                // holds sentences and "0" when it is empty; values already correct
                                // are left as they are.
                                if (pinSG.Sentences.Count > 0)
                                {
                                    if (pinSG.StartSentenceName != "1" || pinSG.EndSentenceName != "1")
                                    {
                                        pinSG.StartSentenceName = "1";
                                        pinSG.EndSentenceName = "1";
                                    }
                                }
                                else
                                {
                                    if (pinSG.StartSentenceName != "0" || pinSG.EndSentenceName != "0")
                                    {
                                        pinSG.StartSentenceName = "0";
                                        pinSG.EndSentenceName = "0";
                                    }
                                }

                                break;
                            }
                        }

                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Every load ends with EnableUvlo off, whatever the file stored.
        /// </summary>
        private void RecorrectUvlo()
        {
            if (projectFile.Settings.EnableUvlo)
                projectFile.Settings.EnableUvlo = false;
        }
        /// <summary>
        /// Marks a step muted whenever the section it names is muted. Matching is by exact,
        /// case-sensitive section name, and a step that names no existing section is left as it is.
        /// Steps are never unmuted here.
        /// </summary>
        private void RecorrectStepIsMute()
        {
            foreach (var pin in projectFile.Pins)
            {
                foreach (var pinSG in pin.SentenceGroup)
                {
                    foreach (var pinSG_sentence in pinSG.Sentences)
                    {
                        foreach (var pinSenstep in pinSG_sentence.Steps)
                        {
                            foreach (var section in projectFile.Sections)
                            {
                                if (section.Name == pinSenstep.SectionName)
                                {
                                    if (section.IsMute && !pinSenstep.IsMute)
                                    {
                                        // 請一併把輸出開關斷開: setting IsMute on a DefaultStep does
                                        // that for every PinNames output, the only keys a loaded
                                        // step's EnableOutputs holds.
                                        pinSenstep.IsMute = true;
                                    }

                                    // Only the first section with the step's name is consulted.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Two passes. The first trims each muted section so its channels end on a whole number of
        /// length units. The second copies each muted step's section length into its MuteLength, so
        /// steps and sections agree after loading.
        /// </summary>
        private void ReCorrectMuteStepLength()
        {
            // 先看看有沒有檔案本身的長度比mute長度小，卻還不是靜音的，要對正
            foreach (var section in projectFile.Sections)
            {
                if (section.IsMute)
                {
                    // The unit is eight chip time bases; sections shorter than one unit, or
                    // already an exact multiple of it, are left untouched.
                    float lengthUnit = ChipSpecification.TimeBase * 8f;
                    // 因為大於mute length單位後都用檔案長度蓋掉，所以此處必需校正，不然檔案長度仍會小於這個長度
                    if (section.Length >= lengthUnit && section.Length % lengthUnit != 0)
                    {

                        // Truncates down to whole units. If the unit were 10 and the section
                        // length 25, then (int)(25 / 10) = 2 and every channel's last node moves
                        // to 20. Channels with no nodes are skipped.
                        float len = (int)(section.Length / lengthUnit) * lengthUnit;
                        foreach (var channel in section.Channels)
                        {
                            if (channel.Nodes.Count > 0)
                                channel.Nodes[channel.Nodes.Count - 1].Time = len;
                        }
                    }
                }
            }

            foreach (var pin in projectFile.Pins)
            {
                foreach (var pinSG in pin.SentenceGroup)
                {
                    foreach (var pinSG_sentence in pinSG.Sentences)
                    {
                        foreach (var pinSenstep in pinSG_sentence.Steps)
                        {
                            // Only steps already muted get a length, taken from the first section
                            // with the same exact name; a step whose section is missing keeps its
                            // old MuteLength.
                            if (pinSenstep.IsMute)
                            {
                                foreach (var section in projectFile.Sections)
                                {
                                    if (pinSenstep.SectionName == section.Name)
                                    {
                                        pinSenstep.MuteLength = section.Length;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Io5 output is disabled exactly when Io5 is not in normal mode, the same rule
        /// InitializeIoOnOff and SetIoOnOff apply.
        /// </summary>
        private void ReCorrectModeSwitch()
        {
            if (projectFile != null)
            {
                projectFile.Settings.Io5.DisOutput = !projectFile.Settings.Io5.IsNormalMode;
            }
        }
        /// <summary>
        /// For each section, snaps every node time onto the 7.8125 grid and then makes all
        /// multi-node channels end together. Their last node moves to the section's greatest
        /// last-node time, and their first and last nodes are reset to the default NodeType. For
        /// example, channels ending at 500 and 1000 both end at 1000 afterwards.
        /// </summary>
        private void RecorrectActionChannelNode()
        {
            foreach (ISection section in projectFile.Sections)
            {
                // len starts at 0, so a section whose channels all have no nodes keeps length 0
                // and its second loop changes nothing.
                double len = 0;
                foreach (IChannel channel in section.Channels)
                {
                    foreach (INode node in channel.Nodes)
                    {
                        // AlignToUnit is applied only to times off the grid; times already on it
                        // are left exactly as stored.
                        if (node.Time % 7.8125 != 0)
                            node.Time = Gui.GuiHandler.AlignToUnit(node.Time, 7.8125);
                    }

                    // The maximum is taken over aligned times, so the common end point is itself
                    // on the grid.
                    if (channel.Nodes.Count > 0)
                    {
                        INode node = channel.Nodes[channel.Nodes.Count - 1];
                        if (node.Time > len) len = node.Time;
                    }
                }

                foreach (IChannel channel in section.Channels)
                {
                    // Channels with fewer than two nodes are left alone here, although a single
                    // node still counted toward len above.
                    if (channel.Nodes.Count >= 2)
                    {
                        if (channel.Nodes[channel.Nodes.Count - 1].Time != len)
                            channel.Nodes[channel.Nodes.Count - 1].Time = len;
                        if (channel.Nodes[channel.Nodes.Count - 1].Type != default(NodeType))
                            channel.Nodes[channel.Nodes.Count - 1].Type = default(NodeType);
                        if (channel.Nodes[0].Type != default(NodeType))
                            channel.Nodes[0].Type = default(NodeType);
                    }
                }
            }
        }
        /// <summary>
        /// Within each sentence group of the first OKY script, merges sentences sharing a name: the
        /// later sentence's steps are appended to the earliest one with that name, and the later
        /// one is removed. Returns true when any merge happened.
        /// </summary>
        private bool RecorrectSentencesTable()
        {
            /// 更正 OKY_Page0句集語句名稱混亂問題

            bool isDoRecorrect = false;

            foreach (IScript script in projectFile.Pins)
            {
                if (script.Name == "OKY")
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        for (int index = 0; index < sentenceGroup.Sentences.Count; index++)
                        {
                            ISentence sentence = sentenceGroup.Sentences[index];
                            for (int earlierIndex = 0; earlierIndex < index; earlierIndex++)
                            {
                                ISentence earlierSentence = sentenceGroup.Sentences[earlierIndex];
                                if (earlierSentence.Name == sentence.Name)
                                {

                                    isDoRecorrect = true;

                                    foreach (IStep step in sentence.Steps)
                                    {
                                        earlierSentence.Steps.Add(step);
                                    }

                                    // Setting index to 0 and then letting the loop increment it
                                    // restarts the scan at 1. Index 0 has no earlier sentence, so
                                    // this amounts to a full rescan after each removal, which
                                    // keeps chains of three or more duplicates merging into the
                                    // first.
                                    sentenceGroup.Sentences.RemoveAt(index);
                                    index = 0;

                                    break;
                                }
                            }
                        }
                    }

                    break;
                }
            }

            return isDoRecorrect;
        }     
        /// <summary>
        /// Runs only when power-on play is enabled and no script is named exactly POP. It then adds
        /// a POP script with POP_Page0, plus POP_Page1 when Io5 is not in normal mode.
        /// </summary>
        private void RecorrectPopOnPlaySentence()
        {
            if (projectFile.Settings.EnPowerOnPlay)
            {
                bool isExist = false;

                foreach (IScript script in projectFile.Pins)
                {
                    if (script.Name == "POP")
                    {
                        isExist = true;

                        break;
                    }
                }

                if (!isExist)
                {
                    IScript popScript = new DefaultScript("POP");
                    ISentenceGroup page0 = new DefaultSentenceGroup("POP_Page0");
                    popScript.SentenceGroup.Add(page0);
                    if (!projectFile.Settings.Io5.IsNormalMode)
                    {
                        ISentenceGroup page1 = new DefaultSentenceGroup("POP_Page1");
                        popScript.SentenceGroup.Add(page1);
                    }

                    // Appended without sorting; Load calls this after its sort, so the new POP
                    // script sits at the end of the pin list.
                    projectFile.Pins.Add(popScript);
                }
            }
        }

        /// <summary>
        /// Returns false and changes nothing when the section is not in the list. Otherwise, every
        /// step that pointed at it by a case-insensitive name match gets an empty SectionName, so
        /// no step refers to a removed section.
        /// </summary>
        public bool RemoveSection(ISection section)
        {
            if (projectFile.Sections.Contains(section))
            {
                // 當刪除一個Section要記得同時將SentenceGroup中的SectionName清掉。
                projectFile.Sections.Remove(section);
                foreach (IScript script in projectFile.Pins)
                {
                    foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                    {
                        foreach (ISentence sentence in sentenceGroup.Sentences)
                        {
                            for (int index = 0; index < sentence.Steps.Count; index++)
                            {
                                if (string.Compare(sentence.Steps[index].SectionName, section.Name, true) == 0)
                                {
                                    sentence.Steps[index].SectionName = string.Empty;
                                }
                            }
                        }
                    }
                }
                return true;
            }

            return false;
        }
        /// <summary>
        /// Renames only the first section whose name equals oldName in a case-sensitive
        /// string.Compare, while steps are matched case-insensitively. Steps are updated even when
        /// no section matched, and a clash with an existing newName is not checked.
        /// </summary>
        public void RenameSection(string oldName, string newName)
        {
            foreach (ISection section in projectFile.Sections)
            {
                if (string.Compare(section.Name, oldName) == 0)
                {
                    section.Name = newName;
                    break;
                }
            }

            foreach (IScript script in projectFile.Pins)
            {
                foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
                {
                    foreach (ISentence sentence in sentenceGroup.Sentences)
                    {
                        for (int index = 0; index < sentence.Steps.Count; index++)
                        {
                            if (string.Compare(sentence.Steps[index].SectionName, oldName, true) == 0)
                            {
                                sentence.Steps[index].SectionName = newName;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// ResetSavingOptions runs first so its forced values are what gets written. These changes
        /// are made on the live settings, so they stay in effect after saving. The stored product
        /// version is replaced with a fixed string on every save.
        /// </summary>
        public void Save()
        {
            this.ResetSavingOptions();
            projectFile.ProductVersion = "1.76 [Build 230823.00]";
            projectFile.Save();
        }
        /// <summary>
        /// Changing FilePath before saving also moves Directory, and later plain Save calls write
        /// to the new path.
        /// </summary>
        public void SaveAs(string filePath)
        {
            this.projectFile.FilePath = filePath;
            this.Save();
        }
        #endregion


        #region Private methods
        /// <summary>
        /// Builds one section named Sec1 with a channel for each of the first ChannelNumber chip IO
        /// pins. Each channel gets two nodes built from (0, 0) and (1000, 0), and the chip pin list
        /// must hold at least ChannelNumber entries.
        /// </summary>
        private void CreateDefaultSections()
        {
            ISection section = new DefaultSection("Sec1");
            for (int pinNumber = 0; pinNumber < ChipSpecification.ChipInfo.Io.ChannelNumber; pinNumber++)
            {
                IChannel channel = new DefaultChannel(ChipSpecification.ChipInfo.Io.Pins[pinNumber].Name);
                channel.Nodes.Add(new GeneralNode(0, 0));
                channel.Nodes.Add(new GeneralNode(1000, 0));
                section.Channels.Add(channel);
            }

            projectFile.Sections.Add(section);
        }
        /// <summary>
        /// Creates one script with a "&lt;pin&gt;_Page0" group for every chip pin that can act as
        /// input. Pure output pins (type O) are skipped, and so are IO pins whose Text starts with
        /// "O". Scripts are appended without checking for existing names, and the list is sorted
        /// even when Settings is null and nothing was added.
        /// </summary>
        private void CreateDefaultSentence()
        {
            if (projectFile.Settings != null)
            {
                for (int pinNumber = 0; pinNumber < ChipSpecification.ChipInfo.Io.TotalNumber; pinNumber++)
                {
                    if (ChipSpecification.ChipInfo.Io.Pins[pinNumber].Type != PinTypes.O)
                    {
                        if (!(ChipSpecification.ChipInfo.Io.Pins[pinNumber].Type == PinTypes.IO && ChipSpecification.ChipInfo.Io.Pins[pinNumber].Text.StartsWith("O")))
                        {
                            IScript script = null;
                            ISentenceGroup sentenceGroup = null;

                            script = new DefaultScript(ChipSpecification.ChipInfo.Io.Pins[pinNumber].Name);

                            sentenceGroup = new DefaultSentenceGroup(ChipSpecification.ChipInfo.Io.Pins[pinNumber].Name + "_Page0");
                            script.SentenceGroup.Add(sentenceGroup);


                            projectFile.Pins.Add(script);
                        }
                    }
                }

            }
            Pins.Sort(new ScriptCompare());
        }
        /// <summary>
        /// First sets a baseline: OKY1, OKY2, Io3 and Io4 are disabled as outputs when they are
        /// inputs, Io5 when not in normal mode, and Io6 to Io15 unconditionally. The series branch
        /// below then turns on the pins that series has. An unmatched series keeps the baseline.
        /// </summary>
        private void InitializeIoOnOff()
        {
            if (projectFile.Settings == null)
            {
                return;
            }

            /* Set Io Off Setting */
            projectFile.Settings.Oky1OptionInfo.DisOutput = projectFile.Settings.Oky1OptionInfo.IsInput;
            projectFile.Settings.Oky2OptionInfo.DisOutput = projectFile.Settings.Oky2OptionInfo.IsInput;
            projectFile.Settings.Io3.DisOutput = projectFile.Settings.Io3.IsInput;
            projectFile.Settings.Io4.DisOutput = projectFile.Settings.Io4.IsInput;
            projectFile.Settings.Io5.DisOutput = !projectFile.Settings.Io5.IsNormalMode;
            projectFile.Settings.Io6.DisOutput = true;
            projectFile.Settings.Io7.DisOutput = true;
            projectFile.Settings.Io8.DisOutput = true;
            // 全部的IO Switch均不一樣，由於03無輸入。
            projectFile.Settings.Io9.DisOutput = true;
            projectFile.Settings.Io10.DisOutput = true;
            projectFile.Settings.Io11.DisOutput = true;
            projectFile.Settings.Io12.DisOutput = true;
            projectFile.Settings.Io13.DisOutput = true;
            projectFile.Settings.Io14.DisOutput = true;
            projectFile.Settings.Io15.DisOutput = true;

            // 03A/03B forces Io3 and Io4 into output mode with output enabled, and forces Io5 into
            // normal mode with its output disabled, whatever the settings held before.
            if (this.projectFile.IcName.ToString().Contains("03A")
                || this.projectFile.IcName.ToString().Contains("03B"))
            {
                /// 因為輸出腳只有Oky1，固定轉為輸出。
                projectFile.Settings.Oky1OptionInfo.DisOutput = projectFile.Settings.Oky1OptionInfo.IsInput;
                projectFile.Settings.Io3.DisOutput = false;
                projectFile.Settings.Io3.IsInput = false;
                projectFile.Settings.Io4.DisOutput = false;
                projectFile.Settings.Io4.IsInput = false;
                projectFile.Settings.Io5.IsNormalMode = true;
                projectFile.Settings.Io5.DisOutput = true;
            }
            else if (this.projectFile.IcName.ToString().Contains("05A"))
            {
                projectFile.Settings.Oky1OptionInfo.DisOutput = projectFile.Settings.Oky1OptionInfo.IsInput;
                projectFile.Settings.Io3.DisOutput = projectFile.Settings.Io3.IsInput;
                // 05A forces Io4 to output and enables Io6; Io7 to Io15 stay disabled from the
                // baseline.
                projectFile.Settings.Io4.IsInput = false;
                projectFile.Settings.Io4.DisOutput = false;
                projectFile.Settings.Io5.DisOutput = !projectFile.Settings.Io5.IsNormalMode;
                projectFile.Settings.Io6.DisOutput = false;
            }
            else if (this.projectFile.IcName.ToString().Contains("07A"))
            {
                projectFile.Settings.Oky1OptionInfo.DisOutput = projectFile.Settings.Oky1OptionInfo.IsInput;
                projectFile.Settings.Io3.DisOutput = projectFile.Settings.Io3.IsInput;
                projectFile.Settings.Io4.DisOutput = projectFile.Settings.Io4.IsInput;
                projectFile.Settings.Io5.DisOutput = !projectFile.Settings.Io5.IsNormalMode;
                projectFile.Settings.Io6.DisOutput = false;
                projectFile.Settings.Io7.DisOutput = false;
                projectFile.Settings.Io8.DisOutput = false;
            }
            else if (this.projectFile.IcName == IcSeries.EV)
            {
                // EV enables every pin from Io6 to Io15, while the first five follow their input
                // and mode settings.
                projectFile.Settings.Oky1OptionInfo.DisOutput = projectFile.Settings.Oky1OptionInfo.IsInput;
                projectFile.Settings.Oky2OptionInfo.DisOutput = projectFile.Settings.Oky2OptionInfo.IsInput;
                projectFile.Settings.Io3.DisOutput = projectFile.Settings.Io3.IsInput;
                projectFile.Settings.Io4.DisOutput = projectFile.Settings.Io4.IsInput;
                projectFile.Settings.Io5.DisOutput = !projectFile.Settings.Io5.IsNormalMode;
                projectFile.Settings.Io6.DisOutput = false;
                projectFile.Settings.Io7.DisOutput = false;
                projectFile.Settings.Io8.DisOutput = false;
                projectFile.Settings.Io9.DisOutput = false;
                projectFile.Settings.Io10.DisOutput = false;
                projectFile.Settings.Io11.DisOutput = false;
                projectFile.Settings.Io12.DisOutput = false;
                projectFile.Settings.Io13.DisOutput = false;
                projectFile.Settings.Io14.DisOutput = false;
                projectFile.Settings.Io15.DisOutput = false;
            }
        }
        /// <summary>
        /// Brings loaded option combinations into line. The order matters: later checks read flags
        /// that earlier steps may have changed, for example the EnPowerOnForOky1 cleared when
        /// power-on play is off, or the DisPause set by edge loop. It ends by recomputing project
        /// DisCc.
        /// </summary>
        private void ReCorrectOptions()
        {
            // The OKY1 stop function first mirrors power-on-with-OKY1; the no-power-on branch
            // below then clears it again.
            projectFile.Settings.EnOky1StopFun = projectFile.Settings.EnPowerOnForOky1;        /* OKY1 PLAY/STOP Function */

            // With power-on play on, SQCLK hold is the inverse of power-on loop, and the OKY1
            // branch sets level sequential and repeat on and ties sentence 1 to the loop setting.
            // Without OKY1, those three are cleared.
            if (projectFile.Settings.EnPowerOnPlay)    /* Pwer On Play */
            {
                projectFile.Settings.IsHoldSqClk = !projectFile.Settings.EnPowerOnLoop;  /* SQCLK Low or Hold during LOOP */

                /* Pwer On Play with OKY1 */
                if (projectFile.Settings.EnPowerOnForOky1)
                {
                    projectFile.Settings.EnPopLevelSequential = true;  /* Level Sequential at Inpower ON */
                    projectFile.Settings.EnPowerOnRepeat = true;    /* Repeat Play at Power ON */
                    projectFile.Settings.EnPowerOnOkySentence1 = projectFile.Settings.EnPowerOnLoop;        /* Enable OKY Sentence 1 at Power ON Loop */
                }
                /* Pwer On Play with No Timer */
                else
                {
                    projectFile.Settings.EnPopLevelSequential = false;  /* Level Sequential at Inpower ON */
                    projectFile.Settings.EnPowerOnRepeat = false;    /* Repeat Play at Power ON */
                    projectFile.Settings.EnPowerOnOkySentence1 = false;        /* Enable OKY Sentence 1 at Power ON Loop */
                }
            }
            else
            {
                projectFile.Settings.EnPowerOnForOky1 = false;     /* Pwer On with OKY1 */
                projectFile.Settings.EnPopLevelSequential = false;    /* Level Sequential at Inpower ON */
                projectFile.Settings.EnPowerOnRepeat = false;    /* Repeat Play at Power ON */
                projectFile.Settings.EnPowerOnOkySentence1 = false;    /* Enable OKY Sentence 1 at Power ON Loop */
                projectFile.Settings.IsHoldSqClk = false; /* Hold SQCLK with SQCLK in LOOP mode */
                projectFile.Settings.EnOky1StopFun = false; /* OKY1 PLAY/STOP Function for Rev.0.2 */
            }

            // Edge loop and toggle may not both be on; when a file has both, both are cleared
            // rather than one being chosen.
            if (projectFile.Settings.Oky1OptionInfo.EnEdgeLoop && projectFile.Settings.Oky1OptionInfo.EnToggle)
            {
                projectFile.Settings.Oky1OptionInfo.EnEdgeLoop = false;
                projectFile.Settings.Oky1OptionInfo.EnToggle = false;
            }

            // Edge loop forces pause disabled and random off, per OKY pin.
            if (projectFile.Settings.Oky1OptionInfo.EnEdgeLoop)   /* Disable Random/Pause when Loop */        /* Edge Loop Run */
            {
                projectFile.Settings.Oky1OptionInfo.DisPause = true;
                projectFile.Settings.Oky1OptionInfo.EnRandom = false;
            }

            if (projectFile.Settings.Oky2OptionInfo.EnEdgeLoop)    /* Disable Random/Pause when Loop */    /* Edge Loop Run */
            {
                projectFile.Settings.Oky2OptionInfo.DisPause = true;
                projectFile.Settings.Oky2OptionInfo.EnRandom = false;
            }



            // PolPlusLoopOnOff is false only for power-on loop without OKY1 with repeat play/stop
            // enabled; every other combination sets it true.
            if (!projectFile.Settings.EnPowerOnForOky1 && projectFile.Settings.EnPowerOnLoop)  /* Pwer On with OKY1 & Sentence 1 Loop */
            {
                if (projectFile.Settings.Oky1OptionInfo.EnRepeatPlayStop)                               /* Repeat Play & STOP Func Enable */
                {
                    projectFile.Settings.PolPlusLoopOnOff = false;  /* SQCLK Refresh Enable */
                }
                else
                {
                    projectFile.Settings.PolPlusLoopOnOff = true;
                }
            }
            else
            {
                projectFile.Settings.PolPlusLoopOnOff = true;
            }

            // Whenever pause is allowed, long stop is forced disabled.
            if (!projectFile.Settings.Oky1OptionInfo.DisPause && !projectFile.Settings.DisLongStop)
            {
                projectFile.Settings.DisLongStop = true;
            }

            // Toggle pause at power-on is on only when power-on play runs without OKY1, with
            // toggle on and pause allowed.
            if (projectFile.Settings.EnPowerOnPlay && !projectFile.Settings.EnPowerOnForOky1 && projectFile.Settings.Oky1OptionInfo.EnToggle && !projectFile.Settings.Oky1OptionInfo.DisPause)
            {
                projectFile.Settings.EnPopTogglePause = true;   /* Power ON, P.Play with Toggle, Repeat Off */
            }
            else
            {
                projectFile.Settings.EnPopTogglePause = false;  /* Power ON, P.Play with Toggle, Repeat Off */
            }

            /// 如果禁能pause時，就不能使用repeat stop
            if ((projectFile.Settings.Oky1OptionInfo.EnRepeatPlayStop && projectFile.Settings.Oky1OptionInfo.IsSqOff) || (projectFile.Settings.Oky1OptionInfo.EnRepeatPlayStop && !projectFile.Settings.DisLongStop))
                projectFile.Settings.Oky1OptionInfo.EnRepeatPlayStop = false;

            // Runs last so DisCc reflects the settings as corrected above.
            this.CheckAndSetDisCc();
        }
        /// <summary>
        /// Renames section channels only, matching case-insensitively; step and script names are
        /// not touched. For series ending in 05A, O2 becomes IO2 and IO3 becomes O3. The else-if
        /// keeps a channel from being renamed twice in one pass. Every other series only maps IO3
        /// to O3.
        /// </summary>
        private void ReCorrectPinName()
        {
            // 1.61版改了輸出名稱，所以之前的專案都無法通過驗證，原本
            // C005A的O2改為IO2，IO3改為O3
            IcSeries series = this.projectFile.IcName;
            // Unlike the other series checks here, this one uses EndsWith.
            if (series.ToString().EndsWith("05A"))
            {
                foreach (ISection section in projectFile.Sections)
                {
                    foreach (IChannel channel in section.Channels)
                    {
                        if (string.Compare(channel.Name, "O2", true) == 0)
                        {
                            channel.Name = "IO2";
                        }
                        else if (string.Compare(channel.Name, "IO3", true) == 0)
                        {
                            channel.Name = "O3";
                        }
                    }
                }
            }
            else
            {
                foreach (ISection section in projectFile.Sections)
                {
                    foreach (IChannel channel in section.Channels)
                    {
                        if (string.Compare(channel.Name, "IO3", true) == 0)
                        {
                            channel.Name = "O3";
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applied on every Save. On 03A/03B, long stop is disabled and the OKY1 options are reset,
        /// Io3's trigger flags in both trigger modes are cleared with pull-low on and low latch
        /// allowed, and Io5's output is disabled with pull-low on. Series matched by neither block
        /// keep their options unchanged.
        /// </summary>
        private void ResetSavingOptions()
        {
            if (projectFile.IcName.ToString().Contains("03A")
                || projectFile.IcName.ToString().Contains("03B"))
            {
                projectFile.Settings.DisLongStop = true;

                /* OKY1 No Pause */
                projectFile.Settings.Oky1OptionInfo.EnLevelSequential = false;
                projectFile.Settings.Oky1OptionInfo.IsSqOff = false;
                projectFile.Settings.Oky1OptionInfo.DisPause = true;
                projectFile.Settings.Oky1OptionInfo.EnRandom = false;
                projectFile.Settings.Oky1OptionInfo.Reset = false;

                /* Reset IO3 Option */
                projectFile.Settings.Io3.IsEdge = false;
                projectFile.Settings.Io3.IsHold = false;
                projectFile.Settings.Io3.IsIrretrigger = false;
                projectFile.Settings.Io3.IsFast = false;
                projectFile.Settings.Io3.TriggerMode2.IsEdge = false;
                projectFile.Settings.Io3.TriggerMode2.IsHold = false;
                projectFile.Settings.Io3.TriggerMode2.IsIrretrigger = false;
                projectFile.Settings.Io3.TriggerMode2.IsFast = false;
                projectFile.Settings.Io3.IsPullLow = true;
                projectFile.Settings.Io3.DisLowLatch = false;

                /* Reset Io5 Option (MIRROR)*/
                projectFile.Settings.Io5.DisOutput = true;
                projectFile.Settings.Io5.IsPullLow = true;
                projectFile.Settings.Io5.DisLowLatch = false;
            }
            // Io4 gets the same trigger reset on 03A, 03B and 05A, the series where
            // InitializeIoOnOff and SetIoOnOff force Io4 to output.
            if (projectFile.IcName.ToString().Contains("03A")
                || projectFile.IcName.ToString().Contains("03B")
                || projectFile.IcName.ToString().Contains("05A"))
            {

                /* Reset IO4 Option */
                projectFile.Settings.Io4.IsEdge = false;
                projectFile.Settings.Io4.IsHold = false;
                projectFile.Settings.Io4.IsIrretrigger = false;
                projectFile.Settings.Io4.IsFast = false;
                projectFile.Settings.Io4.TriggerMode2.IsEdge = false;
                projectFile.Settings.Io4.TriggerMode2.IsHold = false;
                projectFile.Settings.Io4.TriggerMode2.IsIrretrigger = false;
                projectFile.Settings.Io4.TriggerMode2.IsFast = false;
                projectFile.Settings.Io4.IsPullLow = true;
                projectFile.Settings.Io4.DisLowLatch = false;
            }
        }
        /// <summary>
        /// Maps pin settings onto channel Enable by channel position: index 0 is OKY1, then the
        /// optional pins in series order. A null section, or one with too few channels for its
        /// series, is left unchanged. For example, on 05A with OKY1 as input, channel 0 is
        /// disabled.
        /// </summary>
        private void SetChannelOnOff(ISection section)
        {
            if (section == null) return;

            if (projectFile.IcName.ToString().Contains("03A")
                || projectFile.IcName.ToString().Contains("03B"))
            {
                if (section.Channels.Count > 0)
                {
                    section.Channels[0].Enable = !projectFile.Settings.Oky1OptionInfo.IsInput;
                }
            }
            else if (projectFile.IcName.ToString().Contains("05A"))
            {
                // On 05A, index 2 is not touched and index 3 follows Io5's mode; at least four
                // channels are required.
                if (section.Channels.Count > 3)
                {
                    section.Channels[0].Enable = !projectFile.Settings.Oky1OptionInfo.IsInput;
                    section.Channels[1].Enable = !projectFile.Settings.Io3.IsInput;
                    section.Channels[3].Enable = projectFile.Settings.Io5.IsNormalMode;
                }
            }
            else if (projectFile.IcName.ToString().Contains("07A"))
            {
                if (section.Channels.Count > 3)
                {
                    section.Channels[0].Enable = !projectFile.Settings.Oky1OptionInfo.IsInput;
                    section.Channels[1].Enable = !projectFile.Settings.Io3.IsInput;
                    section.Channels[2].Enable = !projectFile.Settings.Io4.IsInput;
                    section.Channels[3].Enable = projectFile.Settings.Io5.IsNormalMode;
                }
            }
            else if (projectFile.IcName == IcSeries.EV)
            {
                // EV needs at least five channels: indexes 0 to 4 map to OKY1, OKY2, Io3, Io4 and
                // Io5.
                if (section.Channels.Count > 4)
                {
                    section.Channels[0].Enable = !projectFile.Settings.Oky1OptionInfo.IsInput;
                    section.Channels[1].Enable = !projectFile.Settings.Oky2OptionInfo.IsInput;
                    section.Channels[2].Enable = !projectFile.Settings.Io3.IsInput;
                    section.Channels[3].Enable = !projectFile.Settings.Io4.IsInput;
                    section.Channels[4].Enable = projectFile.Settings.Io5.IsNormalMode;
                }
            }
        }
        /// <summary>
        /// Recomputes output-disable flags from the current input and mode settings without the
        /// baseline of InitializeIoOnOff, so Io6 and above keep their stored values. On 03A/03B
        /// only OKY1 is updated here, and on 05A Io4 is again forced to output.
        /// </summary>
        private void SetIoOnOff()
        {
            if (projectFile.Settings == null)
            {
                return;
            }

            if (this.projectFile.IcName.ToString().Contains("03A")
                || this.projectFile.IcName.ToString().Contains("03B"))
            {

                projectFile.Settings.Oky1OptionInfo.DisOutput = projectFile.Settings.Oky1OptionInfo.IsInput;
            }
            else if (this.projectFile.IcName.ToString().Contains("05A"))
            {
                projectFile.Settings.Oky1OptionInfo.DisOutput = projectFile.Settings.Oky1OptionInfo.IsInput;
                projectFile.Settings.Io3.DisOutput = projectFile.Settings.Io3.IsInput;
                projectFile.Settings.Io4.IsInput = false;
                projectFile.Settings.Io4.DisOutput = false;
                projectFile.Settings.Io5.DisOutput = !projectFile.Settings.Io5.IsNormalMode;
            }
            else if (this.projectFile.IcName.ToString().Contains("07A"))
            {
                projectFile.Settings.Oky1OptionInfo.DisOutput = projectFile.Settings.Oky1OptionInfo.IsInput;
                projectFile.Settings.Io3.DisOutput = projectFile.Settings.Io3.IsInput;
                projectFile.Settings.Io4.DisOutput = projectFile.Settings.Io4.IsInput;
                projectFile.Settings.Io5.DisOutput = !projectFile.Settings.Io5.IsNormalMode;
            }
            else if (this.projectFile.IcName == IcSeries.EV)
            {
                projectFile.Settings.Oky1OptionInfo.DisOutput = projectFile.Settings.Oky1OptionInfo.IsInput;
                projectFile.Settings.Oky2OptionInfo.DisOutput = projectFile.Settings.Oky2OptionInfo.IsInput;
                projectFile.Settings.Io3.DisOutput = projectFile.Settings.Io3.IsInput;
                projectFile.Settings.Io4.DisOutput = projectFile.Settings.Io4.IsInput;
                projectFile.Settings.Io5.DisOutput = !projectFile.Settings.Io5.IsNormalMode;
            }
        }
        #endregion
    }
}
