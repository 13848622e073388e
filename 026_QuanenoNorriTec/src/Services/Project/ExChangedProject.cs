/*
 * Carries a project over onto a project for another chip model: targetProject is filled in place
 * from srcProject and then returned. GetExChangedProject runs the steps in a fixed order. First
 * the project informations, then option settings picked by target and source IC name. Then
 * sections and their channel node curves, then pin scripts with their sentence groups, sentences
 * and steps. Last come missing pin scripts and pages, and the section colour settings. Sentence
 * and step counts are capped by ChipInfo.Table, and after each merge into an existing group the
 * whole target is trimmed to the step limit. Four counter fields carry sentence counts from one
 * copied group to the next and decide whether a group keeps its start and end sentence names.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent.Dialog;
using Quaneno.NorriTec.Core;
using static Quaneno.NorriTec.Core.ChipSpecification;
using Quaneno.NorriTec.Core.Data;
using Quaneno.NorriTec.Generator;
using Quaneno.NorriTec.Project;

#endregion

namespace Quaneno.NorriTec.Services.Project
{
    /// <summary>
    /// Its four counters are set while groups are copied and are never reset, so a second call of
    /// GetExChangedProject on the same instance starts with the counts left by the first.
    /// </summary>
    internal class ExChangedProject
    {
        /// <summary>
        /// Project whose informations, settings, sections, scripts and colour settings are read as
        /// the source of every copied value.
        /// </summary>
        private readonly IProject srcProject;
        /// <summary>
        /// Project being filled; it is edited in place and is the same object GetExChangedProject
        /// returns.
        /// </summary>
        private readonly IProject targetProject;

        /// <summary>
        /// Sentence count of the most recently copied group whose name contains OKY and Page0 but
        /// not OKY2; compared with each later group's end sentence in GetCopiedSentenceGroup.
        /// </summary>
        private int maxOkySentence;
        /// <summary>
        /// Same counter for groups whose name contains OKY2 and Page0.
        /// </summary>
        private int maxOky2Sentence;

        /// <summary>
        /// Page1 counterparts of the two counters above, filled the same way from groups named with
        /// Page1.
        /// </summary>
        private int maxOkySentencePage1;
        private int maxOky2SentencePage1;

        /// <summary>
        /// Only stores both references; nothing is copied until GetExChangedProject is called.
        /// </summary>
        public ExChangedProject(IProject srcProject, IProject targetProject)
        {
            this.srcProject = srcProject;
            this.targetProject = targetProject;
        }


        /// <summary>
        ///     取得切換型號后的專案
        /// </summary>
        public IProject GetExChangedProject()
        {
            // Settings must come before the sentence steps, because GetCopiedScript and
            // AddExternalSentences read targetProject.Settings.Io5.IsNormalMode, which the copy
            // methods may take from the source.
            IcSeriesChangeInfo();
            IcSeriesChangeSettings();
            IcSeriesChangeSections();
            // Copying sentences first means AddExternalSentences only has to add the scripts and
            // Page1 groups that the copy left missing.
            IcSeriesChangeSentences();
            AddExternalSentences();
            // Runs last and replaces the target's section colour list as a whole.
            IcSeriesChangeQColorSettings();
            return targetProject;
        }

        /// <summary>
        ///     根據Pin腳選項新增語句組
        /// </summary>
        private void AddExternalSentences()
        {
            // Walks the target chip's pins rather than the project's scripts, so each pin that
            // passes the two filters below ends with a script even when the source had none for
            // it.
            foreach (var pin in ChipInfo.Io.Pins)
            {
                // Pins of type O and pins labelled O1 or O2 (any case) get no script;
                // IcSeriesChangeSentences skips the O1/O2 labels the same way.
                if (pin.Type == PinTypes.O) continue;
                if (string.Compare(pin.Text, "O1", true) == 0 || string.Compare(pin.Text, "O2", true) == 0) continue;
                var exist = false;
                // Matches the pin name against existing scripts without regard to case; only the
                // first match is handled.
                for (var i = 0; i < targetProject.Pins.Count; i++)
                {
                    if (string.Compare(pin.Name, targetProject.Pins[i].Name, true) == 0)
                    {
                        exist = true;
                        // In normal mode an existing script is left untouched; otherwise a Page1
                        // group is added unless some group name already contains "Page1".
                        if (targetProject.Settings.Io5.IsNormalMode)
                            break;
                        var exPage1 = false;
                        for (var j = 0; j < targetProject.Pins[i].SentenceGroup.Count; j++)
                        {
                            if (targetProject.Pins[i].SentenceGroup[j].Name.Contains("Page1"))
                                exPage1 = true;
                        }
                        if (exPage1) break;
                        // The new group is empty and named after the pin, e.g. pin X gives
                        // "X_Page1".
                        ISentenceGroup page1 = new DefaultSentenceGroup(pin.Name + "_Page1");
                        targetProject.Pins[i].SentenceGroup.Add(page1);
                        break;
                    }
                }

                if (!exist)
                {
                    IScript script = new DefaultScript(pin.Name);
                    // Targets whose IC name contains 03A or 03B get only a Page0 group, whatever
                    // the Io5 mode. Other models also get Page1 when Io5 is not in normal mode;
                    // e.g. pin X on a 05A target with normal mode off gets X_Page0 and X_Page1.
                    if (targetProject.IcName.ToString().Contains("03A") || targetProject.IcName.ToString().Contains("03B"))
                    {
                        ISentenceGroup page0 = new DefaultSentenceGroup(pin.Name + "_Page0");
                        script.SentenceGroup.Add(page0);
                    }
                    else
                    {
                        ISentenceGroup page0 = new DefaultSentenceGroup(pin.Name + "_Page0");
                        script.SentenceGroup.Add(page0);
                        if (!targetProject.Settings.Io5.IsNormalMode)
                        {
                            ISentenceGroup page1 = new DefaultSentenceGroup(pin.Name + "_Page1");
                            script.SentenceGroup.Add(page1);
                        }
                    }
                    targetProject.Pins.Add(script);
                    // Re-sorts after each insert. Scripts appended earlier by
                    // IcSeriesChangeSentences are put in ScriptCompare order only if this line
                    // runs, which happens only when some pin script was missing.
                    targetProject.Pins.Sort(new ScriptCompare());
                }
            }
        }

        /// <summary>
        /// Option set used when the source IC name contains 03A, for 05A, 07A and EV targets. It
        /// covers power-on and voltage options, the Oky1 option group, and output and drive flags
        /// of Io3 and Io4.
        /// </summary>
        private void CopyNY1A003AOptions()
        {
            targetProject.Settings.DisLowVoltageReset = srcProject.Settings.DisLowVoltageReset;
            targetProject.Settings.EnPopLevelSequential = srcProject.Settings.EnPopLevelSequential;
            targetProject.Settings.EnPowerOnForOky1 = srcProject.Settings.EnPowerOnForOky1;
            targetProject.Settings.EnPowerOnOkySentence1 = srcProject.Settings.EnPowerOnOkySentence1;
            targetProject.Settings.EnPowerOnPlay = srcProject.Settings.EnPowerOnPlay;
            targetProject.Settings.EnPowerOnRepeat = srcProject.Settings.EnPowerOnRepeat;
            targetProject.Settings.EnPowerOnLoop = srcProject.Settings.EnPowerOnLoop;

            targetProject.Settings.VddVoltageIndex = srcProject.Settings.VddVoltageIndex;
            targetProject.Settings.PolPlusLoopOnOff = srcProject.Settings.PolPlusLoopOnOff;
            targetProject.Settings.CurrentTrim = srcProject.Settings.CurrentTrim;
            targetProject.Settings.EnRegister = srcProject.Settings.EnRegister;
            targetProject.Settings.EnBjt = srcProject.Settings.EnBjt;

            targetProject.Settings.Oky1OptionInfo.DisOutput = srcProject.Settings.Oky1OptionInfo.DisOutput;
            targetProject.Settings.Oky1OptionInfo.EnToggle = srcProject.Settings.Oky1OptionInfo.EnToggle;
            targetProject.Settings.Oky1OptionInfo.EnRepeatPlayStop = srcProject.Settings.Oky1OptionInfo.EnRepeatPlayStop;
            targetProject.Settings.Oky1OptionInfo.EnEdgeLoop = srcProject.Settings.Oky1OptionInfo.EnEdgeLoop;
            targetProject.Settings.Oky1OptionInfo.IsInput = srcProject.Settings.Oky1OptionInfo.IsInput;
            targetProject.Settings.Oky1OptionInfo.IsEdge = srcProject.Settings.Oky1OptionInfo.IsEdge;
            targetProject.Settings.Oky1OptionInfo.IsHold = srcProject.Settings.Oky1OptionInfo.IsHold;
            targetProject.Settings.Oky1OptionInfo.IsIrretrigger = srcProject.Settings.Oky1OptionInfo.IsIrretrigger;
            targetProject.Settings.Oky1OptionInfo.IsFast = srcProject.Settings.Oky1OptionInfo.IsFast;
            targetProject.Settings.Oky1OptionInfo.IsPullLow = srcProject.Settings.Oky1OptionInfo.IsPullLow;
            targetProject.Settings.Oky1OptionInfo.DisLowLatch = srcProject.Settings.Oky1OptionInfo.DisLowLatch;
            targetProject.Settings.Oky1OptionInfo.PercentCc = srcProject.Settings.Oky1OptionInfo.PercentCc;
            targetProject.Settings.Oky1OptionInfo.DisCc = srcProject.Settings.Oky1OptionInfo.DisCc;
            targetProject.Settings.Oky1OptionInfo.IsDrive = srcProject.Settings.Oky1OptionInfo.IsDrive;

            targetProject.Settings.Io3.DisOutput = srcProject.Settings.Io3.DisOutput;
            targetProject.Settings.Io3.IsInput = srcProject.Settings.Io3.IsInput;
            targetProject.Settings.Io3.PercentCc = srcProject.Settings.Io3.PercentCc;
            targetProject.Settings.Io3.DisCc = srcProject.Settings.Io3.DisCc;
            targetProject.Settings.Io3.IsDrive = srcProject.Settings.Io3.IsDrive;

            targetProject.Settings.Io4.DisOutput = srcProject.Settings.Io4.DisOutput;
            targetProject.Settings.Io4.IsInput = srcProject.Settings.Io4.IsInput;
            targetProject.Settings.Io4.PercentCc = srcProject.Settings.Io4.PercentCc;
            targetProject.Settings.Io4.DisCc = srcProject.Settings.Io4.DisCc;
            targetProject.Settings.Io4.IsDrive = srcProject.Settings.Io4.IsDrive;
        }

        /// <summary>
        /// Copies the same fields as CopyNY1A003AOptions; chosen when the source IC name contains
        /// 03B instead.
        /// </summary>
        private void CopyNY1A003BOptions()
        {
            targetProject.Settings.DisLowVoltageReset = srcProject.Settings.DisLowVoltageReset;
            targetProject.Settings.EnPopLevelSequential = srcProject.Settings.EnPopLevelSequential;
            targetProject.Settings.EnPowerOnForOky1 = srcProject.Settings.EnPowerOnForOky1;
            targetProject.Settings.EnPowerOnOkySentence1 = srcProject.Settings.EnPowerOnOkySentence1;
            targetProject.Settings.EnPowerOnPlay = srcProject.Settings.EnPowerOnPlay;
            targetProject.Settings.EnPowerOnRepeat = srcProject.Settings.EnPowerOnRepeat;
            targetProject.Settings.EnPowerOnLoop = srcProject.Settings.EnPowerOnLoop;

            targetProject.Settings.VddVoltageIndex = srcProject.Settings.VddVoltageIndex;
            targetProject.Settings.PolPlusLoopOnOff = srcProject.Settings.PolPlusLoopOnOff;
            targetProject.Settings.CurrentTrim = srcProject.Settings.CurrentTrim;
            targetProject.Settings.EnRegister = srcProject.Settings.EnRegister;
            targetProject.Settings.EnBjt = srcProject.Settings.EnBjt;

            targetProject.Settings.Oky1OptionInfo.DisOutput = srcProject.Settings.Oky1OptionInfo.DisOutput;
            targetProject.Settings.Oky1OptionInfo.EnToggle = srcProject.Settings.Oky1OptionInfo.EnToggle;
            targetProject.Settings.Oky1OptionInfo.EnRepeatPlayStop = srcProject.Settings.Oky1OptionInfo.EnRepeatPlayStop;
            targetProject.Settings.Oky1OptionInfo.EnEdgeLoop = srcProject.Settings.Oky1OptionInfo.EnEdgeLoop;
            targetProject.Settings.Oky1OptionInfo.IsInput = srcProject.Settings.Oky1OptionInfo.IsInput;
            targetProject.Settings.Oky1OptionInfo.IsEdge = srcProject.Settings.Oky1OptionInfo.IsEdge;
            targetProject.Settings.Oky1OptionInfo.IsHold = srcProject.Settings.Oky1OptionInfo.IsHold;
            targetProject.Settings.Oky1OptionInfo.IsIrretrigger = srcProject.Settings.Oky1OptionInfo.IsIrretrigger;
            targetProject.Settings.Oky1OptionInfo.IsFast = srcProject.Settings.Oky1OptionInfo.IsFast;
            targetProject.Settings.Oky1OptionInfo.IsPullLow = srcProject.Settings.Oky1OptionInfo.IsPullLow;
            targetProject.Settings.Oky1OptionInfo.DisLowLatch = srcProject.Settings.Oky1OptionInfo.DisLowLatch;
            targetProject.Settings.Oky1OptionInfo.PercentCc = srcProject.Settings.Oky1OptionInfo.PercentCc;
            targetProject.Settings.Oky1OptionInfo.DisCc = srcProject.Settings.Oky1OptionInfo.DisCc;
            targetProject.Settings.Oky1OptionInfo.IsDrive = srcProject.Settings.Oky1OptionInfo.IsDrive;

            targetProject.Settings.Io3.DisOutput = srcProject.Settings.Io3.DisOutput;
            targetProject.Settings.Io3.IsInput = srcProject.Settings.Io3.IsInput;
            targetProject.Settings.Io3.PercentCc = srcProject.Settings.Io3.PercentCc;
            targetProject.Settings.Io3.DisCc = srcProject.Settings.Io3.DisCc;
            targetProject.Settings.Io3.IsDrive = srcProject.Settings.Io3.IsDrive;

            targetProject.Settings.Io4.DisOutput = srcProject.Settings.Io4.DisOutput;
            targetProject.Settings.Io4.IsInput = srcProject.Settings.Io4.IsInput;
            targetProject.Settings.Io4.PercentCc = srcProject.Settings.Io4.PercentCc;
            targetProject.Settings.Io4.DisCc = srcProject.Settings.Io4.DisCc;
            targetProject.Settings.Io4.IsDrive = srcProject.Settings.Io4.IsDrive;
        }

        /// <summary>
        /// Option set used for a 05A target whose source is neither 03A nor 03B, and for a 07A or
        /// EV target whose source is 05A. Beyond the 03A set it adds pause, long stop, random and
        /// reset options, the Io5 mode, and drive settings of Io5 and Io6.
        /// </summary>
        private void CopyNY1B005AOptions()
        {
            targetProject.Settings.EnPowerOnPlay = srcProject.Settings.EnPowerOnPlay;
            targetProject.Settings.EnPowerOnRepeat = srcProject.Settings.EnPowerOnRepeat;
            targetProject.Settings.EnPowerOnLoop = srcProject.Settings.EnPowerOnLoop;
            targetProject.Settings.EnPowerOnForOky1 = srcProject.Settings.EnPowerOnForOky1;

            targetProject.Settings.DisLongStop = srcProject.Settings.DisLongStop;
            targetProject.Settings.DisLowVoltageReset = srcProject.Settings.DisLowVoltageReset;
            // Io5.IsNormalMode is copied before the Io5 branch below, so that branch follows the
            // source's mode: normal mode takes the drive fields, otherwise the pull-low and latch
            // fields.
            targetProject.Settings.Io5.IsNormalMode = srcProject.Settings.Io5.IsNormalMode;
            targetProject.Settings.IsPlayPopSentence = srcProject.Settings.IsPlayPopSentence;

            targetProject.Settings.Oky1OptionInfo.DisPause = srcProject.Settings.Oky1OptionInfo.DisPause;
            targetProject.Settings.Oky1OptionInfo.EnToggle = srcProject.Settings.Oky1OptionInfo.EnToggle;
            targetProject.Settings.Oky1OptionInfo.EnEdgeLoop = srcProject.Settings.Oky1OptionInfo.EnEdgeLoop;
            targetProject.Settings.Oky1OptionInfo.EnRepeatPlayStop = srcProject.Settings.Oky1OptionInfo.EnRepeatPlayStop;
            targetProject.Settings.Oky1OptionInfo.IsSqOff = srcProject.Settings.Oky1OptionInfo.IsSqOff;
            targetProject.Settings.Oky1OptionInfo.EnLevelSequential = srcProject.Settings.Oky1OptionInfo.EnLevelSequential;

            targetProject.Settings.VddVoltageIndex = srcProject.Settings.VddVoltageIndex;
            targetProject.Settings.EnOky1StopFun = srcProject.Settings.EnOky1StopFun;
            targetProject.Settings.EnPopLevelSequential = srcProject.Settings.EnPopLevelSequential;
            targetProject.Settings.EnPowerOnOkySentence1 = srcProject.Settings.EnPowerOnOkySentence1;
            targetProject.Settings.PolPlusLoopOnOff = srcProject.Settings.PolPlusLoopOnOff;

            targetProject.Settings.CurrentTrim = srcProject.Settings.CurrentTrim;
            targetProject.Settings.EnRegister = srcProject.Settings.EnRegister;
            targetProject.Settings.EnBjt = srcProject.Settings.EnBjt;
            targetProject.Settings.EnPopTogglePause = srcProject.Settings.EnPopTogglePause;


            targetProject.Settings.Oky1OptionInfo.DisOutput = srcProject.Settings.Oky1OptionInfo.DisOutput;
            targetProject.Settings.Oky1OptionInfo.IsInput = srcProject.Settings.Oky1OptionInfo.IsInput;
            targetProject.Settings.Oky1OptionInfo.IsEdge = srcProject.Settings.Oky1OptionInfo.IsEdge;
            targetProject.Settings.Oky1OptionInfo.IsHold = srcProject.Settings.Oky1OptionInfo.IsHold;
            targetProject.Settings.Oky1OptionInfo.IsIrretrigger = srcProject.Settings.Oky1OptionInfo.IsIrretrigger;
            targetProject.Settings.Oky1OptionInfo.IsFast = srcProject.Settings.Oky1OptionInfo.IsFast;
            targetProject.Settings.Oky1OptionInfo.IsPullLow = srcProject.Settings.Oky1OptionInfo.IsPullLow;
            targetProject.Settings.Oky1OptionInfo.DisLowLatch = srcProject.Settings.Oky1OptionInfo.DisLowLatch;
            targetProject.Settings.Oky1OptionInfo.EnRandom = srcProject.Settings.Oky1OptionInfo.EnRandom;
            targetProject.Settings.Oky1OptionInfo.Reset = srcProject.Settings.Oky1OptionInfo.Reset;
            targetProject.Settings.Oky1OptionInfo.PercentCc = srcProject.Settings.Oky1OptionInfo.PercentCc;
            targetProject.Settings.Oky1OptionInfo.DisCc = srcProject.Settings.Oky1OptionInfo.DisCc;
            targetProject.Settings.Oky1OptionInfo.IsDrive = srcProject.Settings.Oky1OptionInfo.IsDrive;

            targetProject.Settings.Io3.DisOutput = srcProject.Settings.Io3.DisOutput;
            targetProject.Settings.Io3.IsInput = srcProject.Settings.Io3.IsInput;
            targetProject.Settings.Io3.IsEdge = srcProject.Settings.Io3.IsEdge;
            targetProject.Settings.Io3.IsHold = srcProject.Settings.Io3.IsHold;
            targetProject.Settings.Io3.IsIrretrigger = srcProject.Settings.Io3.IsIrretrigger;
            targetProject.Settings.Io3.IsFast = srcProject.Settings.Io3.IsFast;
            targetProject.Settings.Io3.IsPullLow = srcProject.Settings.Io3.IsPullLow;
            targetProject.Settings.Io3.DisLowLatch = srcProject.Settings.Io3.DisLowLatch;
            targetProject.Settings.Io3.PercentCc = srcProject.Settings.Io3.PercentCc;
            targetProject.Settings.Io3.DisCc = srcProject.Settings.Io3.DisCc;
            targetProject.Settings.Io3.IsDrive = srcProject.Settings.Io3.IsDrive;

            // Only output and drive fields are copied for Io4 here; its input and trigger flags
            // keep the target's values unless a caller sets them.
            targetProject.Settings.Io4.DisOutput = srcProject.Settings.Io4.DisOutput;
            targetProject.Settings.Io4.PercentCc = srcProject.Settings.Io4.PercentCc;
            targetProject.Settings.Io4.DisCc = srcProject.Settings.Io4.DisCc;
            targetProject.Settings.Io4.IsDrive = srcProject.Settings.Io4.IsDrive;

            // Io5 output disabling is copied regardless of mode, unlike in CopyNY1B007AOptions.
            targetProject.Settings.Io5.DisOutput = srcProject.Settings.Io5.DisOutput;
            if (targetProject.Settings.Io5.IsNormalMode)
            {
                targetProject.Settings.Io5.PercentCc = srcProject.Settings.Io5.PercentCc;
                targetProject.Settings.Io5.DisCc = srcProject.Settings.Io5.DisCc;
                targetProject.Settings.Io5.IsDrive = srcProject.Settings.Io5.IsDrive;
            }
            else
            {
                targetProject.Settings.Io5.IsPullLow = srcProject.Settings.Io5.IsPullLow;
                targetProject.Settings.Io5.DisLowLatch = srcProject.Settings.Io5.DisLowLatch;
            }

            targetProject.Settings.Io6.PercentCc = srcProject.Settings.Io6.PercentCc;
            targetProject.Settings.Io6.DisCc = srcProject.Settings.Io6.DisCc;
            targetProject.Settings.Io6.IsDrive = srcProject.Settings.Io6.IsDrive;
        }

        /// <summary>
        /// Fullest option set, used for a 07A or EV target whose source name contains none of 03A,
        /// 03B or 05A. It covers Io3 and Io4 input and trigger flags and drive settings of Io5 to
        /// Io8.
        /// </summary>
        private void CopyNY1B007AOptions()
        {
            targetProject.Settings.EnPowerOnPlay = srcProject.Settings.EnPowerOnPlay;
            targetProject.Settings.EnPowerOnRepeat = srcProject.Settings.EnPowerOnRepeat;
            targetProject.Settings.EnPowerOnLoop = srcProject.Settings.EnPowerOnLoop;
            targetProject.Settings.EnPowerOnForOky1 = srcProject.Settings.EnPowerOnForOky1;

            targetProject.Settings.DisLongStop = srcProject.Settings.DisLongStop;
            targetProject.Settings.DisLowVoltageReset = srcProject.Settings.DisLowVoltageReset;
            targetProject.Settings.Io5.IsNormalMode = srcProject.Settings.Io5.IsNormalMode;
            targetProject.Settings.IsPlayPopSentence = srcProject.Settings.IsPlayPopSentence;

            targetProject.Settings.Oky1OptionInfo.DisPause = srcProject.Settings.Oky1OptionInfo.DisPause;
            targetProject.Settings.Oky1OptionInfo.EnToggle = srcProject.Settings.Oky1OptionInfo.EnToggle;
            targetProject.Settings.Oky1OptionInfo.EnEdgeLoop = srcProject.Settings.Oky1OptionInfo.EnEdgeLoop;
            targetProject.Settings.Oky1OptionInfo.EnRepeatPlayStop = srcProject.Settings.Oky1OptionInfo.EnRepeatPlayStop;
            targetProject.Settings.Oky1OptionInfo.IsSqOff = srcProject.Settings.Oky1OptionInfo.IsSqOff;
            targetProject.Settings.Oky1OptionInfo.EnLevelSequential = srcProject.Settings.Oky1OptionInfo.EnLevelSequential;

            targetProject.Settings.VddVoltageIndex = srcProject.Settings.VddVoltageIndex;
            targetProject.Settings.EnOky1StopFun = srcProject.Settings.EnOky1StopFun;
            targetProject.Settings.EnPopLevelSequential = srcProject.Settings.EnPopLevelSequential;
            targetProject.Settings.EnPowerOnOkySentence1 = srcProject.Settings.EnPowerOnOkySentence1;
            targetProject.Settings.PolPlusLoopOnOff = srcProject.Settings.PolPlusLoopOnOff;

            targetProject.Settings.CurrentTrim = srcProject.Settings.CurrentTrim;
            targetProject.Settings.EnRegister = srcProject.Settings.EnRegister;
            targetProject.Settings.EnBjt = srcProject.Settings.EnBjt;
            targetProject.Settings.EnPopTogglePause = srcProject.Settings.EnPopTogglePause;


            targetProject.Settings.Oky1OptionInfo.DisOutput = srcProject.Settings.Oky1OptionInfo.DisOutput;
            targetProject.Settings.Oky1OptionInfo.IsInput = srcProject.Settings.Oky1OptionInfo.IsInput;
            targetProject.Settings.Oky1OptionInfo.IsEdge = srcProject.Settings.Oky1OptionInfo.IsEdge;
            targetProject.Settings.Oky1OptionInfo.IsHold = srcProject.Settings.Oky1OptionInfo.IsHold;
            targetProject.Settings.Oky1OptionInfo.IsIrretrigger = srcProject.Settings.Oky1OptionInfo.IsIrretrigger;
            targetProject.Settings.Oky1OptionInfo.IsFast = srcProject.Settings.Oky1OptionInfo.IsFast;
            targetProject.Settings.Oky1OptionInfo.IsPullLow = srcProject.Settings.Oky1OptionInfo.IsPullLow;
            targetProject.Settings.Oky1OptionInfo.DisLowLatch = srcProject.Settings.Oky1OptionInfo.DisLowLatch;
            targetProject.Settings.Oky1OptionInfo.EnRandom = srcProject.Settings.Oky1OptionInfo.EnRandom;
            targetProject.Settings.Oky1OptionInfo.Reset = srcProject.Settings.Oky1OptionInfo.Reset;
            targetProject.Settings.Oky1OptionInfo.PercentCc = srcProject.Settings.Oky1OptionInfo.PercentCc;
            targetProject.Settings.Oky1OptionInfo.DisCc = srcProject.Settings.Oky1OptionInfo.DisCc;
            targetProject.Settings.Oky1OptionInfo.IsDrive = srcProject.Settings.Oky1OptionInfo.IsDrive;

            targetProject.Settings.Io3.DisOutput = srcProject.Settings.Io3.DisOutput;
            targetProject.Settings.Io3.IsInput = srcProject.Settings.Io3.IsInput;
            targetProject.Settings.Io3.IsEdge = srcProject.Settings.Io3.IsEdge;
            targetProject.Settings.Io3.IsHold = srcProject.Settings.Io3.IsHold;
            targetProject.Settings.Io3.IsIrretrigger = srcProject.Settings.Io3.IsIrretrigger;
            targetProject.Settings.Io3.IsFast = srcProject.Settings.Io3.IsFast;
            targetProject.Settings.Io3.IsPullLow = srcProject.Settings.Io3.IsPullLow;
            targetProject.Settings.Io3.DisLowLatch = srcProject.Settings.Io3.DisLowLatch;
            targetProject.Settings.Io3.PercentCc = srcProject.Settings.Io3.PercentCc;
            targetProject.Settings.Io3.DisCc = srcProject.Settings.Io3.DisCc;
            targetProject.Settings.Io3.IsDrive = srcProject.Settings.Io3.IsDrive;

            targetProject.Settings.Io4.DisOutput = srcProject.Settings.Io4.DisOutput;
            targetProject.Settings.Io4.IsInput = srcProject.Settings.Io4.IsInput;
            targetProject.Settings.Io4.IsEdge = srcProject.Settings.Io4.IsEdge;
            targetProject.Settings.Io4.IsHold = srcProject.Settings.Io4.IsHold;
            targetProject.Settings.Io4.IsIrretrigger = srcProject.Settings.Io4.IsIrretrigger;
            targetProject.Settings.Io4.IsFast = srcProject.Settings.Io4.IsFast;
            targetProject.Settings.Io4.IsPullLow = srcProject.Settings.Io4.IsPullLow;
            targetProject.Settings.Io4.DisLowLatch = srcProject.Settings.Io4.DisLowLatch;
            targetProject.Settings.Io4.PercentCc = srcProject.Settings.Io4.PercentCc;
            targetProject.Settings.Io4.DisCc = srcProject.Settings.Io4.DisCc;
            targetProject.Settings.Io4.IsDrive = srcProject.Settings.Io4.IsDrive;

            // Branches on the mode copied a few lines above, as in CopyNY1B005AOptions, but
            // Io5.DisOutput is not copied in this set.
            if (targetProject.Settings.Io5.IsNormalMode)
            {
                targetProject.Settings.Io5.PercentCc = srcProject.Settings.Io5.PercentCc;
                targetProject.Settings.Io5.DisCc = srcProject.Settings.Io5.DisCc;
                targetProject.Settings.Io5.IsDrive = srcProject.Settings.Io5.IsDrive;
            }
            else
            {
                targetProject.Settings.Io5.IsPullLow = srcProject.Settings.Io5.IsPullLow;
                targetProject.Settings.Io5.DisLowLatch = srcProject.Settings.Io5.DisLowLatch;
            }

            targetProject.Settings.Io6.PercentCc = srcProject.Settings.Io6.PercentCc;
            targetProject.Settings.Io6.DisCc = srcProject.Settings.Io6.DisCc;
            targetProject.Settings.Io6.IsDrive = srcProject.Settings.Io6.IsDrive;

            targetProject.Settings.Io7.PercentCc = srcProject.Settings.Io7.PercentCc;
            targetProject.Settings.Io7.DisCc = srcProject.Settings.Io7.DisCc;
            targetProject.Settings.Io7.IsDrive = srcProject.Settings.Io7.IsDrive;

            targetProject.Settings.Io8.PercentCc = srcProject.Settings.Io8.PercentCc;
            targetProject.Settings.Io8.DisCc = srcProject.Settings.Io8.DisCc;
            targetProject.Settings.Io8.IsDrive = srcProject.Settings.Io8.IsDrive;
        }

        /// <summary>
        /// Merges one source script into targetScript, or builds a new script when targetScript is
        /// null, and returns it. Merging is in place: groups with a matching name (any case) are
        /// updated. A source group with no match is added only if its name contains Page1 and
        /// target Io5 is not in normal mode, so unmatched groups such as Page0 are not carried
        /// over. Target groups with no source counterpart stay as they are.
        /// </summary>
        private IScript GetCopiedScript(IScript srcScript, IScript targetScript)
        {
            if (targetScript != null)
            {
                foreach (var srcSentenceGroup in srcScript.SentenceGroup)
                {
                    var exist = false;
                    // The step counter restarts for each source group: at 1 here and at 0 in the
                    // new-script branch. GetCopiedSentence stops once the count exceeds
                    // ChipInfo.Table.StepNumber. With StepNumber 10, a start of 1 lets at most 10
                    // steps in per group and a start of 0 lets in 11.
                    var excessStep = 1;
                    for (var i = 0; i < targetScript.SentenceGroup.Count; i++)
                    {
                        var tmpSentenceGroup = targetScript.SentenceGroup[i];
                        if (string.Compare(srcSentenceGroup.Name, tmpSentenceGroup.Name, true) == 0)
                        {
                            exist = true;
                            // For a non-null target group the method returns that same object, so
                            // the merge has already taken effect without the result being stored.
                            tmpSentenceGroup = GetCopiedSentenceGroup(srcSentenceGroup, tmpSentenceGroup, ref excessStep);
                            break;
                        }
                    }

                    if (!exist)
                    {
                        // Page1 groups are only recreated when the target works in paged
                        // (non-normal) mode, matching what AddExternalSentences creates.
                        if (srcSentenceGroup.Name.Contains("Page1") &&
                            !targetProject.Settings.Io5.IsNormalMode)
                        {
                            var tmpSentenceGroup = GetCopiedSentenceGroup(srcSentenceGroup, null, ref excessStep);
                            targetScript.SentenceGroup.Add(tmpSentenceGroup);
                        }
                    }
                }
            }
            else

            {
                // A fresh script takes every source group, whatever its name or the Io5 mode.
                targetScript = new DefaultScript(srcScript.Name);
                foreach (var srcSentenceGroup in srcScript.SentenceGroup)
                {
                    var excessStep = 0;
                    var tmpSentenceGroup = GetCopiedSentenceGroup(srcSentenceGroup, null, ref excessStep);
                    targetScript.SentenceGroup.Add(tmpSentenceGroup);
                }
            }
            return targetScript;
        }

        /// <summary>
        /// Copies a group's sentences into targetSentenceGroup or into a new group, then sets its
        /// start and end sentence names. Sentences are merged by position. stepsCount is shared by
        /// ref with GetCopiedSentence, so the step cap spans all sentences of the group rather than
        /// each sentence.
        /// </summary>
        private ISentenceGroup GetCopiedSentenceGroup(ISentenceGroup srcSentenceGroup,
                                                      ISentenceGroup targetSentenceGroup,
                                                      ref int stepsCount)
        {
            if (targetSentenceGroup != null)
            {
                for (var i = 0; i < srcSentenceGroup.Sentences.Count; i++)
                {
                    var srcSentence = srcSentenceGroup.Sentences[i];
                    int count;
                    // Sentence names must be numbers. The first non-numeric name, or the first
                    // number above ChipInfo.Table.SentenceNumber, ends the copy, and later
                    // sentences are dropped even if valid. With SentenceNumber 8, names 1, 2, 9, 3
                    // copy only 1 and 2.
                    if (!int.TryParse(srcSentence.Name, out count))
                        break;
                    if (count > ChipInfo.Table.SentenceNumber)
                        break;

                    // Source sentence i goes onto target sentence i regardless of names: existing
                    // ones are updated in place, and the rest are appended. Target sentences
                    // beyond the source's count are kept.
                    if (i < targetSentenceGroup.Sentences.Count)
                    { GetCopiedSentence(srcSentence, targetSentenceGroup.Sentences[i], ref stepsCount); }
                    else
                    {
                        targetSentenceGroup.Sentences.Add(GetCopiedSentence(srcSentence, null, ref stepsCount));
                    }
                }

                // After every in-place merge the whole target project is trimmed to the step
                // limit, not only this group, so groups merged later meet an already trimmed
                // project.
                this.OverMaximumStepHandle();
            }
            else
            {
                // A new group gets the source name and only the sentences that pass the same name
                // checks as the merge branch.
                targetSentenceGroup = new DefaultSentenceGroup(srcSentenceGroup.Name);
                foreach (var srcSentence in srcSentenceGroup.Sentences)
                {
                    int count;
                    if (!int.TryParse(srcSentence.Name, out count))
                        break;
                    if (count > ChipInfo.Table.SentenceNumber)
                        break;
                    targetSentenceGroup.Sentences.Add(GetCopiedSentence(srcSentence, null, ref stepsCount));
                }
            }

            int endSentence = 0;
            // EndSentenceName must be a plain number or text starting with a number followed by a
            // space; everything from the first space on is cut. E.g. "12 abc" becomes "12" and
            // then 12. A name of any other form makes Remove or int.Parse throw.
            if (!int.TryParse(srcSentenceGroup.EndSentenceName, out endSentence))
            {
                var srcSentenceGroupEndSentenceName = srcSentenceGroup.EndSentenceName;
                srcSentenceGroupEndSentenceName = srcSentenceGroupEndSentenceName.Remove(srcSentenceGroupEndSentenceName.IndexOf(' '),
                                                                                         srcSentenceGroupEndSentenceName.Length -
                                                                                         srcSentenceGroupEndSentenceName.IndexOf(' '));
                endSentence = int.Parse(srcSentenceGroupEndSentenceName);
            }

            // OKY2 is tested before OKY because every name containing "OKY2" also contains "OKY";
            // in the other order OKY2 groups would update the OKY counters. Groups matching none
            // of the four patterns, such as POP, change no counter.
            if (targetSentenceGroup.Name.Contains("OKY2") && targetSentenceGroup.Name.Contains("Page0"))
                maxOky2Sentence = targetSentenceGroup.Sentences.Count;
            else if (targetSentenceGroup.Name.Contains("OKY") && targetSentenceGroup.Name.Contains("Page0"))
                maxOkySentence = targetSentenceGroup.Sentences.Count;
            else if (targetSentenceGroup.Name.Contains("OKY2") && targetSentenceGroup.Name.Contains("Page1"))
                maxOky2SentencePage1 = targetSentenceGroup.Sentences.Count;
            else if (targetSentenceGroup.Name.Contains("OKY") && targetSentenceGroup.Name.Contains("Page1"))
                maxOkySentencePage1 = targetSentenceGroup.Sentences.Count;

            // One counter reaching the end sentence is enough, and the counters hold the latest
            // counts from whichever groups were copied before, not only this one. Example: with
            // endSentence 5 and an earlier OKY Page0 group of 6 sentences, a later group of 2
            // sentences still passes.
            if (maxOkySentence >= endSentence || maxOky2Sentence >= endSentence || maxOkySentencePage1 >= endSentence ||
                 maxOky2SentencePage1 >= endSentence)
            {

                // A POP group on a 03A or 03B target gets a purely numeric range: "0".."0" when
                // the end is 0, otherwise "1".."end". E.g. an end name of "4 abc" gives start "1"
                // and end "4".
                if (targetSentenceGroup.Name.Contains("POP") && (targetProject.IcName.ToString().Contains("03A") || targetProject.IcName.ToString().Contains("03B")))
                {
                    targetSentenceGroup.StartSentenceName = endSentence == 0 ? "0" : "1";
                    targetSentenceGroup.EndSentenceName = endSentence.ToString();
                    return targetSentenceGroup;
                }

                // Other groups keep the source names unless the target is EV or either source name
                // mentions OKY2. Those cases fall back to "0".."0", the same as when no counter
                // reaches the end sentence.
                if (targetProject.IcName != IcSeries.EV
                    && !srcSentenceGroup.StartSentenceName.Contains("OKY2")
                    && !srcSentenceGroup.EndSentenceName.Contains("OKY2"))
                {
                    targetSentenceGroup.StartSentenceName = srcSentenceGroup.StartSentenceName;
                    targetSentenceGroup.EndSentenceName = srcSentenceGroup.EndSentenceName;
                }
                else
                {
                    targetSentenceGroup.StartSentenceName = "0";
                    targetSentenceGroup.EndSentenceName = "0";
                }
            }
            else
            {
                targetSentenceGroup.StartSentenceName = "0";
                targetSentenceGroup.EndSentenceName = "0";
            }

            return targetSentenceGroup;
        }

        /// <summary>
        /// Copies one sentence's steps into targetSentence by index, or into a new DefaultSentence,
        /// and returns it. stepsCount is checked before each step and raised after it, so the limit
        /// carries across all sentences sharing the counter. Target steps beyond the source's count
        /// are kept.
        /// </summary>
        private ISentence GetCopiedSentence(ISentence srcSentence, ISentence targetSentence, ref int stepsCount)
        {
            if (targetSentence != null)
            {
                for (var i = 0; i < srcSentence.Steps.Count; i++)
                {
                    if (stepsCount > ChipInfo.Table.StepNumber)
                        break;

                    if (i < targetSentence.Steps.Count)
                        GetCopiedStep(srcSentence.Steps[i], targetSentence.Steps[i]);
                    else
                    {
                        // Steps missing from the target are appended as new copies; existing ones
                        // are overwritten in place above.
                        targetSentence.AddStep(GetCopiedStep(srcSentence.Steps[i], null));
                    }
                    stepsCount++;
                }
            }
            else
            {
                // A new sentence keeps the source's name, which the caller has already checked to
                // be a number within the sentence limit.
                targetSentence = new DefaultSentence(srcSentence.Name);
                foreach (var srcStep in srcSentence.Steps)
                {
                    if (stepsCount > ChipInfo.Table.StepNumber)
                        break;
                    targetSentence.AddStep(GetCopiedStep(srcStep, null));
                    stepsCount++;
                }
            }
            return targetSentence;
        }

        /// <summary>
        /// Copies one step's mute, length, extension, section name and output flags onto
        /// targetStep, creating it from the source section name when null.
        /// </summary>
        private IStep GetCopiedStep(IStep srcStep, IStep targetStep)
        {
            if (targetStep == null)
                targetStep = new DefaultStep(srcStep.SectionName);

            targetStep.IsMute = srcStep.IsMute;
            targetStep.MuteLength = srcStep.MuteLength;
            targetStep.Extension = srcStep.Extension;
            targetStep.SectionName = srcStep.SectionName;

            // Every PinNames entry is cleared first so outputs for pins this chip lacks end false.
            // Then each chip pin's flag is read from the source step under the same pin name.
            foreach (var name in Enum.GetNames(typeof (PinNames)))
                targetStep.EnableOutputs[name] = false;

            foreach (var pin in ChipInfo.Io.Pins)
                targetStep.EnableOutputs[pin.Name] = srcStep.EnableOutputs[pin.Name];

            return targetStep;
        }

        /// <summary>
        /// Only client, description and project number are carried over; other informations keep
        /// the target's values.
        /// </summary>
        private void IcSeriesChangeInfo()
        {
            targetProject.Informations.Client = srcProject.Informations.Client;
            targetProject.Informations.Description = srcProject.Informations.Description;
            targetProject.Informations.ProjectNo = srcProject.Informations.ProjectNo;
        }

        /// <summary>
        /// Brings sections over by name, in any case. A missing section is created with one channel
        /// per chip pin, filled from same-named source channels, and given a flat line where none
        /// exists. An existing section gets its channel nodes replaced and is then aligned so every
        /// channel ends at the same time.
        /// </summary>
        private void IcSeriesChangeSections()
        {
            var length = 0.0;
            var handledSectionCount = 0;

            foreach (var srcSection in srcProject.Sections)
            {
                ISection targetSection = null;
                foreach (var existingSection in targetProject.Sections)
                {
                    if (string.Compare(srcSection.Name, existingSection.Name, true) != 0)
                        continue;
                    targetSection = existingSection;
                    break;
                }
                if (targetSection == null)
                {
                    handledSectionCount++;
                    targetSection = new DefaultSection(srcSection.Name);
                    targetSection.IsMute = srcSection.IsMute;
                    // Channels follow the target chip's pins, so source channels for pins this
                    // chip lacks are dropped and new pins start empty.
                    foreach (var pin in ChipInfo.Io.Pins)
                    {
                        IChannel channel = new DefaultChannel(pin.Name);
                        targetSection.Channels.Add(channel);
                    }
                    ((IProjectHandle)targetProject).AddSection(targetSection);
                    foreach (var targetChannel in targetSection.Channels)
                    {
                        foreach (var srcChannel in srcSection.Channels)
                        {
                            if (string.Compare(targetChannel.Name, srcChannel.Name, true) == 0)
                            {
                                // Nodes are added only to channels built just above, so these
                                // lists start empty.
                                targetChannel.Nodes.AddRange(srcChannel.Nodes);
                                break;
                            }
                        }
                    }
                    // The new section's channels without source nodes get a zero-level line across
                    // the source section's length, from (0, 0) to (length, 0).
                    length = srcSection.Length;
                    foreach (var selection in targetSection.Channels)
                    {
                        if (selection.Nodes.Count != 0)
                            continue;
                        selection.Nodes.Add(new GeneralNode(0.0, 0.0));
                        selection.Nodes.Add(new GeneralNode(length, 0.0));
                    }
                    // New sections skip the end-time alignment and the InitailizeChannelOnOff call
                    // further down.
                    continue;
                }
                // Target channels without a same-named source channel keep their own nodes but are
                // still aligned below.
                foreach (var srcChannel in srcSection.Channels)
                {
                    foreach (var targetChannel in targetSection.Channels)
                    {
                        if (string.Compare(targetChannel.Name, srcChannel.Name, true) != 0)
                            continue;
                        targetChannel.Nodes.Clear();
                        targetChannel.Nodes.AddRange(srcChannel.Nodes);
                        break;
                    }
                }
                // min ends as the latest last-node time among source channels with at least two
                // nodes, and stays 0.0 if there are none.
                var min = 0.0;
                foreach (var channel in srcSection.Channels)
                {
                    if (channel.Nodes.Count < 2)
                        continue;
                    var lastNode = channel.Nodes[channel.Nodes.Count - 1];
                    if (lastNode.Time > min)
                        min = lastNode.Time;
                }
                foreach (var channel in targetSection.Channels)
                {
                    if (channel.Nodes.Count < 2)
                        continue;
                    var lastNode = channel.Nodes[channel.Nodes.Count - 1];
                    // A channel ending earlier is extended. If its last level is non-zero it first
                    // drops to zero at its own end, then holds zero until min. E.g. last node (4,
                    // 1) with min 6 adds (4, 0) and (6, 0).
                    if (lastNode.Time < min)
                    {
                        if (Math.Abs(lastNode.Level) > 0.0)
                            channel.Nodes.Add(new GeneralNode(lastNode.Time, 0.0));
                        var endNode = new GeneralNode(min, 0.0);
                        channel.Nodes.Add(endNode);
                        continue;
                    }
                    // A channel ending exactly at min is left as is.
                    if (lastNode.Time <= min)
                        continue;
                    // A channel ending after min is cut at min. The loop walks back to the last
                    // node at or before min. E.g. nodes (0,0),(4,1),(10,0) with min 6: node (4,1)
                    // is found and y = 1 + (0 - 1) * (6 - 4) / (10 - 4) ≈ 0.667. (6, 0.667) is
                    // inserted and (10,0) removed.
                    for (var index = channel.Nodes.Count - 1; index >= 0; --index)
                    {
                        var node = channel.Nodes[index];
                        if (node.Time > min)
                            continue;
                        if (node.Time < min)
                        {
                            var nextNode = channel.Nodes[index + 1];
                            var y = node.Level + (nextNode.Level - node.Level) * (min - node.Time) /
                                    (nextNode.Time - node.Time);
                            channel.Nodes.Insert(index + 1, new GeneralNode(min, y));
                            if (index + 2 >= channel.Nodes.Count)
                                break;
                            channel.Nodes.RemoveRange(index + 2, channel.Nodes.Count - index - 2);
                            break;
                        }
                        // A node lying exactly at min is kept and everything after it is removed,
                        // without interpolation.
                        channel.Nodes.RemoveRange(index + 1, channel.Nodes.Count - index - 1);
                        break;
                    }
                }
                ((IProjectHandle)targetProject).InitailizeChannelOnOff();
                ++handledSectionCount;
            }
        }

        /// <summary>
        /// For each source script named after a chip pin (other than O1/O2) or named POP, merges it
        /// into the target script of the same name or adds a new copy. All other source scripts are
        /// not carried over.
        /// </summary>
        private void IcSeriesChangeSentences()
        {
            for (var srcScriptIdx = 0; srcScriptIdx < srcProject.Pins.Count; srcScriptIdx++)
            {
                var isIoPin = false;
                IScript targetScript = null;
                var srcScript = srcProject.Pins[srcScriptIdx];
                foreach (var pin in ChipInfo.Io.Pins)
                {
                    if (string.Compare(pin.Text, "O1", true) == 0 || string.Compare(pin.Text, "O2", true) == 0)
                        continue;
                    // A script named POP passes this test for every pin, so its target is looked
                    // up again on each pass with the same result.
                    if (string.Compare(srcScript.Name, pin.Name, true) != 0 && string.Compare(srcScript.Name, "POP", true) != 0)
                        continue;
                    isIoPin = true;
                    foreach (var script1 in targetProject.Pins)
                    {
                        if (string.Compare(srcScript.Name, script1.Name, true) != 0)
                            continue;
                        targetScript = script1;
                        break;
                    }
                }
                // This POP test is case-sensitive, unlike the comparisons above, so only an exact
                // "POP" gets through here when no pin matched.
                if (!isIoPin && srcScript.Name != "POP")
                    continue;
                if (targetScript == null)
                {
                    // New scripts are appended without sorting; AddExternalSentences may sort the
                    // list later.
                    targetProject.Pins.Add(GetCopiedScript(srcScript, targetScript));
                }
                else
                {
                    GetCopiedScript(srcScript, targetScript);
                }
            }
        }

        /// <summary>
        /// Copies settings in tiers. First come fields common to every model. Then a block is
        /// chosen by target IC name (03A/03B, 05A, or 07A/EV), and for the last two by source IC
        /// name; any other target gets only the common fields. ResetExcessInput runs last because
        /// it reads the input flags just copied.
        /// </summary>
        private void IcSeriesChangeSettings()
        {
            targetProject.Settings.IsHoldSqClk = srcProject.Settings.IsHoldSqClk;
            targetProject.Settings.EnOky1StopFun = srcProject.Settings.EnOky1StopFun;
            targetProject.Settings.IsStrongReset = srcProject.Settings.IsStrongReset;
            targetProject.Settings.LowVoltageReset = srcProject.Settings.LowVoltageReset;
            targetProject.Settings.DisHalfFrequence = srcProject.Settings.DisHalfFrequence;
            targetProject.Settings.Oky1OptionInfo.IsLowActive = srcProject.Settings.Oky1OptionInfo.IsLowActive;
            targetProject.Settings.Io3.IsLowActive = srcProject.Settings.Io3.IsLowActive;
            targetProject.Settings.EnableUvlo = srcProject.Settings.EnableUvlo;
            targetProject.Settings.DisCc = srcProject.Settings.DisCc;

            // For 03A/03B targets several values are fixed rather than copied. EnOky1StopFun is
            // set false after the common copy, Io3 and Io4 are forced to output and non-input, and
            // Io5 output is disabled.
            if (targetProject.IcName.ToString().Contains("03A") || targetProject.IcName.ToString().Contains("03B"))
            {
                targetProject.Settings.DisLowVoltageReset = srcProject.Settings.DisLowVoltageReset;
                targetProject.Settings.EnPopLevelSequential = false;
                targetProject.Settings.EnPowerOnForOky1 = false;
                targetProject.Settings.EnPowerOnOkySentence1 = false;
                targetProject.Settings.EnOky1StopFun = false;

                targetProject.Settings.EnPowerOnPlay = srcProject.Settings.EnPowerOnPlay;
                targetProject.Settings.EnPowerOnRepeat = srcProject.Settings.EnPowerOnRepeat;
                targetProject.Settings.EnPowerOnLoop = srcProject.Settings.EnPowerOnLoop;
                targetProject.Settings.VddVoltageIndex = srcProject.Settings.VddVoltageIndex;

                targetProject.Settings.Oky1OptionInfo.DisOutput = srcProject.Settings.Oky1OptionInfo.DisOutput;
                targetProject.Settings.Oky1OptionInfo.EnToggle = srcProject.Settings.Oky1OptionInfo.EnToggle;
                targetProject.Settings.Oky1OptionInfo.EnRepeatPlayStop = srcProject.Settings.Oky1OptionInfo.EnRepeatPlayStop;
                targetProject.Settings.Oky1OptionInfo.EnEdgeLoop = srcProject.Settings.Oky1OptionInfo.EnEdgeLoop;
                targetProject.Settings.Oky1OptionInfo.IsInput = srcProject.Settings.Oky1OptionInfo.IsInput;
                targetProject.Settings.Oky1OptionInfo.IsEdge = srcProject.Settings.Oky1OptionInfo.IsEdge;
                targetProject.Settings.Oky1OptionInfo.IsHold = srcProject.Settings.Oky1OptionInfo.IsHold;
                targetProject.Settings.Oky1OptionInfo.IsIrretrigger = srcProject.Settings.Oky1OptionInfo.IsIrretrigger;
                targetProject.Settings.Oky1OptionInfo.IsFast = srcProject.Settings.Oky1OptionInfo.IsFast;
                targetProject.Settings.Oky1OptionInfo.IsPullLow = srcProject.Settings.Oky1OptionInfo.IsPullLow;
                targetProject.Settings.Oky1OptionInfo.DisLowLatch = srcProject.Settings.Oky1OptionInfo.DisLowLatch;
                targetProject.Settings.Oky1OptionInfo.PercentCc = srcProject.Settings.Oky1OptionInfo.PercentCc;
                targetProject.Settings.Oky1OptionInfo.DisCc = srcProject.Settings.Oky1OptionInfo.DisCc;
                targetProject.Settings.Oky1OptionInfo.IsDrive = srcProject.Settings.Oky1OptionInfo.IsDrive;

                targetProject.Settings.Io3.DisOutput = false;
                targetProject.Settings.Io3.IsInput = false;
                targetProject.Settings.Io3.PercentCc = srcProject.Settings.Io3.PercentCc;
                targetProject.Settings.Io3.DisCc = srcProject.Settings.Io3.DisCc;
                targetProject.Settings.Io3.IsDrive = srcProject.Settings.Io3.IsDrive;

                targetProject.Settings.Io4.DisOutput = false;
                targetProject.Settings.Io4.IsInput = false;
                targetProject.Settings.Io4.PercentCc = srcProject.Settings.Io4.PercentCc;
                targetProject.Settings.Io4.DisCc = srcProject.Settings.Io4.DisCc;
                targetProject.Settings.Io4.IsDrive = srcProject.Settings.Io4.IsDrive;

                targetProject.Settings.Io5.DisOutput = true;
            }
            else if (targetProject.IcName.ToString().Contains("05A"))
            {
                // 03A is checked before 03B. Every other source, including 07A or EV, uses the 05A
                // option set.
                if (srcProject.IcName.ToString().Contains("03A"))
                {
                    CopyNY1A003AOptions();
                }
                else if (srcProject.IcName.ToString().Contains("03B"))
                {
                    CopyNY1A003BOptions();
                }
                else
                {
                    CopyNY1B005AOptions();
                }
                // Applied after the copy, so on a 05A target Io4 always ends as an enabled output,
                // never an input.
                targetProject.Settings.Io4.DisOutput = false;
                targetProject.Settings.Io4.IsInput = false;
            }
            else if (targetProject.IcName.ToString().Contains("07A") || targetProject.IcName == IcSeries.EV)
            {
                // Source checks run in the order 03A, 03B, 05A; any remaining source, such as
                // another 07A or EV project, uses the 07A option set.
                if (srcProject.IcName.ToString().Contains("03A"))
                {
                    CopyNY1A003AOptions();
                }
                else if (srcProject.IcName.ToString().Contains("03B"))
                {
                    CopyNY1A003BOptions();
                }
                else if (srcProject.IcName.ToString().Contains("05A"))
                {
                    CopyNY1B005AOptions();
                }
                else
                {
                    CopyNY1B007AOptions();
                }

                // NY1C007A contains "07A", so it takes this branch and then gets three fixed
                // overrides. Coming after the copy, they win over the source values.
                if (targetProject.IcName == IcSeries.NY1C007A)
                {
                    targetProject.Settings.DisLowVoltageReset = true;
                    targetProject.Settings.VddVoltageIndex = 0;
                    targetProject.Settings.VoutTrimIndex = 2;
                }
            }

            ResetExcessInput();
        }

        /// <summary>
        ///     語句最後一段有可能會超出Step上限，超出第二頁時消去
        /// </summary>
        private void OverMaximumStepHandle()
        {
            // Counts steps across every pin, group and sentence in target order, starting at 1,
            // and removes all beyond ChipInfo.Table.StepNumber. The project keeps at most
            // StepNumber steps in total, and earlier pins take precedence. E.g. StepNumber 3 with
            // two sentences of 2 steps: the first keeps 2 and the second keeps 1. Later sentences
            // are removed, and later groups are emptied but kept.
            var stepCount = 1;
            for (var i = 0; i < targetProject.Pins.Count; i++)
            {
                for (var j = 0; j < targetProject.Pins[i].SentenceGroup.Count; j++)
                {
                    var sentenceGroup = targetProject.Pins[i].SentenceGroup[j];
                    // If the first sentence is too much, remove the whole sentence group
                    if (stepCount > ChipInfo.Table.StepNumber)
                    {
                        sentenceGroup.Sentences.Clear();
                    }

                    for (var k = 0; k < sentenceGroup.Sentences.Count; k++)
                    {
                        var sentence = sentenceGroup.Sentences[k];
                        // A sentence reached after the limit is removed with all sentences after
                        // it.
                        if (stepCount > ChipInfo.Table.StepNumber)
                        {
                            sentenceGroup.Sentences.RemoveRange(k, sentenceGroup.Sentences.Count - k);
                            break;
                        }

                        // Only the sentence that crosses the limit is cut partway; it keeps the
                        // steps counted before the limit.
                        for (var l = 0; l < sentence.Steps.Count; l++)
                        {
                            if (stepCount > ChipInfo.Table.StepNumber)
                            {
                                sentence.RemoveRangeSteps(l, sentence.Steps.Count - l);
                                break;
                            }
                            stepCount++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears Io3 and Io4 input flags when no OKY input is enabled. On EV that needs both Oky1
        /// and Oky2 to be non-input; on 05A and 07A only Oky1 is checked. Other models are left
        /// unchanged.
        /// </summary>
        private void ResetExcessInput()
        {
            if (targetProject.IcName == IcSeries.EV)
            {
                if (!targetProject.Settings.Oky1OptionInfo.IsInput && !targetProject.Settings.Oky2OptionInfo.IsInput)
                {
                    targetProject.Settings.Io3.IsInput = false;
                    targetProject.Settings.Io4.IsInput = false;
                }
            }
            else if (targetProject.IcName.ToString().Contains("05A") || targetProject.IcName.ToString().Contains("07A"))
            {
                if (!targetProject.Settings.Oky1OptionInfo.IsInput)
                {
                    targetProject.Settings.Io3.IsInput = false;
                    targetProject.Settings.Io4.IsInput = false;
                }
            }
        }

        private void IcSeriesChangeQColorSettings()
        {
            // The check guards only this step; the earlier steps already read both projects.
            if (srcProject != null && targetProject != null)
            {
                // Direct casts: either project being an IProject other than DefaultProject throws
                // InvalidCastException.
                var srcDefaultProject = (DefaultProject)srcProject;
                var targetDefaultProject = (DefaultProject)targetProject;

                // The source entries are copied to an array before Clear, so they survive even if
                // both properties return the same list.
                var qcolors = new QColorSettings[srcDefaultProject.SectionQColorSettings.Count];
                srcDefaultProject.SectionQColorSettings.CopyTo(qcolors);
                targetDefaultProject.SectionQColorSettings.Clear();

                // Entries are added in source order, so the target list ends with the same count
                // and order as the source.
                for (var i = 0; i < qcolors.Length; i++)
                {
                    targetDefaultProject.SectionQColorSettings.Add(qcolors[i]);
                }

                // Clear pin settings to avoid different style of io
                foreach (var qcolorSettings in targetDefaultProject.SectionQColorSettings)
                {
                    qcolorSettings.Pins = new PinSettings();
                }
            }
        }
    }
}
