using System.Diagnostics;
using System.IO;
using Quaneno.QCode.Core.Project;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Service
{
    /// <summary>
    /// Starts the installed tools of the suite from the Tool menu, with the open project's file
    /// when the tool takes one. A tool that is not installed gives message M0050.
    /// </summary>
    public class ExternalToolService
    {
        public void InvokeQMidi(IProject project) => Invoke(ToolId.Q_MIDI, project);

        public void InvokeQWriter(IProject project) => Invoke(ToolId.Q_Writer, project);

        public void InvokeQuickIO() => Invoke(ToolId.Quick_IO, null);

        public void InvokeQVisio() => Invoke(ToolId.Q_Visio, null);

        public void InvokeQTouch(IProject project) => Invoke(ToolId.QTouch, project);

        public void InvokeVixenConverter(IProject project) => Invoke(ToolId.VixenLightsConverter, project);

        /// <summary>
        /// Shows a report in the program the system opens .htm files with.
        /// </summary>
        public void InvokeHtmFile(string path)
        {
            if (File.Exists(path))
            {
                Process.Start(path);
            }
        }

        /// <summary>
        /// Opens a Q-Code file in another Q-Code window.
        /// </summary>
        public void InvokeQCodeByPath(string path)
        {
            Process.Start(System.Reflection.Assembly.GetEntryAssembly().Location, "\"" + path + "\"");
        }

        /// <summary>
        /// The executable of the installed Q-Midi; false when it is not installed.
        /// </summary>
        public bool GetQMidiPath(out string path)
        {
            path = null;
            var info = ToolInfoManager.GetInfo(ToolId.Q_MIDI);
            if (info == null)
            {
                return false;
            }
            path = Path.Combine(info.InstallDir, info.ExecutableName);
            return File.Exists(path);
        }

        static void Invoke(ToolId id, IProject project)
        {
            var tool = ToolInfoManager.GetInfo(id);
            if (tool == null)
            {
                MessageService.Show("M0050", id.GetDescription());
                return;
            }
            if (string.IsNullOrEmpty(project?.FileName))
            {
                tool.Invoke();
            }
            else
            {
                tool.Invoke(new DefaultInvokeParameter(project.FileName));
            }
        }
    }
}
