/*
 * Shows the revision-history dialog centred over the main window. The dialog is built from an XML
 * string resource and filled from the "HistoryData" byte resource, then shown modally. Drop is
 * disabled for the duration and restored in finally.
 */
using System.IO;
using System.Text;
using System.Windows;
using System.Xml;
using Quaneno.Gui.Wpf;
using Quaneno.BelnoRen.Core;
using Quaneno.BelnoRen.Gui;


using Resources = Quaneno.BelnoRen.Properties.Resources;
using ResourceX = Quaneno.BelnoRen.Core.Properties.Resources;

namespace Quaneno.BelnoRen.Commands
{
	internal class HistoryCommand : ICommands
	{
		public override void Execute(object parameter)
		{
            FormSingleton.MainForm.AllowDrop = false;
            try
            {
                string xmlString = ResourceX.ResourceManager.GetString("GuiResource");
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(new StringReader(xmlString));

                var revisionHistoryWpfV2 = new RevisionHistoryWpf(xmlDocument)
                {
                    Owner = FormSingleton.MainForm,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };

                var data = (byte[])Properties.Resources.ResourceManager.GetObject("HistoryData");
                // Without the history data the method returns without showing the dialog it
                // already built.
                if (data == null) return;

                // Decoding the bytes as UTF-8 and encoding them again replaces any invalid byte
                // sequences with U+FFFD before the dialog reads the stream.
                revisionHistoryWpfV2.LoadHistory(new MemoryStream(Encoding.UTF8.GetBytes(Encoding.UTF8.GetChars(data))));
                revisionHistoryWpfV2.ShowDialog();
            }
            finally
            {
                FormSingleton.MainForm.AllowDrop = true;
            }
        }
	}
}
