/*
 * Edits the QFID options and regenerates the QFID section. Run resolves the VID and fills
 * NY7QFIDViewModel from the project's QFID settings. After the dialog, it builds a
 * QFIDCodoGenerator from the dialog's values. Each group that is not disabled gets the mode and
 * tag count from the dialog but its states from the project's saved group with the same index.
 * ReplaceSection writes the result.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Command.QFID;
using Quaneno.QCode.Wpf.View.QFID.VALRATRA;
using Quaneno.QCode.Wpf.ViewModel.QFID.VALRATRA;
using Quaneno.TagGenerator;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NY7QFIDOptionCommand:SectionCommand
    {
        public override void Run()
        {
            int vid = CurrentProject.QFID.VID;
            // A VID of -1 is treated as unset. The VID is then looked up by client name, and 0 is
            // used when the lookup returns null.
            if (-1 == vid)
            {
                VIDInfo info = VIDManager.GetVID(CurrentProject.Options.ClientName);
                vid = info == null ? 0 : info.VID;
            }
            NY7QFIDViewModel model = new NY7QFIDViewModel(CurrentProject.IoPinManager)
            {
                Enabled = CurrentProject.QFID.Enabled,
                Debounce = CurrentProject.QFID.Debounce,
                CarrierFreq = CurrentProject.QFID.CarrierFreq,
                SlowGapEnabled = CurrentProject.QFID.SlowGapEnabled,
                SlowGap = CurrentProject.QFID.SlowGap,
                QFIDGroups = CurrentProject.QFID.Groups,
                Enabled_VIDPID = CurrentProject.QFID.Enabled_VIDPID,
                VID = vid,
                PID = CurrentProject.QFID.PID,
            };
            if (false == ShowDialog<NY7QFIDWindow>(model, true))
                return;

            // VID and PID are written as uppercase hex, for example 255 becomes "FF". Both are
            // null when VID/PID is disabled.
            QFIDCodoGenerator codo = new QFIDCodoGenerator
            {
                Enable = model.Enabled,
                Debounce = model.Debounce,
                CarrierFreq = model.CarrierFreq,
                RX = model.RX,
                EN = model.EN,
                VID = model.Enabled_VIDPID ? model.VID.ToString("X") : null,
                PID = model.Enabled_VIDPID ? model.PID.ToString("X") : null,
            };
            // When slow gap is off, Slow and SlowGap are left at the generator's own values.
            if (model.SlowGapEnabled)
            {
                codo.Slow = model.Slow;
                codo.SlowGap = model.SlowGap;
            }
            // The group index i is the key both into codo.Groups and into the project's groups, so
            // the dialog's group order must match those keys.
            for (int i = 0; i < model.Groups.Count; i++)
            {
                var srcGroup = model.Groups[i];
                if (srcGroup.Mode.Current != QFIDGroupMode.Disable)
                {
                    codo.Groups[i] = new QFIDGroup { Mode = srcGroup.Mode.Current, Tags = srcGroup.Count };
                    // A group that is newly enabled with no saved entry is generated with no
                    // states.
                    if (CurrentProject.QFID.Groups.ContainsKey(i))
                    {
                        foreach (var state in CurrentProject.QFID.Groups[i].State)
                        {
                            codo.Groups[i].AddState(state.Name, state.Pathes);
                        }
                    }
                }
            }
            codo.ReplaceSection();
        }
    }
}
