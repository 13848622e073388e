/*
 * Handles missing referenced files for NY6 projects while an SFF XML document is read, and
 * supplies the cursor and message-box hooks. The tone file is resolved here against
 * Project.ToneFile with the same No, Cancel and dialog outcomes as the NX1 helper. Voice, action
 * and user-defined sections are forwarded to this helper's own ProjectHelper_Action. Every handler
 * sets OnlySave afterwards, and the saved cursor lives in that Action instance, so SaveMouse must
 * run before LoadMouse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Windows;

using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;


namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Overrides fewer section hooks than the NX1 helper: only tone, voice, action and user-defined
    /// files are handled here.
    /// </summary>
    class NY6_ProjectHelper : NY6_Base_ProjectHelper
    {
        protected ProjectHelper_Action Action { get; } = new ProjectHelper_Action();

        public NY6_ProjectHelper(SpiEncoderProject project) : base(project) { }

        /// <summary>
        /// SFFファイル読み込み時にセクション情報が見つからなかった際のアクションを設定する
        /// </summary>
        protected override void ToneErrorAction(XmlDocument xmlDocument, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            // A result of 7 (No) clears the tone selection and 2 (Cancel) keeps filePath as a
            // virtual path. Any other number, including Yes or one matching no MessageBoxResult,
            // opens the dialog.
            var type = Enum.GetValues(typeof(MessageBoxResult)).OfType<MessageBoxResult>().FirstOrDefault(message => (Int32)message == result);
            if (type == MessageBoxResult.No)
            {
                isSetNewData = true;
                // The empty key is added only when absent; it is then selected and the list is
                // re-sorted.
                if (!Project.ToneFile.List.ContainsKey(""))
                {
                    Project.ToneFile.List.Add("", new BaseOption<ToneFileInfo>(new ToneFileInfo(""), true));
                }
                ((BaseOption<string>)Project.ToneFile).Value = "";
                Project.ToneFile.Sort();
                OnlySave = true;
            }
            else if (type == MessageBoxResult.Cancel)
            {
                isSetNewData = true;
                Project.ToneFile.IsVirtualPath = true;
                // Removing the empty entry first lets the kept filePath take its place; an empty
                // filePath simply adds the empty entry back.
                if (Project.ToneFile.List.ContainsKey(""))
                {
                    Project.ToneFile.List.Remove("");
                }
                if (!Project.ToneFile.List.ContainsKey(filePath))
                {
                    Project.ToneFile.List.Add(filePath, new BaseOption<ToneFileInfo>(new ToneFileInfo(filePath), true));
                }
                ((BaseOption<string>)Project.ToneFile).Value = filePath;
                Project.ToneFile.Sort();
                OnlySave = true;
            }
            else
            {
                var dialog = Settings.QMidiDatabaseFileDialog;
                // The start folder is filePath's directory, or pathName's when filePath is empty.
                // Otherwise it is the XML document's own folder from BaseURI, and failing that the
                // dialog's previous folder.
                if (Directory.Exists(Path.GetDirectoryName(filePath != "" ? filePath : pathName)))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(filePath != "" ? filePath : pathName);
                }
                else if (Directory.Exists(Path.GetDirectoryName(new Uri(xmlDocument.BaseURI).LocalPath)))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(new Uri(xmlDocument.BaseURI).LocalPath);
                }
                dialog.FileName = Path.GetFileName(filePath != "" ? filePath : pathName);
                // A cancelled dialog or a chosen file that does not exist ends in the same empty
                // selection as No.
                if (dialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK || !File.Exists(dialog.InvokeDialog.FileName))
                {
                    isSetNewData = true;
                    if (!Project.ToneFile.List.ContainsKey(""))
                    {
                        Project.ToneFile.List.Add("", new BaseOption<ToneFileInfo>(new ToneFileInfo(""), true));
                    }
                    ((BaseOption<string>)Project.ToneFile).Value = "";
                    Project.ToneFile.Sort();
                }
                else
                {
                    // A successful pick only returns the new path through filePath, leaving
                    // ToneFile and isSetNewData as they were.
                    filePath = dialog.InvokeDialog.FileName;
                }
                // OnlySave is set in all three branches, including a successful pick.
                OnlySave = true;
            }
        }

        /// <summary>
        /// SFFファイル読み込み時にセクション情報が見つからなかった際のアクションを設定する
        /// </summary>
        protected override void VoiceSectionErrorAction(XmlDocument xmlDocument, Voice_Section section, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            Action.VoiceSectionErrorAction(xmlDocument, section, result, ref filePath, ref pathName, ref isSetNewData);
            OnlySave = true;
        }

        /// <summary>
        /// SFFファイル読み込み時にセクション情報が見つからなかった際のアクションを設定する
        /// </summary>
        protected override void ActionSectionErrorAction(XmlDocument xmlDocument, ActionSource actionSource, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            Action.ActionSectionErrorAction(xmlDocument, actionSource, result, ref filePath, ref pathName, ref isSetNewData);
            OnlySave = true;
        }

        /// <summary>
        /// SFFファイル読み込み時にセクション情報が見つからなかった際のアクションを設定する
        /// </summary>
        protected override void UserDefinedSectionErrorAction(XmlDocument xmlDocument, Abstract_UserDefined_Section<UserDefined_Section> section, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            // User-defined sections go through the generic handler with T set to
            // UserDefined_Section.
            Action.NormalUserDefinedSectionErrorAction(xmlDocument, section, result, ref filePath, ref pathName, ref isSetNewData);
            OnlySave = true;
        }

        protected override void SaveMouse() => Action.SaveMouse();

        protected override void MouseWait() => Action.MouseWait();

        /// <summary>
        /// Puts back the cursor that SaveMouse stored in this helper's Action.
        /// </summary>
        protected override void LoadMouse() => Action.LoadMouse();

        protected override Boolean YesNoMessageBoxShow(ErrorCode type, params Object[] parameter) => Action.MessageBoxYesNoShow(type, parameter) == MessageBoxResult.Yes;

        protected override void MessageBoxShow(ErrorCode type, params Object[] parameter) => Action.MessageBoxShow(type, parameter);

        protected override Boolean MessageBoxShow(ErrorCode[] types, params Object[] parameter) => Action.MessageBoxShow(types, parameter) == MessageBoxResult.Yes;

        /// <summary>
        /// Returns the choice from a Yes/No/Cancel box as a raw MessageBoxResult number, the same
        /// encoding the handlers above decode.
        /// </summary>
        protected override Int32 ErrorMessageBoxShow(String text) => (Int32)Action.ErrorMessageBoxShow(text);
    }
}
