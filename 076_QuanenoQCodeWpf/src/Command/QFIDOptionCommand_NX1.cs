/*
 * Edits the NX1 QFID options and regenerates the QFID section. Run first works out a VID, then
 * seeds the dialog with the project's QFID settings, the IO pin manager and whether PWM-A can be
 * offered. On OK, QFIDCodoGenerator receives the dialog's timing, carrier, pin and VID/PID values.
 * Each group in use is then rebuilt with the states already stored in the project under the same
 * index. ReplaceSection writes the result.
 */
using Quaneno.Gui;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf;
using Quaneno.QCode.Wpf.Command.QFID;
using Quaneno.QCode.Wpf.ViewModel.QFID;
using Quaneno.QCode.Wpf.ViewModel.QFID.NX1;
using Quaneno.TagGenerator;
using System;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command
{
    class QFIDOptionCommand_NX1 : SectionCommand
    {

        public override void Run()
        {
            var vid = CurrentProject.QFID.VID;
            // A stored VID of -1 means no VID was set. The VID is then looked up by the project's
            // client name, and 0 is used when no entry is found.
            if (vid == -1)
            {
                var ven = VIDManager.GetVID(CurrentProject.Options.ClientName);
                vid = ven == null ? 0 : ven.VID;
            }
            Quaneno.QCode.Wpf.ViewModel.QFID.NX1.QFIDViewModel viewModel = new Quaneno.QCode.Wpf.ViewModel.QFID.NX1.QFIDViewModel(CurrentProject.IoPinManager)
            {
                SupportPWMA = (CurrentProject.CurrentChip.PWM_TIMER >= 1 && CurrentProject.TouchKey.Keys.Count < 1),
                Enabled = CurrentProject.QFID.Enabled,
                Debounce = CurrentProject.QFID.Debounce,
                DetectDebounce = CurrentProject.QFID.DetectDebounce,
                LeaveDebounce = CurrentProject.QFID.LeaveDebounce,
                CarrierFreq = CurrentProject.QFID.CarrierFreq,
                Timer = CurrentProject.QFID.Timer,
                QFIDGroups = CurrentProject.QFID.Groups,
                Enabled_VIDPID = CurrentProject.QFID.Enabled_VIDPID,
                VID = vid,
                PID = CurrentProject.QFID.PID
            };


            if (!ShowDialog<Quaneno.QCode.Wpf.View.QFID.NX1.QFIDWindow>(viewModel)) return;


            var gen = new QFIDCodoGenerator()
            {
                Enable = viewModel.Enabled,
                DetectDebounce = viewModel.DetectDebounce,
                LeaveDebounce = viewModel.LeaveDebounce,
                CarrierFreq = viewModel.CarrierFreq,
                Timer = viewModel.Timer,
                TX = viewModel.TX,
                RX = viewModel.RX,
                EN = viewModel.EN,
                VID = viewModel.Enabled_VIDPID ? viewModel.VID.ToString("X") : null,
                PID = viewModel.Enabled_VIDPID ? viewModel.PID.ToString("X") : null

            };


            // A group's position in the dialog is used as its index in the generator. Groups set
            // to NotUsed are skipped, so nothing is assigned to their index.
            for (int i = 0; i < viewModel.Groups.Count; i++)
            {
                var state = viewModel.Groups[i];
                if (state.Mode.Current == QFIDGroupMode.NotUsed) continue;

                gen.Groups[i] = new QFIDGroup()
                {
                    Mode = state.Mode.Current,
                    Tags = state.Count
                };

                // The states are copied from the project's group stored under the same index, so
                // the dialog changes a group's mode and tag count but keeps its stored states.
                if (CurrentProject.QFID.Groups.ContainsKey(i))
                {
                    foreach (var item in CurrentProject.QFID.Groups[i].State)
                    {
                        gen.Groups[i].AddState(item.Name, item.Pathes);
                    }
                }
            }

            gen.ReplaceSection();


        }

    }
}
