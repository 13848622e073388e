/*
 * Generates QFID tag files for a single group on a background thread while a modal "Generating"
 * window holds the UI, after a dialog picks the output folder and whether VID/PID are used. The
 * worker records any exception and closes the window through the dispatcher. Run then shows either
 * the error message or a success message and returns focus to the editor.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.TagGenerator;
using Quaneno.QCode.Wpf.View.TagGenerator;
using System.Threading;
using System.Windows;
using Quaneno.TagGenerator;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NY7TagGenerateCommand : SectionCommand
    {
        public override void Run()
        {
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
            System.Exception? error = null;
            new Thread(new ThreadStart(() =>
            {
                try
                {
                    var g = new TagGeneratorService(vm.Location!);
                    if (vm.Enabled_VIDPID)
                    {
                        // Only the group under key 0 is used, and the project's PID and VID are
                        // cast to ushort for the generator.
                        g.Generator((ushort)CurrentProject.QFID.PID, (ushort)CurrentProject.QFID.VID, CurrentProject.QFID.Groups[0].Tags);
                        // A schematic is always written here: true selects the first schematic,
                        // and any other mode of group 0, Disable included, selects the second.
                        g.GreneratorSchematic((ushort)CurrentProject.QFID.PID, (ushort)CurrentProject.QFID.VID, CurrentProject.QFID.Groups[0].Mode == Core.QFIDGroupMode.Schematic1);
                    }
                    else
                    {
                        g.Generator(CurrentProject.QFID.Groups[0].Tags);
                        g.GreneratorSchematic(CurrentProject.QFID.Groups[0].Mode == Core.QFIDGroupMode.Schematic1);
                    }
                }
                catch (System.Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    // Close runs on the UI thread inside finally, so the modal ShowDialog below
                    // always returns.
                    Application.Current.Dispatcher.Invoke(dialog.Close);
                }
            })).Start();
            dialog.ShowDialog();
            if (error != null)
            {
                System.Windows.MessageBox.Show(error.Message);
            }
            else
            {
                MessageService.Show("M0052");
            }
            LayoutManager.Focus();
        }
    }
}
