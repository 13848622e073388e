/*
 * Opens the batch conversion window with a fresh view model, shown modally and owned by the main
 * form. The command is enabled as soon as the main form exists, with no file needed.
 */
using Quaneno.QSound.Gui;
using Quaneno.QSound.Gui.Dialog;
using System.Windows.Interop;


namespace Quaneno.QSound.Command
{
    internal class MenuCommandBatchConvert : MenuCommand
    {
        public override string Text { get { return "Batch Convert"; } }

        public override bool Enable { get { return FormSingleton.MainForm != null; } }

        public override void Run()
        {
            var model = new BatchConvertWindowViewModel();
            var element = new BatchConvertWindow()
            {
                DataContext = model,
            };

            var result = new WindowInteropHelper(element);
            result.Owner = FormSingleton.MainForm.Handle;

            element.ShowDialog();

        }
    }
}
