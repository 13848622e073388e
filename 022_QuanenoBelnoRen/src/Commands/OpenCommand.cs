/*
 * Opens a source file into the project and rebuilds the chip-body choices and client name from it.
 * The path comes from a string parameter or from an open-file dialog. After the project's Open
 * succeeds, the file must pass the engineering-unlock check. The view model's IcBodys dictionary
 * is then synced to the bodies the file allows. Files marked IsQuaneno also get a valid target
 * body chosen, or are closed with an error. Drop is off throughout and restored in finally.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Quaneno.Core;
using Quaneno.BelnoRen.Core;
using Quaneno.BelnoRen.Gui;
using Quaneno.Tools;
using Quaneno.Util;
using Quaneno.Windows;
using MessageBox = System.Windows.Forms.MessageBox;
using EnumEx = Quaneno.BelnoRen.Core.EnumEx;

namespace Quaneno.BelnoRen.Commands
{
	internal class OpenCommand : ICommands
	{
		/// <summary>
		/// The same registry subkey that ConverterCommand writes the client name to after a
		/// conversion.
		/// </summary>
		private const string KEYNAME_NY8CODECONVERTER = "Software\\Quaneno\\NY8 Code Converter";

		public override void Execute(object parameter)
		{
            FormSingleton.MainForm.AllowDrop = false;

			try
			{
                ViewModel viewModel;
                viewModel = FormSingleton.MainForm.DataContext as ViewModel;
                if (viewModel == null) { return; }
                String filename = String.Empty;
                // A null, empty or non-string parameter opens the dialog; any non-empty string is
                // used directly as the path.
                if (String.IsNullOrEmpty(parameter as String))
                {
                    var invokerDialog = new InvokerOpenFileDialog
                    {
                        Title = EnumEx.GetLanguage(LabelType.OpenFile),
                        Filter = FilterName
                    };
                    // Cancelling returns with the current project left as it was.
                    if (invokerDialog.Invoke() != DialogResult.OK) return;
                    viewModel.ClearAllObject(); 
                    filename = invokerDialog.InvokeDialog.FileName;
                } 
                else
                {
                    filename = (String)parameter;
                }
                viewModel.ClearAllObject();
                // Item1 reports success, and on failure Item2 is the error code shown in the
                // message list.
                var validResult = viewModel.CodeConverterProject.Open(filename);
                if (!validResult.Item1) {
                    viewModel.CodeConverterProject.Messages.Add(new MessageInformation(MessageType.Error, validResult.Item2));
                    return;
                }
                // A file marked IsQuaneno is refused without the engineering unlock when its chip
                // body has mask ROM disabled. Opening an empty path resets the project.
                if (!viewModel.CodeConverterProject.QuanenoEngineeringUnlock && (viewModel.CodeConverterProject.BinFile?.IsQuaneno ?? false)
                        && !BodyConstantService.GetMaskRomEnable((MaskRomManager.GetBody(viewModel.CodeConverterProject.BinFile.IcBody)).Id))
                {
                    viewModel.CodeConverterProject.Open(String.Empty);
                    viewModel.ClearAllObject();
                    viewModel.CodeConverterProject.Messages.Add(new MessageInformation(MessageType.Error, ErrorCode.CODE60010));
                    return;
                }
                // A file without a config block is still opened; the user only gets warning
                // CODE50032.
                if (viewModel.CodeConverterProject.BinFile != null
                    && !viewModel.CodeConverterProject.BinFile.HasConfig)
                {
                    viewModel.CodeConverterProject.Messages.Add(new MessageInformation(MessageType.Warning, ErrorCode.CODE50032));
                }
                viewModel.MaskRomIdsChange();
                viewModel.CodeConverterProject.FilePath.Value = viewModel.CodeConverterProject.BinFile.FolderFileName;
                // A bin read error is shown in a message box, and the body list is reduced to a
                // single empty entry.
                if (viewModel.CodeConverterProject.BinFile.ErrorCode != Bin.Core.BinBufferErrorCode.NO_ERROR)
                {
                    MessageBox.Show(MessageTypeWords.GetMessage(viewModel.CodeConverterProject.BinFile.ErrorCode),
                        EnumEx.GetLanguage(LabelType.Error), MessageBoxButtons.OK);
                    // The empty key is kept, or added if absent, and every other key is removed.
                    // For example, keys {"A","B"} end as {""}.
                    var removeBodys = viewModel.IcBodys.Keys.ToList(); ;
                    if (!(removeBodys.IndexOf(String.Empty) == -1))
                        removeBodys.Remove(String.Empty);
                    else
                        viewModel.IcBodys.Add(String.Empty, String.Empty);
                    foreach (var body in removeBodys)
                        viewModel.IcBodys.Remove(body);
                    viewModel.IcBody = String.Empty;
                }
                else
                {
                    // removeBodys starts as every current key; each wanted body is struck from it
                    // or added, and the leftovers are removed. For example, keys {A,B} with file
                    // bodies [B,C] give: B kept, C added, A removed, so the result is {B,C}.
                    var removeBodys = viewModel.IcBodys.Keys.ToList();

                    // A file that does not let the user choose a body keeps only its own IcBody,
                    // added with its display text if missing.
                    if (!viewModel.CodeConverterProject.BinFile.SelectBody)
                    {
                        if (!(removeBodys.IndexOf(viewModel.CodeConverterProject.BinFile.IcBody) == -1))
                            removeBodys.Remove(viewModel.CodeConverterProject.BinFile.IcBody);
                        else
                            viewModel.IcBodys.Add(viewModel.CodeConverterProject.BinFile.IcBody,
                                EnumEx.Replace(viewModel.CodeConverterProject.BinFile.IcBody));
                        foreach (var body in removeBodys)
                            viewModel.IcBodys.Remove(body);
                    }
                    else
                    {
                        foreach (var body in viewModel.CodeConverterProject.BinFile.IcBodys)
                        {
                            if (!(removeBodys.IndexOf(body) == -1))
                                removeBodys.Remove(body);
                            else
                                viewModel.IcBodys.Add(body, EnumEx.Replace(body));
                        }
                    }
                    foreach (var body in removeBodys)
                        viewModel.IcBodys.Remove(body);
                    // The dictionary is sorted only when it has more than one entry and the file
                    // supplies a comparer.
                    if (viewModel.IcBodys.Count > 1 && viewModel.CodeConverterProject.BinFile.BodyComparer != null)
                        viewModel.IcBodys.Sort(viewModel.CodeConverterProject.BinFile.BodyComparer);
                    // IcBody is assigned after the dictionary holds that key, so the selection has
                    // a matching entry.
                    viewModel.IcBody = viewModel.CodeConverterProject.BinFile.IcBody;
                    viewModel.CodeConverterProject.Client.Value = viewModel.CodeConverterProject.BinFile.Client;
                    // An empty client from the file falls back to the value saved in the registry,
                    // but only when the converter tool is installed.
                    if (string.IsNullOrEmpty(viewModel.CodeConverterProject.Client.Value) && ToolInfoManager.CheckToolInstalled(ToolId.CodeConverter))
                    {
                        var clietValue = (string)Quaneno.Windows.Registry.GetValue(
                            RegistryLocation.CurrentUser,
                            KEYNAME_NY8CODECONVERTER, "Client");
                        if (!string.IsNullOrEmpty(clietValue))
                            viewModel.CodeConverterProject.Client.Value = clietValue;
                    }
                }


                // The file's recommended IC is validated first. If it fails, the first MaskRomIds
                // entry that passes becomes the target. If none passes, the -1 sentinel stays, and
                // the project is reset with CODE60010.
                if (viewModel.CodeConverterProject.BinFile?.IsQuaneno ?? false)
                {
                    var target = new TargetIcBodyRule
                    {
                        ViewModelWrapper = new ViewModelWrapper { ViewModel = viewModel }
                    };
                    var validationResult = target.Validate(viewModel.CodeConverterProject.BinFile.RecommendedIc, System.Threading.Thread.CurrentThread.CurrentUICulture);
                    if (!validationResult.IsValid)
                    {
                        var maskRomId = (MaskRomId)(-1);
                        foreach (var item in viewModel.MaskRomIds)
                        {
                            validationResult = target.Validate(item.Key, System.Threading.Thread.CurrentThread.CurrentUICulture);
                            if (validationResult.IsValid)
                            {
                                maskRomId = item.Key;
                                break;
                            }
                        }
                        // Clearing here also removes any CODE50032 warning added above.
                        viewModel.CodeConverterProject.Messages.Clear();
                        if ((int)maskRomId == -1) { 
                            viewModel.CodeConverterProject.Open(String.Empty);
                            viewModel.ClearAllObject();
                            viewModel.CodeConverterProject.Messages.Add(new MessageInformation(MessageType.Error, ErrorCode.CODE60010));
                            return;
                        }
                        viewModel.TargetIcBody = maskRomId;
                    }
                }
            }
            finally
            {
                FormSingleton.MainForm.AllowDrop = true;
            }
        }

        /// <summary>
        /// For the FileTpye values the result is
        /// "&lt;Convert&gt;(*.bin;*.cds;*.ftc;*.hex;*.s19)|*.bin;*.cds;*.ftc;*.hex;*.s19|". Each
        /// type's FileWords.FileName text then follows with a "|", and the string ends with
        /// "&lt;AllFiles&gt; (*.*)|*.*".
        /// </summary>
        private static string FilterName
		{
			get
			{
				string filter = EnumEx.GetLanguage(LabelType.Convert) + "(";
				AllFileName(ref filter);
				filter += ")|";
				AllFileName(ref filter);
				filter += "|";
				filter = Enum.GetValues(typeof(FileTpye)).Cast<FileTpye>().Aggregate(filter, (current, type) => current + (FileWords.FileName(type) + "|"));
                filter = filter + EnumEx.GetLanguage(LabelType.AllFiles) + " (*.*)|*.*";
				return filter;
			}
		}

		private static void AllFileName(ref string outstrng)
		{
			foreach (FileTpye type in Enum.GetValues(typeof(FileTpye)))
			{
				// The leading ";" is skipped only for BIN, so BIN must stay the first FileTpye
				// value or the pattern list starts wrong.
				if (type != FileTpye.BIN) { outstrng += ";"; }
				outstrng = outstrng + "*." + type.ToString().ToLower();
			}
		}
	}
}
