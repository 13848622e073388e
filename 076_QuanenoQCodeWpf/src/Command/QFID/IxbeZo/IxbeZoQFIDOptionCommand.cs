/*
 * Opens the QFID options dialog and writes the confirmed settings into the project's QFID section.
 * CreateViewModel seeds the dialog from CurrentProject.QFID and the pin manager, filling in
 * defaults for unset values. Run copies the dialog values into a QFIDCodoGenerator, carries the
 * existing states of enabled groups over from the project, and calls ReplaceSection once.
 * Cancelling the dialog writes nothing.
 */
using System;
using System.Windows;
using Quaneno.QCode.Core;
using Quaneno.Util;
using Quaneno.QCode.Core.Project;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Wpf.ViewModel.QFID;
using Quaneno.QCode.Wpf.View.QFID.IxbeZo;
using Quaneno.QCode.Wpf;
using Quaneno.QCode.Wpf.ViewModel.QFID.IxbeZo;
using System.Linq;
using Quaneno.TagGenerator;
using Quaneno.QCode.Wpf.ViewModel.QFID.VALRATRA;

namespace Quaneno.QCode.Wpf.Command.QFID.IxbeZo
{
    class IxbeZoQFIDOptionCommand : SectionCommand
    {
        public override void Run()
        {
            IxbeZoQFIDViewModel model = CreateViewModel();

            if (!ShowDialog<IxbeZoQFIDWindow>(model, true))
            {
                return;
            }

            QFIDCodoGenerator generator = new QFIDCodoGenerator();

            generator.Enable = model.Enabled;
            generator.Debounce = model.Debounce;
            generator.CarrierFreq = model.CarrierFreq;

            generator.TX = model.TX;
            generator.RX = model.RX;
            generator.EN = model.EN;

            // VID and PID are passed as uppercase hex digits without a prefix, or as null when
            // VIDPID is off so that Generate_Option leaves them out. For example, VID 4660 becomes
            // "1234" and is later written as 0x1234.
            generator.VID = model.VIDPID ? model.VID.ToString("X") : null;
            generator.PID = model.VIDPID ? model.PID.ToString("X") : null;

            // Without slow mode, Slow stays null and SlowGap stays 0, so neither value is emitted.
            if (model.SlowMode)
            {
                generator.Slow = model.Slow;
                generator.SlowGap = model.SlowGap;
            }

            // Position i doubles as the group key, because CreateViewModel built one row per key
            // starting from 0. Diabed rows get no generator group; every other group keeps the
            // states the project already holds for key i.
            for (int i = 0; i < model.Groups.Count; i++)
            {
                GroupViewModel data = model.Groups[i] as GroupViewModel;

                if (data.Mode.Current != QFIDGroupMode.Diabed)
                {
                    generator.Groups[i] = new QFIDGroup { Mode = data.Mode.Current, Tags = data.Count };

                    if (CurrentProject.QFID.Groups.ContainsKey(i))
                    {
                        foreach (IState<InputState> dataState in CurrentProject.QFID.Groups[i].State)
                        {
                            generator.Groups[i].AddState(dataState.Name, dataState.Pathes);
                        }
                    }
                }
            }


            generator.ReplaceSection();
        }

        IxbeZoQFIDViewModel CreateViewModel()
        {
            int vid = CurrentProject.QFID.VID;

            // -1 marks a VID not stored in the project; the fallback looks it up by client name
            // and uses 0 when the lookup yields null.
            if (vid == -1)
            {
                VIDInfo info = VIDManager.GetVID(CurrentProject.Options.ClientName);

                vid = info?.VID ?? 0;
            }

            IxbeZoQFIDViewModel viewModel = new IxbeZoQFIDViewModel
            {
                Enabled = CurrentProject.QFID.Enabled,
                Debounce = CurrentProject.QFID.Debounce,
                CarrierFreq = CurrentProject.QFID.CarrierFreq,
                SlowMode = CurrentProject.QFID.SlowGapEnabled,
                SlowGap=CurrentProject.QFID.SlowGap,

                VIDPID = CurrentProject.QFID.Enabled_VIDPID,
                VID = vid,
                PID = CurrentProject.QFID.PID,

                TXPins = PinManager.GetPinsByCapability(IOPinUsedType.PWM),
                Pins = PinManager.GetPinsByCapability(IOPinUsedType.RFID_RX)
            };

            IoPin rx= PinManager.GetPins(IOPinUsedType.RFID_RX).FirstOrDefault();
            IoPin en = PinManager.GetPins(IOPinUsedType.RFIDEnable).FirstOrDefault();
            IoPin slow = PinManager.GetPins(IOPinUsedType.RFID_Slow).FirstOrDefault();
            IoPin tx = PinManager.GetPins(IOPinUsedType.RFID_TX).FirstOrDefault();

            // A pin already assigned to a role wins. Otherwise each role takes the first candidate
            // not held by an earlier role, in the order TX, RX, EN, Slow. With nothing assigned,
            // TX = A and Pins A, B, C, D, RX gets B, EN gets C and Slow gets D.
            viewModel.TX = tx ?? (tx = viewModel.TXPins.FirstOrDefault());
            viewModel.RX = rx ?? (rx = viewModel.Pins.FirstOrDefault(p => !p.Equals(tx)));
            viewModel.EN = en ?? (en = viewModel.Pins.FirstOrDefault(p => !p.Equals(tx) && !p.Equals(rx)));
            viewModel.Slow = slow ?? (slow = viewModel.Pins.FirstOrDefault(p => !p.Equals(tx) && !p.Equals(rx) && !p.Equals(en)));



            // There is one row per key from 0 up to the highest key, so gaps show as Diabed rows.
            // Keys {0, 2} give three rows with row 1 disabled; no groups give no rows.
            int groupCount = CurrentProject.QFID.Groups.Count == 0 ? 0 : CurrentProject.QFID.Groups.Keys.Max() + 1;

            for (int i = 0; i < groupCount; i++)
            {
                GroupViewModel data = new NY7GroupViewModel
                {
                    Label = String.Format("Group {0}", i)
                };

                if (CurrentProject.QFID.Groups.ContainsKey(i))
                {
                    data.Count = CurrentProject.QFID.Groups[i].Tags;
                    data.Mode.Current = CurrentProject.QFID.Groups[i].Mode;
                }
                else
                {
                    data.Mode.Current = QFIDGroupMode.Diabed;
                }

                viewModel.AddGroup(data);
            }

            return viewModel;
        }
    }
}
