/*
 * Opens the QFID state editor and rewrites the QFID section plus the Path, Background1 and
 * Background2 sections from the result. It refuses to run while QFID is disabled. Option settings
 * and pins come from the project as stored, not from this dialog; only the group states and path
 * lists come from the edited model. The path-section calls must come before ReplaceSection, which
 * puts the QFID section edit at the front of the collected edits.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Core;
using Quaneno.Util;
using System.Data;
using Quaneno.QCode.Core.Project;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Wpf.ViewModel.QFID;
using Quaneno.QCode.Wpf.ViewModel.QFID.VALRATRA;
using Quaneno.QCode.Wpf.View.QFID.VALRATRA;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command.QFID.IxbeZo
{
    class QFIDStateCommand_IxbeZo : SectionCommand
    {
        public override void Run()
        {
            if (!CurrentProject.QFID.Enabled)
            {
                MessageService.Show(Quaneno.QCode.Wpf.View.QFID.VALRATRA.Strings.QFID_Disabled);
                return;
            }

            // PowerOn is passed to the dialog as a reserved path name, and the current path,
            // Background1 and Background2 lists give the dialog its starting contents.
            QFIDStateViewModel model = new QFIDStateViewModel(CurrentProject.QFID.Groups)
            {
                SelectedTabIndex = 0,
                ReservePaths = new List<string> { "PowerOn" },
                Pathes = CurrentProject.Pathes,
                Background1s = CurrentProject.Background1s,
                Background2s = CurrentProject.Background2s
            };

            if (!ShowDialog<QFIDStateWindow>(model, true))
            {
                return;
            }

            // The slow-scan gap is forced to 0 when it is disabled, so Generate_Option leaves it
            // out, while the Slow pin is emitted whenever one is assigned.
            QFIDCodoGenerator generator = new QFIDCodoGenerator
            {
                Enable = CurrentProject.QFID.Enabled,
                Debounce = CurrentProject.QFID.Debounce,
                CarrierFreq = CurrentProject.QFID.CarrierFreq,

                TX = CurrentProject.IoPinManager.GetPins(IOPinUsedType.RFID_TX).FirstOrDefault(),
                RX = CurrentProject.IoPinManager.GetPins(IOPinUsedType.RFID_RX).FirstOrDefault(),
                EN = CurrentProject.IoPinManager.GetPins(IOPinUsedType.RFIDEnable).FirstOrDefault(),

                Slow = CurrentProject.IoPinManager.GetPins(IOPinUsedType.RFID_Slow).FirstOrDefault(),

                SlowGap=CurrentProject.QFID.SlowGapEnabled?CurrentProject.QFID.SlowGap:0,

                VID = CurrentProject.QFID.Enabled_VIDPID ? CurrentProject.QFID.VID.ToString("X") : null,
                PID = CurrentProject.QFID.Enabled_VIDPID ? CurrentProject.QFID.PID.ToString("X") : null
            };

            // The model's items follow the project groups in key order, and the keys may have
            // gaps, so each item is paired with its group by position in that order.
            var groups = CurrentProject.QFID.Groups.OrderBy(g => g.Key).ToList();
            for (int i = 0; i < model.Items.Count; i++)
            {
                var entry = groups[i];
                QFIDGroupDataSet data = entry.Value;
                QFIDGroup group = new QFIDGroup
                {
                    Mode = data.Mode,
                    Tags = data.Tags
                };

                IGroupModel item = model.Items[i];

                // Each row becomes one state: column 0 is the state name and columns 1 up to
                // ColumnCount - 1 are its path values. A row S1, Idle, Run with three columns
                // yields state S1 with paths Idle and Run.
                foreach (DataRow row in item.Rows)
                {
                    List<Object> pathes = new List<Object>();

                    for (int j = 1; j < item.ColumnCount; j++)
                    {
                        pathes.Add(row[j]);
                    }

                    group.AddState(row[0].ToString(), pathes);
                }

                // The original key, not i, is used so that gaps in the numbering survive in the
                // generated group names.
                generator.Groups[entry.Key] = group;
            }

            // A path section is rebuilt only when the dialog returned a list for it. Each call
            // queues edits that ReplaceSection applies together.
            if (model.PathModel.Foreground != null)
            {
                generator.CreatePath(model.PathModel.Foreground, CurrentProject.Pathes);
            }

            if (model.PathModel.Background1 != null)
            {
                generator.CreateBackground1(model.PathModel.Background1, CurrentProject.Background1s);
            }

            if (model.PathModel.Background2 != null)
            {
                generator.CreateBackground2(model.PathModel.Background2, CurrentProject.Background2s);
            }

            generator.ReplaceSection();
        }
    }

}
