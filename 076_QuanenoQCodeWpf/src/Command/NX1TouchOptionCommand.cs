/*
 * Edits the project's touch-key timing options in a dialog and writes them back as option
 * assignments. Each value carries its unit: milliseconds for the sleep frame rate, seconds for the
 * calibration and idle times, and a plain integer for debounce.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.TouchKey;
using Quaneno.QCode.Wpf.View.TouchKey;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NX1TouchOptionCommand : AbsNX1TouchCommand
    {
        public override void Run()
        {
            var key = CurrentProject!.TouchKey;
            // AutoCalibrateTime is cast to int for the view model, and the other values are copied
            // as they are.
            var vm = new NX1TouchKeyViewModel()
            {
                Sleep = key.SleepTime,
                Debounce = key.Debounce,
                AutoCalibrateNormalTime = (int)key.AutoCalibrateTime,
                AutoCalibrateSleepTime = key.AutoCalibrateSleepTime,
                EnforceCalibrateTime = key.EnforceCalibrateTime,
                IdelToSleepTime = key.IdelToSleepTime,
            };
            if (!ShowDialog<NX1TouchKeyWindow>(vm, true))
            {
                return;
            }
            LayoutManager.ReplaceOptionStatements(new List<VariableAssignStatementContent>()
            {
                new VariableAssignStatementContent("TouchKey_FrameRate_Sleep", $"{vm.Sleep}ms"),
                new VariableAssignStatementContent("TouchKey_Debounce", $"{(int)vm.Debounce}"),
                new VariableAssignStatementContent("TouchKey_AutoJudge_Calibrate", $"{vm.AutoCalibrateNormalTime}s"),
                new VariableAssignStatementContent("TouchKey_AutoJudge_Calibrate_Sleep", $"{vm.AutoCalibrateSleepTime}s", vm.EnabledAutoCalibrateSleepTime),
                new VariableAssignStatementContent("TouchKey_Enforce_Calibrate", $"{vm.EnforceCalibrateTime}s"),
                new VariableAssignStatementContent("TouchKey_IdleToSleep", $"{vm.IdelToSleepTime}s"),
            }.ToArray());
        }
    }
}
