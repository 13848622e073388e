/*
 * Edits the QFID state tables per group, together with the path and background tables, then
 * regenerates the QFID section. It warns and stops when QFID is disabled. The generator's options
 * come from the saved project settings and from the first pin of each QFID pin usage. Each group's
 * mode and tag count come from the project, while its states come from the dialog's row tables.
 * Each path and background table is written only when the dialog returned it.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Command.QFID;
using Quaneno.QCode.Wpf.View.QFID.VALRATRA;
using Quaneno.QCode.Wpf.ViewModel.QFID;
using Quaneno.QCode.Wpf.ViewModel.QFID.VALRATRA;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NY7QFIDStateCommand : SectionCommand
    {
        public override void Run()
        {
            if (!CurrentProject.QFID.Enabled)
            {
                MessageService.Show(MessageCode.Warning_QFID_Disabled);
                return;
            }

            // "PowerOn" is passed to the dialog as a reserved path name.
            QFIDStateViewModel model = new QFIDStateViewModel(CurrentProject.QFID.Groups)
            {
                SelectedTabIndex = 0,
                ReservePaths = new List<string>
                {
                    "PowerOn",
                },
                Pathes = CurrentProject.Pathes,
                Background1s = CurrentProject.Background1s,
                Background2s = CurrentProject.Background2s
            };
            if (false == ShowDialog<QFIDStateWindow>(model, true))
                return;

            // RX, EN and Slow take the first pin found for each usage type. When none is assigned,
            // FirstOrDefault yields the default value. SlowGap is 0 when slow gap is disabled.
            QFIDCodoGenerator codo = new QFIDCodoGenerator
            {
                Enable = CurrentProject.QFID.Enabled,
                Debounce = CurrentProject.QFID.Debounce,
                CarrierFreq = CurrentProject.QFID.CarrierFreq,
                RX = CurrentProject.IoPinManager.GetPins(IOPinUsedType.RFID_RX).FirstOrDefault(),
                EN = CurrentProject.IoPinManager.GetPins(IOPinUsedType.RFIDEnable).FirstOrDefault(),
                Slow = CurrentProject.IoPinManager.GetPins(IOPinUsedType.QFID_DE).FirstOrDefault(),

                SlowGap = CurrentProject.QFID.SlowGapEnabled ? CurrentProject.QFID.SlowGap : 0,
                VID = CurrentProject.QFID.Enabled_VIDPID ? CurrentProject.QFID.VID.ToString("X") : null,
                PID = CurrentProject.QFID.Enabled_VIDPID ? CurrentProject.QFID.PID.ToString("X") : null,
            };

            var groups = CurrentProject.QFID.Groups.OrderBy(g => g.Key).ToList();
            // Precondition: the dialog has no more tabs than the project has groups; otherwise
            // groups[i] would be out of range.
            for (int i = 0; i < model.Items.Count; i++)
            {
                // Dialog tabs follow the project's groups in key order, and the keys may have
                // gaps, so each tab is paired with its group by position in that order.
                var entry = groups[i];
                var set = entry.Value;
                // Mode and tag count are kept from the project; only the states are rebuilt from
                // the dialog rows.
                var group = new QFIDGroup { Mode = set.Mode, Tags = set.Tags };
                IGroupModel groupModel = model.Items[i];
                // Each row is one state: column 0 holds the state name and columns 1 to
                // ColumnCount-1 hold its paths. For example, with ColumnCount 4 each state gets a
                // name and three paths.
                foreach (System.Data.DataRow row in groupModel.Rows)
                {
                    List<object> pathes = new List<object>();
                    for (int j = 1; j < groupModel.ColumnCount; j++)
                    {
                        pathes.Add(row[j]);
                    }
                    group.AddState(row[0].ToString(), pathes);
                }
                // The group is stored under its project key, not under the tab index; for example,
                // with keys 0 and 2 the second tab writes group 2.
                codo.Groups[entry.Key] = group;
            }
            if (model.PathModel.Foreground != null)
                codo.CreatePath(model.PathModel.Foreground, CurrentProject.Pathes);
            if (model.PathModel.Background1 != null)
                codo.CreateBackground1(model.PathModel.Background1, CurrentProject.Background1s);
            if (model.PathModel.Background2 != null)
                codo.CreateBackground2(model.PathModel.Background2, CurrentProject.Background2s);

            codo.ReplaceSection();
        }
    }
}
