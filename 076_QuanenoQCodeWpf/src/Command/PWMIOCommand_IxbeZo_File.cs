/*
 * Edits the list of PIO files used by PWM IO and regenerates the whole PWM IO section from the
 * result. Mode, refresh rate, pins and signal assignments are carried over from the project. The
 * file dialog can launch the external PIO editor through OnInvokeTool. PIOFileReader and PIOFile
 * turn an action file's marks into the signal list that the PWM IO signal dialog reads.
 */
using Quaneno.QCode.Wpf.Editor;
using System;
using Quaneno.QCode.Wpf.Command;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Refactor.PWMIO;
using System.Linq;
using Quaneno.Gui.Wpf.Dialog.PWMIO.View.IxbeZo.File;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.File;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    class PWMIOCommand_IxbeZo_File : SectionCommand
    {
        public override void Run()
        {
            VioFileViewModel ViewModel = new VioFileViewModel();
            ViewModel.InvokeToolMethod = OnInvokeTool;
            foreach (var file in CurrentProject.PWMIO.Files)
            {
                ViewModel.Add(file.Label, file.FilePath, false);
            }
            if (!ShowDialog<PioFileWindow>(ViewModel, true))
            {
                return;
            }
            var codegen = new CodeGen_PWMIO();
            // Files come from the dialog's final list, in enumeration order. The section is then
            // replaced directly through LayoutManager, so the frame rate option keys are not
            // cleared here.
            foreach (var file in ViewModel)
            {
                codegen.Files.Add(file.Label, file.FileName);
            }
            CodegenOption(codegen);
            CodegenMulti(codegen);
            CodegenSingle(codegen);
            LayoutManager.ReplaceSection(codegen.Generate());
        }

        private void CodegenOption(CodeGen_PWMIO codegen)
        {
            var option = codegen.Option;
            // Here the mode is written as its enum name, and no frame rates are set.
            option.Mode = CurrentProject.PWMIO.Mode.ToString();
            option.FreshRate = CurrentProject.PWMIO.FreshRate;
        }

        private void CodegenMulti(CodeGen_PWMIO codegen)
        {
            foreach (var pin in CurrentProject.PWMIO.Pins)
            {
                codegen.Multi.Pins.Add(pin.ToString("F"));
            }
            foreach (var group in CurrentProject.PWMIO.Multi)
            {
                var lines = new System.Collections.Generic.List<string>();
                foreach (var signal in group.Signals)
                {
                    lines.Add(signal.ToString());
                }
                // Groups with no signals are left out of the generated section.
                if(lines.Count > 0)
                    codegen.Multi.Add(group.Label, lines);
            }
        }

        private void CodegenSingle(CodeGen_PWMIO codegen)
        {
            foreach (var signal in CurrentProject.PWMIO.Single)
            {
                codegen.Single.Add(signal.Label, signal.Signal.ToString());
            }
        }

        /// <summary>
        /// When no PIO editor tool is registered, message M0050 is shown with the file name.
        /// </summary>
        private void OnInvokeTool(string file)
        {
            var tool = ToolInfoManager.GetInfo(ToolId.PIO_Editor);
            if (tool == null)
            {
                MessageService.Show("M0050", file);
                return;
            }
            Invoke(tool, file);
        }

        private void Invoke(IToolInfo tool, string file)
        {
            // A tool whose version compares lower than (1, 70) is refused with message M0039
            // naming the tool.
            if (tool.Version.CompareTo(1, 70) < 0)
            {
                MessageService.Show("M0039", ToolId.PIO_Editor.GetDescription());
                return;
            }
            var parameter = new DefaultInvokeParameter(file);
            tool.Invoke(parameter);
        }
    }

    class PIOFileReader : Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.File.IPIOFileReader
    {
        /// <summary>
        /// Always hands back a PIOFile through pio, even on failure, but fills its Signals only
        /// when the action file's marks can be read. Callers go by the return value.
        /// </summary>
        public bool Read(string path, out Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.File.IPIOFile pio)
        {
            var file = new Quaneno.QCode.Wpf.Command.PIOFile();
            pio = file;
            System.Collections.Generic.List<string> signals;
            if(Quaneno.QCode.Core.Data.ActionFile.GetMarks(path, out signals))
            {
                file.Signals = signals;
                return true;
            }
            return false;
        }
    }

    class PIOFile : Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.File.IPIOFile
    {
        public System.Collections.Generic.IList<string> Signals { get; set; }
    }
}
