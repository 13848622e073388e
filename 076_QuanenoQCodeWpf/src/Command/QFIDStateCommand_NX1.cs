/*
 * Edits the per-group QFID states and the foreground and background paths for NX1, then
 * regenerates the QFID section. If QFID is disabled, Run shows message 51 and stops. Otherwise it
 * opens the state dialog over the project's groups and paths. On OK, it builds a QFIDCodoGenerator
 * from the project's QFID settings and the RFID pins. Each edited grid becomes a QFIDGroup with
 * its states, and the chosen paths are added before ReplaceSection writes the section.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.QFID;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.QFID.NX1;
using Quaneno.QCode.Wpf.View.QFID.NX1;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command
{
    internal class QFIDStateCommand_NX1 : SectionCommand
    {
        public override void Run()
        {
            // Nothing is shown or generated while QFID is disabled.
            if (!CurrentProject.QFID.Enabled)
            {
                MessageService.Show(51);
                return;
            }

            // The dialog opens on the first tab. "PowerOn" is passed as a reserved path name
            // alongside the project's foreground and background path lists.
            var vm = new NX1QFIDStateViewModel(CurrentProject.QFID.Groups)
            {
                SelectedTabIndex = 0,
                ReservePaths = new List<string>() { "PowerOn" },
                Pathes = CurrentProject.Pathes,
                Background1s = CurrentProject.Background1s,
                Background2s = CurrentProject.Background2s,
                Background3s = CurrentProject.Background3s,
            };

            // Cancelling leaves the QFID section as it is.
            if (!ShowDialog<NX1QFIDStateWindow>(vm, true)) return;

            // Settings come from the project rather than the dialog. For TX, RX and EN, only the
            // first pin of each usage type is taken, or null when there is none.
            var generator = new QFIDCodoGenerator()
            {
                Enable = CurrentProject.QFID.Enabled,
                DetectDebounce = CurrentProject.QFID.DetectDebounce,
                LeaveDebounce = CurrentProject.QFID.LeaveDebounce,
                CarrierFreq = CurrentProject.QFID.CarrierFreq,
                Timer = CurrentProject.QFID.Timer,
                TX = CurrentProject.IoPinManager.GetPins(IOPinUsedType.RFID_TX).FirstOrDefault(),
                RX = CurrentProject.IoPinManager.GetPins(IOPinUsedType.RFID_RX).FirstOrDefault(),
                EN = CurrentProject.IoPinManager.GetPins(IOPinUsedType.RFIDEnable).FirstOrDefault(),

                VID = CurrentProject.QFID.Enabled_VIDPID ? CurrentProject.QFID.VID.ToString("X") : null,
                PID = CurrentProject.QFID.Enabled_VIDPID ? CurrentProject.QFID.PID.ToString("X") : null
            };

            // vm.Items follow the project's groups in key order, and the keys may have gaps, so
            // each item is paired with its group by position in that order.
            var groups = CurrentProject.QFID.Groups.OrderBy(g => g.Key).ToList();
            // This requires vm.Items to hold no more entries than the project has groups, since
            // groups[i] is indexed directly.
            for (int i = 0; i < vm.Items.Count; i++)
            {
                var entry = groups[i];
                var group = entry.Value;
                // Mode and Tags come from the project's group, while the states are rebuilt from
                // the edited grid.
                var qfidGroup = new QFIDGroup()
                {
                    Mode = group.Mode,
                    Tags = group.Tags
                };

                var itemsView = vm.Items[i];
                // In each row, column 0 holds the state name and columns 1 through ColumnCount-1
                // hold its values. With ColumnCount 4, for example, row[1], row[2] and row[3] are
                // added.
                foreach (System.Data.DataRow row in itemsView.Rows)
                {
                    var list = new List<object>();
                    for (int j = 1; j < itemsView.ColumnCount; j++)
                    {
                        list.Add(row[j]);
                    }
                    qfidGroup.AddState(row[0].ToString(), list);
                }

                // Setting by key replaces any group the generator already holds under that key.
                generator.Groups[entry.Key] = qfidGroup;
            }

            // Each path kind is generated only when the dialog chose one. A null selection leaves
            // that path out, and the full project list is passed along with the selection.
            if (vm.PathModel.Foreground != null)
            {
                generator.CreatePath(vm.PathModel.Foreground, CurrentProject.Pathes);
            }
            if (vm.PathModel.Background1 != null)
            {
                generator.CreateBackground1(vm.PathModel.Background1, CurrentProject.Background1s);
            }
            if (vm.PathModel.Background2 != null)
            {
                generator.CreateBackground2(vm.PathModel.Background2, CurrentProject.Background2s);
            }
            if (vm.PathModel.Background3 != null)
            {
                generator.CreateBackground3(vm.PathModel.Background3, CurrentProject.Background3s);
            }

            // The section is written only after all groups and paths are on the generator.
            generator.ReplaceSection();
        }
    }
}
