/*
 * Gets a tag output folder and an optional VID/PID choice from a dialog, then writes tag files for
 * each enabled QFID group on a background thread while a modal "Generating" window holds the UI.
 * Run fills the dialog from the project, saves the chosen folder, and starts the worker. It then
 * blocks in ShowDialog until the worker closes that window through the dispatcher. GenerateTag
 * produces one output per enabled group and at most one schematic output per schematic mode in
 * use.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.TagGenerator;
using Quaneno.QCode.Wpf.View.TagGenerator;
using System;
using System.Threading;
using System.Windows;
using Quaneno.TagGenerator;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NX1TagGenerateCommand : SectionCommand
    {
        public override void Run()
        {
            // With VID/PID disabled, the VID field shows 0, and both IDs appear as uppercase hex,
            // so a value of 1234 shows as 4D2.
            var vid = CurrentProject!.QFID.Enabled_VIDPID ? CurrentProject.QFID.VID : 0;
            var vm = new TagGeneratorViewModel()
            {
                Location = ApplicationSetting.QFIDTagDirectory,
                Enabled_VIDPID = CurrentProject.QFID.Enabled_VIDPID,
                PID = CurrentProject.QFID.PID.ToString("X"),
                VID =vid.ToString("X")
            };
            if (!ShowDialog<TagGeneratorWindow>(vm, true))
            {
                return;
            }
            ApplicationSetting.QFIDTagDirectory = vm.Location;
            var dialog = new TextWindow
            {
                DisplayText = "Generating...."
            };
            Exception? error = null;
            // The worker sets error only before it closes the window, and the UI thread reads
            // error only after ShowDialog returns, so the check below sees the final value.
            new Thread(new ThreadStart(() =>
            {
                try
                {
                    GenerateTag(vm);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    // The window must be closed on the UI thread that owns it, and doing this in
                    // finally ends the modal wait whether or not generation failed.
                    Application.Current.Dispatcher.Invoke(dialog.Close);
                }
            })).Start();
            dialog.ShowDialog();
            // Shown after the worker ends; if generation threw on the worker thread, its message is shown instead.
            if (error != null)
            {
                MessageBox.Show(error.Message);
            }
            else
            {
                MessageService.Show("M0052");
            }
            LayoutManager.Focus();
        }

        private void GenerateTag(TagGeneratorViewModel vm)
        {
            bool reqQcode1 = false;
            bool reqQcode2 = false;
            var generator = new TagGeneratorService(vm.Location!);
            // Groups in Disable mode produce nothing, and each group's key is passed to the
            // generator together with its tags.
            foreach (var item in CurrentProject!.QFID.Groups)
            {
                if(item.Value.Mode != QFIDGroupMode.Disable)
                {
                    if (vm.Enabled_VIDPID)
                    {
                        generator.Generator((ushort)CurrentProject.QFID.PID, (ushort)CurrentProject.QFID.VID, item.Key, item.Value.Tags);
                    }
                    else
                    {
                        generator.Generator(item.Key, item.Value.Tags);
                    }

                    if (item.Value.Mode == QFIDGroupMode.Schematic1)
                    {
                        reqQcode1 = true;
                    }
                    if (item.Value.Mode == QFIDGroupMode.Schematic2)
                    {
                        reqQcode2 = true;
                    }
                }
            }
            // A schematic is generated once per mode even when several groups use that mode; true
            // selects the first schematic and false the second.
            if (reqQcode1)
            {
                if (vm.Enabled_VIDPID)
                {
                    generator.GreneratorSchematic((ushort)CurrentProject.QFID.PID, (ushort)CurrentProject.QFID.VID, true);
                }
                else
                {
                    generator.GreneratorSchematic(true);
                }
            }
            if (reqQcode2)
            {
                if (vm.Enabled_VIDPID)
                {
                    generator.GreneratorSchematic((ushort)CurrentProject.QFID.PID, (ushort)CurrentProject.QFID.VID, false);
                }
                else
                {
                    generator.GreneratorSchematic(false);
                }
            }
        }
    }
}
