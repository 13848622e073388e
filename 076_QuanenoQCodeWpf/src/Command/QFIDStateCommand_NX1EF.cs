/*
 * Edits the state tables of the enabled QFID groups and regenerates the QFID section. The dialog
 * is built from the project's QFID groups and its path and background lists, with "PowerOn"
 * reserved. On OK the generator is configured from the settings stored in the project and the pins
 * currently assigned, not from this dialog. Each dialog tab's rows become the states of the
 * matching group. Foreground and background path tables are generated only for the parts the
 * dialog returns.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf;
using Quaneno.QCode.Wpf.Command.QFID;
using Quaneno.QCode.Wpf.ViewModel.QFID;
using Quaneno.QCode.Wpf.ViewModel.QFID.NX1;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command
{
    class QFIDStateCommand_NX1EF : SectionCommand
    {
        public override void Run()
        {

            // With QFID disabled, the command shows a message and stops before opening any dialog.
            if (!CurrentProject.QFID.Enabled)
            {
                MessageService.Show(MessageCode.QFID_No_Enable);
                return;
            }
            NX1QFIDStateViewModel stateModel = new NX1QFIDStateViewModel(CurrentProject.QFID.Groups)
            {
                SelectedTabIndex = 0,
                ReservePaths = new List<string>() { "PowerOn" },
                Pathes = CurrentProject.Pathes,
                Background1s = CurrentProject.Background1s,
                Background2s = CurrentProject.Background2s,
                Background3s = CurrentProject.Background3s
            };


            if (!ShowDialog<Quaneno.QCode.Wpf.View.QFID.NX1.NX1QFIDStateWindow>(stateModel)) return;


            QFIDCodoGenerator gen = new QFIDCodoGenerator()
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


            var groups = CurrentProject.QFID.Groups.OrderBy(g => g.Key).ToList();
            for (int i = 0; i < stateModel.Items.Count; i++)
            {
                // The dialog tabs follow the groups in key order, and the keys may have gaps, so
                // each tab is paired with its group by position in that order.
                var entry = groups[i];
                var group = entry.Value;
                var grp = new QFIDGroup()
                {
                    Mode = group.Mode,
                    Tags = group.Tags
                };

                IGroupModel model = stateModel.Items[i];


                // Column 0 of each row is the state name and columns 1 to ColumnCount-1 are its
                // cells. With ColumnCount 4, cells come from columns 1, 2 and 3.
                foreach (DataRow row in model.Rows)
                {
                    List<object> cellList = new List<object>();
                    for (int j = 1; j < model.ColumnCount; j++)
                    {
                        cellList.Add(row[j]);
                    }
                    grp.AddState(row[0].ToString(), cellList);
                }

                // The group is stored under its real project key, not under the tab position, so a
                // gap in the keys is kept in the generated section.
                gen.Groups[entry.Key] = grp;


            }

            // Each path or background table is generated only when the dialog returns that part,
            // and it is written together with the matching project list.
            if (stateModel.PathModel.Foreground != null)
            {
                gen.CreatePath(stateModel.PathModel.Foreground, CurrentProject.Pathes);
            }
            if (stateModel.PathModel.Background1 != null)
            {
                gen.CreateBackground1(stateModel.PathModel.Background1, CurrentProject.Background1s);
            }
            if (stateModel.PathModel.Background2 != null)
            {
                gen.CreateBackground2(stateModel.PathModel.Background2, CurrentProject.Background2s);
            }
            if (stateModel.PathModel.Background3 != null)
            {
                gen.CreateBackground3(stateModel.PathModel.Background3, CurrentProject.Background3s);
            }

            gen.ReplaceSection();
        }
    }
}
