/*
 * Edits PWM current, 10-bit PWM and volume control for NY4 chips and writes them through
 * VoiceOutputCodeGen after the dialog is confirmed.
 */
using Quaneno.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.VoiceOutput.CodeGenerator;
using Quaneno.QCode.Wpf.View.Option.VoiceOutput;
using Quaneno.QCode.Wpf.ViewModel.Option.VoiceOutput;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Quaneno.QCode.Wpf.Command
{
    class NY4VoiceOutputCommand: SectionCommand
    {
        /// <summary>
        /// Chip types on which the 10-bit PWM and volume control options are offered; both enable
        /// flags are derived from this one list.
        /// </summary>
        private static IEnumerable<MaskRomId> ny4pcBodies = new[] { MaskRomId.NY4PC_AQ_32_SOIC, MaskRomId.NY4PC_AQ_24_SOIC, MaskRomId.NY4PC_AQ_20_SOIC, MaskRomId.NY4PC_AQ_384_QFN, MaskRomId.NY4PC_AQ_284_QFN };
        public override void Run()
        {
            var vm = new VoiceOutputViewModel_NY4
            {
                PwmCurrent = CurrentProject.Options.VoiceOutput.PWM.Current,
                PWMBitEnabled = ny4pcBodies.Contains(CurrentProject.CurrentChip.ChipType),
                VolumeControlEnabled = ny4pcBodies.Contains(CurrentProject.CurrentChip.ChipType),
                PWM10Bit = CurrentProject.Options.VoiceOutput.PWM.Is10Bit,
                VolumeControl = CurrentProject.Options.VoiceOutput.PWM.VolumeControl,
            };
            if (!ShowDialog<VoiceOutputWindow_NY4>(vm)) return;

            // Each boolean is ANDed with its enabled flag, so on a chip outside ny4pcBodies false
            // is generated even when the stored option is true. The current is formatted with
            // GetDescription rather than ToString.
            var code = new VoiceOutputCodeGen
            {
                PWM_Current = vm.PwmCurrent.GetDescription(),
                Pwm10Bit = vm.PWMBitEnabled && vm.PWM10Bit,
                VolumnControl = vm.VolumeControlEnabled && vm.VolumeControl
            };
            code.ReplaceStatements();
        }
    }
}
