/*
 * Builds a table of step kinds, command names and system-variable names, and answers three lookups
 * against it for the NY5-to-NX1 conversion. The constructor fills the list once. It adds fixed
 * entries first, then one entry per item from IAsmService, then one entry per wavemark state, but
 * only when IConvertQioService reports that no QIO-to-VIO conversion is needed. CmdNeedRemove
 * matches source commands by name or by a custom syntax checker. SysVarNeedRemove matches
 * system-variable names. NeedRemove matches model steps by exact type or by a predicate, and
 * returns the display name of the first matching entry, so entry order matters there.
 */
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax.Transform;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY45.Model;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    class NY5ToNX1CommandSupportSetting : IRemoveCmdSetting, IRemoveCommandService
    {
        /// <summary>
        /// One rule, with every field optional, and each lookup reads only some of them. ModelType
        /// and ModelChecker serve NeedRemove, TransformCmd and SyntaxCmdChecker serve
        /// CmdNeedRemove, and TransformSysVar serves SysVarNeedRemove. An entry that sets only
        /// ModelType and TransformSysVar therefore never matches a command.
        /// </summary>
        class RemoveItem
        {
            /// <summary>
            /// Compared with step.GetType() by exact equality, so subclasses of this type do not
            /// match. When this is set, NeedRemove ignores ModelChecker.
            /// </summary>
            public Type ModelType;
            /// <summary>
            /// Compared case-insensitively with the command name, but only when SyntaxCmdChecker is
            /// null.
            /// </summary>
            public string TransformCmd;
            /// <summary>
            /// Compared case-insensitively in SysVarNeedRemove.
            /// </summary>
            public string TransformSysVar;
            /// <summary>
            /// Consulted by NeedRemove only when ModelType is null.
            /// </summary>
            public Predicate<Step> ModelChecker;
            /// <summary>
            /// When non-null, this replaces the TransformCmd name comparison entirely and receives
            /// the command name and its arguments.
            /// </summary>
            public Func<string, string[], bool> SyntaxCmdChecker;
            /// <summary>
            /// Display name that NeedRemove reports. Several entries share one, for example
            /// "MixCtrl" for both the command entry and the conditional system-variable entry.
            /// </summary>
            public string QcName;
        }

        /// <summary>
        /// Filled only by the constructor. Because NeedRemove takes the first match, an earlier
        /// entry hides later entries that have the same ModelType.
        /// </summary>
        List<RemoveItem> items = new List<RemoveItem>();

        /// <summary>
        /// Needs a provider that supplies IAsmService, IWavMarkService and IConvertQioService. The
        /// wavemark entries depend on the QIO-to-VIO decision at construction time, so a later
        /// change of that decision is not picked up.
        /// </summary>
        public NY5ToNX1CommandSupportSetting(IServiceProvider provider)
        {
            #region TransformCommand
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunction1KHz),
                QcName = "1KHz",
                TransformCmd = "1KHz"
            });

            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionReadRollingCode),
                TransformCmd = "ReadRollingCode",
                QcName = "ReadRollingCode"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionMix),
                TransformCmd = "MixCtrl",
                QcName = "MixCtrl"
            });
            // Sets no TransformCmd, so this entry feeds only SysVarNeedRemove with "MixCtrl" and
            // NeedRemove with StepConditionalMix. The command MixCtrl comes from the entry above.
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepConditionalMix),
                TransformSysVar = "MixCtrl",
                QcName = "MixCtrl"
            });
            // The system variable Tempo and the command Tempo are separate entries, and the two
            // Tempo register step types below add only the command name.
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionTempoData),
                TransformSysVar = "Tempo",
                QcName = "Tempo",
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionTempoRegister8),
                TransformCmd = "Tempo",
                QcName = "Tempo",
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionTempoRegisterPair),
                TransformCmd = "Tempo",
                QcName = "Tempo",
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionSingleNoteOn),
                TransformCmd = "OKON_On",
                QcName = "OKON_On"
            });
            // Uses the same step type as the previous entry, so for NeedRemove the earlier entry
            // always wins. This entry only adds the alias command SingleNote_On.
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionSingleNoteOn),
                TransformCmd = "SingleNote_On",
                QcName = "OKON_On"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionSingleNoteOff),
                TransformCmd = "OKON_Off",
                QcName = "OKON_Off"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionSingleNoteOff),
                TransformCmd = "SingleNote_Off",
                QcName = "OKON_Off"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionSinglePlay),
                TransformCmd = "OKON_Play",
                QcName = "OKON_Play"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionSinglePlay),
                TransformCmd = "SinglePlay",
                QcName = "OKON_Play"
            });
            // Two step types share the system variable SC_RX and the display name "Serial RX".
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepConditionalScRx),
                TransformSysVar = "SC_RX",
                QcName = "Serial RX"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionScRx),
                TransformSysVar = "SC_RX",
                QcName = "Serial RX"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionScRxOn),
                TransformCmd = "SC_RX_On",
                QcName = "SC_RX_On"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionScRxOff),
                TransformCmd = "SC_RX_Off",
                QcName = "SC_RX_Off"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionPwmOut),
                TransformCmd = "PWMOut",
                QcName = "PWMOut"
            });
            // Has the same ModelType as the PWMOut entry, so NeedRemove on a
            // StepSystemFunctionPwmOut step reports "PWMOut", never "PWMOutS". This entry only
            // makes the command PWMOutS match.
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionPwmOut),
                TransformCmd = "PWMOutS",
                QcName = "PWMOutS"
            });
                items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionPwmDuty),
                TransformCmd = "PWMDuty",
                QcName = "PWMDuty"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionWaitPN),
                TransformCmd = "WaitPN",
                QcName = "WaitPN"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionPausePWM),
                TransformCmd = "PausePWM",
                QcName = "PausePWM"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionResumePWM),
                TransformCmd = "ResumePWM",
                QcName = "ResumePWM"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionStopPWM),
                TransformCmd = "StopPWM",
                QcName = "StopPWM"
            });
            // The system variable INT is matched by name, and the display name "Int = n" is what
            // NeedRemove reports for StepSystemFunctionInt.
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionInt),
                TransformSysVar = "INT",
                QcName = "Int = n"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionIntOn),
                TransformCmd = "INT_On",
                QcName = "INT_On"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionIntOff),
                TransformCmd = "INT_Off",
                QcName = "INT_Off"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionIntRet),
                TransformCmd = "INT_Ret",
                QcName = "INT_Ret"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionRampUp),
                TransformCmd = "RampUp",
                QcName = "RampUp"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionRampDown),
                TransformCmd = "RampDown",
                QcName = "RampDown"
            });
            // As with PWMOutS, NeedRemove reports "RampDown" for this step type, and this entry
            // only adds the command name RampDn.
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionRampDown),
                TransformCmd = "RampDn",
                QcName = "RampDn"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionAudioOn),
                TransformCmd = "Audio_On",
                QcName = "Audio_On"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionAudioOff),
                TransformCmd = "Audio_Off",
                QcName = "Audio_Off"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionReadChannel),
                TransformCmd = "ReadChannel",
                QcName = "ReadChannel"
            });
            // The four FREQ entries differ only in the system variable FREQ0 to FREQ3. For
            // NeedRemove, the first entry supplies "FREQ" for every StepSystemFunctionFreq step.
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionFreq),
                TransformSysVar = "FREQ0",
                QcName = "FREQ"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionFreq),
                TransformSysVar = "FREQ1",
                QcName = "FREQ"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionFreq),
                TransformSysVar = "FREQ2",
                QcName = "FREQ"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionFreq),
                TransformSysVar = "FREQ3",
                QcName = "FREQ"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionPauseDown),
                TransformCmd = "PauseDown",
                QcName = "PauseDown"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionResumeUp),
                TransformCmd = "ResumeUp",
                QcName = "ResumeUp"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepBreakFG),
                TransformCmd = "Break",
                QcName = "Break"
            });

            // Has no ModelType and no TransformCmd. Both checkers are overloads of
            // IsPlayA_VdxMode, chosen by the delegate type of each field, so the model and syntax
            // sides apply the same PlayA rule.
            items.Add(new RemoveItem()
            {
                ModelChecker = IsPlayA_VdxMode,
                SyntaxCmdChecker = IsPlayA_VdxMode,
                QcName = "PlayA with multiple action signal"
            });
            items.Add(new RemoveItem()
            {
                ModelType = typeof(Model.Steps.StepSystemFunctionDEBOUNCETIME),
                TransformCmd = "Debounce",
                QcName = "Debounce"
            });

            // Sets only ModelChecker, so it affects only NeedRemove and never command or
            // system-variable lookups.
            items.Add(new RemoveItem()
            {
                ModelChecker = isPortOutputQio,
                QcName = "Px=[FD Q An ...]"
            });
            // Adds one entry per ASM item. Each entry has the same predicate matching any TYPE_ASM
            // step, so NeedRemove reports "ASM" through the first such entry. TransformCmd makes a
            // command whose name equals the item name match in CmdNeedRemove. With no ASM items,
            // ASM steps match nothing here.
            foreach (var asm in provider.GetService<IAsmService>())
            {
                items.Add(new RemoveItem()
                {
                    ModelChecker = (o) => o.Type == StepType.TYPE_ASM,
                    TransformCmd = asm.Name,
                    QcName = "ASM",
                });
            }

            var wavService = provider.GetService<IWavMarkService>();
            //如果是VIO，则保留
            if (!provider.GetService<IConvertQioService>().NeedConvertQioToVio(provider))
            {
                // When the branch runs, each state name becomes a removable command, and every one
                // of these entries matches any TYPE_WAVEMARK_STATE step in NeedRemove.
                foreach (var state in wavService.Items)
                {
                    items.Add(new RemoveItem()
                    {
                        ModelChecker = (o) => o.Type == StepType.TYPE_WAVEMARK_STATE,
                        TransformCmd = state.Name,
                        QcName = "Wavemark State",
                    });
                }
            }
            #endregion
        }

        /// <summary>
        /// A PlayA step counts as matching only when its PinOp is null. Any other step type returns
        /// false.
        /// </summary>
        private static bool IsPlayA_VdxMode(Step step)
        {
            var playA = step as StepPlayA;
            if (playA == null)
            {
                return false;
            }
            return playA.PinOp == null;
        }

        /// <summary>
        /// Matches only the command PlayA, ignoring case, when at least one argument is present and
        /// the first argument is not a pin reference such as "PA.0" or "pb.12". For example, "PlayA
        /// PA.3" returns false and "PlayA 5" returns true. With no arguments it returns false, and
        /// cmd must not be null because Equals is called on it.
        /// </summary>
        private static bool IsPlayA_VdxMode(string cmd, string[] args)
        {
            if(!cmd.Equals("PlayA", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if(args.Length >= 1 && !Regex.IsMatch(args[0], @"^P[A-Z]\.\d+$", RegexOptions.IgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when any non-null path has type Qio, Qi or QOn. Null paths are skipped, and an
        /// empty path list gives false.
        /// </summary>
        private static bool isPortOutputQio(Step step)
        {
            if (!(step is StepPortOutput))
            {
                return false;
            }
            return (step as StepPortOutput).Paths.Where(path => path != null).Any(path => path.Type == QCodeOutputStateValueType.Qio || path.Type == QCodeOutputStateValueType.Qi || path.Type == QCodeOutputStateValueType.QOn);
        }

        /// <summary>
        /// Always reports true.
        /// </summary>
        public bool CommentMode { get { return true; } }

        /// <summary>
        /// For each entry, a non-null SyntaxCmdChecker decides on its own. Otherwise TransformCmd
        /// must be set and equal the name, ignoring case. For example, "pwmouts" matches the
        /// PWMOutS entry, while the PlayA entry is judged only by its checker.
        /// </summary>
        public bool CmdNeedRemove(string cmdName, string[] args)
        {
            return items.Any(o => ((o.SyntaxCmdChecker == null) ? (o.TransformCmd != null && string.Compare(o.TransformCmd, cmdName, true) == 0) : o.SyntaxCmdChecker(cmdName, args)));
        }

        /// <summary>
        /// True when any entry's TransformSysVar equals the name, ignoring case. For example,
        /// "freq2" matches, and entries without TransformSysVar never match.
        /// </summary>
        public bool SysVarNeedRemove(string name)
        {
            return items.Any(o => o.TransformSysVar != null && string.Compare(o.TransformSysVar, name, true) == 0);
        }

        /// <summary>
        /// Returns whether any entry matches. displayName gets the QcName of the first match, or an
        /// empty string when nothing matches.
        /// </summary>
        public bool NeedRemove(Quaneno.QCode.Compiler.NY45.Model.Step step, out string displayName)
        {
            // When ModelType is set, only exact type equality counts and ModelChecker is skipped.
            // When both are null, the entry never matches a step.
            var result = items.FirstOrDefault(o => (o.ModelType != null) ? (step.GetType() == o.ModelType) : ((o.ModelChecker == null) ? false : o.ModelChecker(step)));
            if(result != null)
            {
                displayName = result.QcName;
            }
            else
            {
                displayName = string.Empty;
            }
            return result != null;
        }
    }
}
