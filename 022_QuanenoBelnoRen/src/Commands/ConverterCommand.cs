/*
 * Converts the open source file for the chosen target chip body. It validates the client name and
 * target, then shows that body's mask-option dialog. If the user confirms, Convert runs on a
 * worker thread while the UI thread waits for it. Afterwards the output path is stored in
 * ConvertPath: the given destination, or a path derived from the bin file. When the converter tool
 * is installed, the client name is saved to the registry. The parameter is an optional destination
 * path string.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;
using Quaneno.BelnoRen.Core;
using Quaneno.BelnoRen.Gui;
using Quaneno.Tools;
using Quaneno.Util;
using Quaneno.Windows;
using Resources = Quaneno.BelnoRen.Properties.Resources;
using EnumEx = Quaneno.BelnoRen.Core.EnumEx;

namespace Quaneno.BelnoRen.Commands
{
    internal class ConverterCommand : ICommands
    {
        /// <summary>
        /// Current-user registry subkey holding the last client name; OpenCommand reads the same
        /// value to prefill an empty client.
        /// </summary>
        private const string KEYNAME_NY8CODECONVERTER = "Software\\Quaneno\\NY8 Code Converter";
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(HandleRef hWnd, int nIndex, int dwNewLong);

        public override void Execute(object parameter)
        {
            try
            {
                // This is set inside the try, so the outer finally restores drop after each
                // validation return as well.
                FormSingleton.MainForm.AllowDrop = false;
                var viewModel = (ViewModel)FormSingleton.MainForm.DataContext;
                if (viewModel == null) return;
                viewModel.CodeConverterProject.Messages.Clear();
                // An empty client name stops the run with CODE60004, before any dialog opens.
                if (string.IsNullOrEmpty(viewModel.CodeConverterProject.Client.Value))
                {
                    viewModel.CodeConverterProject.Messages.Add(new MessageInformation(MessageType.Error, ErrorCode.CODE60004));
                    return;
                }
                if (!NyasmClientNameValidator.Validate(viewModel.CodeConverterProject.Client.Value))
                {
                    // The error message is formatted with the string \/=" as its single argument.
                    viewModel.CodeConverterProject.Messages.Add(new MessageInformation(MessageType.Error, ErrorCode.CODE60005, new object[] { "\\/=\"" })); return;
                }
                // A target with no chip body (none chosen, or a recommended body the chip data does
                // not hold) has no option window; the run ends as the conversion ends it then.
                if (viewModel.CodeConverterProject.TargetIcBody == null)
                {
                    viewModel.CodeConverterProject.Messages.Add(new MessageInformation(MessageType.Error, ErrorCode.E0005));
                    return;
                }

                viewModel.CodeConverterProject.Messages.Clear();
                // This informational message stays in the list while the dialog and the conversion
                // run.
                viewModel.CodeConverterProject.Messages.Add(new MessageInformation(MessageType.Information, ErrorCode.CODE60049));
                // The option window is built for the target body and passes the current culture's
                // IETF tag and the converter's ToolId.
                var window = MaskOptionWindowManager.CreateWindow(
                    viewModel.CodeConverterProject.TargetIcBody,
                    new MaskOptionWindowConfig(true, Thread.CurrentThread.CurrentCulture.IetfLanguageTag,
                        null, null, ToolId.CodeConverter),
                        viewModel.UserEngineeringUnlock, false, "", "", false);
                // The title joins the source body, an arrow, the target body's description and the
                // source file path.
                window.Title = EnumEx.Replace(viewModel.IcBody) + " → "
                        + EnumEx.Replace(viewModel.CodeConverterProject.TargetIcBody.Id.GetDescription())
                        + " " + viewModel.CodeConverterProject.FilePath.Value;

                window.Owner = FormSingleton.MainForm;
                window.ShowInTaskbar = false;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                // If the "$this.Icon" resource is missing, the window keeps its default icon.
                var icon = (byte[])Properties.Resources.ResourceManager.GetObject("$this.Icon");
                if (icon != null)
                {
                    var stream = new MemoryStream(icon) { Position = 0 };
                    var source = new BitmapImage();
                    source.BeginInit();
                    source.StreamSource = stream;
                    source.EndInit();
                    window.Icon = source;
                }

                // Null or an empty string means no destination was given; a non-string parameter
                // makes this cast throw.
                var destinationPath = (string)parameter;
                var isdestinationPath = !string.IsNullOrEmpty(destinationPath);

                // The main form stays disabled through the dialog and the conversion; the finally
                // block re-enables and refocuses it even if either throws.
                FormSingleton.MainForm.IsEnabled = false;
                try
                {
                    // ShowDialog returns bool?; null is treated the same as a cancel, which adds
                    // CODE60018.
                    if (window.ShowDialog() ?? false)
                    {
                        // threadRunning is captured by the lambda. The UI thread checks it once a
                        // second, so the code after this block runs only after Convert has
                        // returned.
                        bool threadRunning = true;
                        var systemCultureInfo = Thread.CurrentThread.CurrentCulture;
                        var t = new Thread(() =>
                        {
                            viewModel.CodeConverterProject.Convert(isdestinationPath, destinationPath);
                            threadRunning = false;
                        })
                        {
                            // The worker takes the UI thread's culture, so culture-dependent text
                            // produced during Convert matches the chosen language.
                            CurrentCulture = systemCultureInfo,
                            CurrentUICulture = systemCultureInfo
                        };
                        t.Start();
                        while (threadRunning)
                            Thread.Sleep(1000);
                    }
                    else
                    {
                        viewModel.CodeConverterProject.Messages.Add(new MessageInformation(MessageType.Error, ErrorCode.CODE60018));
                    }
                }
                finally
                {
                    FormSingleton.MainForm.IsEnabled = true;
                    FormSingleton.MainForm.Focus();
                }

                // Without a destination, the expected output is
                // <folder>\<name>-<Replace("NY")>\<name>.<nya extension>, taken from the bin file.
                // For a bin at C:\p\a.bin, folder is C:\p and temp is "a".
                if (!isdestinationPath)
                {
                    var temp = Path.GetFileNameWithoutExtension(viewModel.CodeConverterProject.BinFile.FileName);
                    var folder = Path.GetDirectoryName(viewModel.CodeConverterProject.BinFile.FolderFileName);
                    // Returning here also skips saving the client name to the registry.
                    if (string.IsNullOrEmpty(folder) || string.IsNullOrEmpty(temp)) return;
                    var tempfolder = Path.Combine(folder, temp + "-" + EnumEx.Replace("NY"));
                    var filename = Path.Combine(tempfolder, Path.ChangeExtension(temp, Quaneno.Util.EnumEx.GetFileTypeExtension(FileType.nya)));
                    // ConvertPath changes only when the output file exists, so a cancelled or
                    // failed conversion leaves the previous path in place.
                    if (File.Exists(filename))
                        viewModel.ConvertPath.Value = filename;
                }
                else
                {
                    if (File.Exists(destinationPath))
                        viewModel.ConvertPath.Value = destinationPath;
                }

                // The client is saved only when the converter tool is installed and the name is
                // non-empty.
                if (ToolInfoManager.CheckToolInstalled(ToolId.CodeConverter)
                    && !string.IsNullOrEmpty(viewModel.CodeConverterProject.Client.Value))
                {
                    Quaneno.Windows.Registry.SetValue(
                        RegistryLocation.CurrentUser,
                        KEYNAME_NY8CODECONVERTER, "Client", viewModel.CodeConverterProject.Client.Value);
                }
            }
            finally
            {
                FormSingleton.MainForm.AllowDrop = true;
            }
        }
    }
}
