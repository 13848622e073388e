/*
 * Handles missing referenced files for NX1 projects while an SFF XML document is read, and
 * supplies the cursor and message-box hooks. Each *ErrorAction override gets a numeric result,
 * turns it into a MessageBoxResult and picks one of three outcomes. No clears the path, Cancel
 * keeps the missing path marked as virtual, and any other value opens a file dialog so the user
 * can find the file. The tone file is resolved in this class against Project.ToneFile's list,
 * while every section kind is forwarded to a ProjectHelper_Action that edits the section object.
 * filePath and isSetNewData are ref parameters so the outcome reaches the caller, and OnlySave is
 * set after every outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Windows.Input;
using System.Windows;

using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

using Quaneno.SpiEncoder.Core.NX1;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Overrides the NX1 base helper's missing-file, cursor and message-box hooks; its only state
    /// of its own is the Action instance.
    /// </summary>
    class NX1_ProjectHelper : NX1_Base_ProjectHelper
    {
        /// <summary>
        /// Created with the helper and never replaced, so SaveMouse, MouseWait and LoadMouse always
        /// use the same stored cursor.
        /// </summary>
        protected ProjectHelper_Action Action { get; } = new ProjectHelper_Action();

        /// <summary>
        /// Only passes the project on; the Project used below is inherited from the base helper.
        /// </summary>
        public NX1_ProjectHelper(SpiEncoderProject project) : base(project) { }

        /// <summary>
        /// SFFファイル読み込み時にセクション情報が見つからなかった際のアクションを設定する
        /// </summary>
        protected override void ToneErrorAction(XmlDocument xmlDocument, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            // Finds the MessageBoxResult whose numeric value equals result. With WPF's values, 7
            // (No) takes the first branch and 2 (Cancel) the second. 6 (Yes), or a number such as
            // 99 that matches nothing and so yields the default None, goes to the dialog branch.
            var type = Enum.GetValues(typeof(MessageBoxResult)).OfType<MessageBoxResult>().FirstOrDefault(message => (Int32)message == result);
            if (type == MessageBoxResult.No)
            {
                isSetNewData = true;
                // The empty-key entry is added only when it is absent, so it appears at most once
                // in the list.
                if (!Project.ToneFile.List.ContainsKey(""))
                {
                    Project.ToneFile.List.Add("", new BaseOption<ToneFileInfo>(new ToneFileInfo(""), true));
                }
                ((BaseOption<string>)Project.ToneFile).Value = "";
                Project.ToneFile.Sort();
                // OnlySave is set in all three branches, including after a successful pick in the
                // dialog branch.
                OnlySave = true;
            }
            else if (type == MessageBoxResult.Cancel)
            {
                // Cancel keeps the missing path: ToneFile is flagged as a virtual path and
                // filePath becomes the selected entry.
                isSetNewData = true;
                Project.ToneFile.IsVirtualPath = true;
                // The empty entry is removed before filePath is added. If filePath is itself
                // empty, the Add below puts the empty entry straight back, leaving one empty entry
                // selected.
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
                // Any other result, including Yes and an unmatched code, lets the user look for
                // the tone database. Unlike the section handlers, this branch leaves the dialog's
                // Multiselect setting as it is.
                var dialog = Settings.QMidiDatabaseFileDialog;
                // The start folder is the directory of filePath, or of pathName when filePath is
                // empty. For example, filePath "" and pathName "C:\data\tone.db" give "C:\data".
                // If that folder does not exist, the XML document's own folder from BaseURI is
                // used, and failing that the dialog keeps its previous folder.
                if (Directory.Exists(Path.GetDirectoryName(filePath != "" ? filePath : pathName)))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(filePath != "" ? filePath : pathName);
                }
                else if (Directory.Exists(Path.GetDirectoryName(new Uri(xmlDocument.BaseURI).LocalPath)))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(new Uri(xmlDocument.BaseURI).LocalPath);
                }
                // The suggested file name uses the same filePath-or-pathName choice, so the dialog
                // opens on the name that could not be found.
                dialog.FileName = Path.GetFileName(filePath != "" ? filePath : pathName);
                // A cancelled dialog and a chosen file that does not exist are treated alike: both
                // fall back to the same empty selection as the No branch.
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
                    // On success only filePath is rewritten through ref; ToneFile's list is not
                    // touched here and isSetNewData keeps the value the caller passed in.
                    filePath = dialog.InvokeDialog.FileName;
                }
                OnlySave = true;
            }
        }

        /// <summary>
        /// SFFファイル読み込み時にセクション情報が見つからなかった際のアクションを設定する
        /// </summary>
        protected override void UserDefinedSectionErrorAction(System.Xml.XmlDocument xmlDocument, Abstract_UserDefined_Section<UserDefined_Section> section, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            // User-defined, LED string and reserved sections share the generic handler, which
            // takes the section typed as Abstract_UserDefined_Section<T>.
            Action.NormalUserDefinedSectionErrorAction(xmlDocument, section, result, ref filePath, ref pathName, ref isSetNewData);
            OnlySave = true;
        }

        /// <summary>
        /// SFFファイル読み込み時にセクション情報が見つからなかった際のアクションを設定する
        /// </summary>
        protected override void CyberonVoiceRecognitionSectionErrorAction(XmlDocument xmlDocument, CyberonVoiceRecognition_Section section, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            // Each section override only forwards to Action and then sets OnlySave, so OnlySave
            // ends up true whatever the user chose.
            Action.CyberonVoiceRecognitionSectionErrorAction(xmlDocument, section, result, ref filePath, ref pathName, ref isSetNewData);
            OnlySave = true;
        }

        /// <summary>
        /// SFFファイル読み込み時にセクション情報が見つからなかった際のアクションを設定する
        /// </summary>
        protected override void ActionSectionErrorAction(XmlDocument xmlDocument, ActionSource actionSource, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            // In the forwarded handler, ActionSource objects get the action-file dialog rather
            // than the user-defined one.
            Action.ActionSectionErrorAction(xmlDocument, actionSource, result, ref filePath, ref pathName, ref isSetNewData);
            OnlySave = true;
        }

        /// <summary>
        /// SFFファイル読み込み時にセクション情報が見つからなかった際のアクションを設定する
        /// </summary>
        protected override void VoiceSectionErrorAction(XmlDocument xmlDocument, Voice_Section section, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            // The forwarded voice handler writes the section's Path as a plain string, not through
            // Path.Value.
            Action.VoiceSectionErrorAction(xmlDocument, section, result, ref filePath, ref pathName, ref isSetNewData);
            OnlySave = true;
        }

        /// <summary>
        /// LED string sections reuse the generic user-defined handler with T set to
        /// LEDString_Section.
        /// </summary>
        protected override void LEDStringSectionErrorAction(XmlDocument xmlDocument, Abstract_UserDefined_Section<LEDString_Section> section, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            Action.NormalUserDefinedSectionErrorAction(xmlDocument, section, result, ref filePath, ref pathName, ref isSetNewData);
            OnlySave = true;
        }

        /// <summary>
        /// LED strip sections have their own handler in Action, which still browses with the
        /// user-defined file dialog.
        /// </summary>
        protected override void LEDStripSectionErrorAction(XmlDocument xmlDocument, LEDStrip_Section section, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            Action.LEDStripSectionErrorAction(xmlDocument, section, result, ref filePath, ref pathName, ref isSetNewData);
            OnlySave = true;
        }

        /// <summary>
        /// Reserved sections go through the same generic handler, with T set to Reserved_Section.
        /// </summary>
        protected override void ReservedSectionErrorAction(XmlDocument xmlDocument, Abstract_UserDefined_Section<Reserved_Section> section, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            Action.NormalUserDefinedSectionErrorAction(xmlDocument, section, result, ref filePath, ref pathName, ref isSetNewData);
            OnlySave = true;
        }

        /// <summary>
        /// Stores the current override cursor; it must run before MouseWait for LoadMouse to
        /// restore the right cursor.
        /// </summary>
        protected override void SaveMouse() => Action.SaveMouse();

        protected override void MouseWait() => Action.MouseWait();

        /// <summary>
        /// Restores whatever SaveMouse stored. Without an earlier SaveMouse, this assigns null and
        /// so clears the override.
        /// </summary>
        protected override void LoadMouse() => Action.LoadMouse();

        /// <summary>
        /// True only for Yes; No, or any other result, gives false.
        /// </summary>
        protected override Boolean YesNoMessageBoxShow(ErrorCode type, params Object[] parameter) => Action.MessageBoxYesNoShow(type, parameter) == MessageBoxResult.Yes;

        protected override void MessageBoxShow(ErrorCode type, params Object[] parameter) => Action.MessageBoxShow(type, parameter);

        /// <summary>
        /// Shows several error codes in one Yes/No box and returns true only for Yes.
        /// </summary>
        protected override Boolean MessageBoxShow(ErrorCode[] types, params Object[] parameter) => Action.MessageBoxShow(types, parameter) == MessageBoxResult.Yes;

        /// <summary>
        /// Returns the raw numeric MessageBoxResult of a Yes/No/Cancel box, which is the same
        /// encoding the *ErrorAction methods decode from their result argument.
        /// </summary>
        protected override Int32 ErrorMessageBoxShow(String text) => (Int32)Action.ErrorMessageBoxShow(text);
    }

    /// <summary>
    /// Dialog and cursor logic shared by the NX1, NY6 and VALRATRA helpers, so each helper keeps its own
    /// saved cursor.
    /// </summary>
    class ProjectHelper_Action
    {

        /// <summary>
        /// Holds the cursor captured by SaveMouse; it stays null until SaveMouse is first called.
        /// </summary>
        protected Cursor MouseOverrideCursor { get; private set; }

        internal void SaveMouse() => MouseOverrideCursor = Mouse.OverrideCursor;

        /// <summary>
        /// Sets the wait cursor without saving the current one, so the previous override is lost
        /// unless SaveMouse ran first.
        /// </summary>
        internal void MouseWait() => Mouse.OverrideCursor = Cursors.Wait;

        internal void LoadMouse() => Mouse.OverrideCursor = MouseOverrideCursor;

        /// <summary>
        /// Follows the same three-way decision as the tone handler but edits only the
        /// Voice_Section. No clears its Path, Cancel marks it virtual and keeps filePath, and the
        /// dialog branch looks for a voice file.
        /// </summary>
        internal void VoiceSectionErrorAction(XmlDocument xmlDocument, Voice_Section section, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            var type = Enum.GetValues(typeof(MessageBoxResult)).OfType<MessageBoxResult>().FirstOrDefault(message => (Int32)message == result);
            if (type == MessageBoxResult.No)
            {
                isSetNewData = true;
                // Path is assigned as a plain string here, while the other section kinds are set
                // through Path.Value.
                section.Path = "";
            }
            else if (type == MessageBoxResult.Cancel)
            {
                isSetNewData = true;
                section.IsVirtualPath = true;
                section.Path = filePath;
            }
            else
            {
                var dialog = Settings.VoiceFileDialog;
                // Multiselect is turned off so that InvokeDialog.FileName holds the single chosen
                // file.
                dialog.Multiselect = false;
                if (Directory.Exists(Path.GetDirectoryName(filePath != "" ? filePath : pathName)))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(filePath != "" ? filePath : pathName);
                }
                else if (Directory.Exists(Path.GetDirectoryName(new Uri(xmlDocument.BaseURI).LocalPath)))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(new Uri(xmlDocument.BaseURI).LocalPath);
                }
                dialog.FileName = Path.GetFileName(filePath != "" ? filePath : pathName);
                // A cancelled dialog or a chosen file that does not exist clears the path, just as
                // No does.
                if (dialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK || !File.Exists(dialog.InvokeDialog.FileName))
                {
                    isSetNewData = true;
                    section.Path = "";
                }
                else
                {
                    // On success only filePath changes; the section's Path keeps its old value
                    // here and isSetNewData keeps what the caller passed in.
                    filePath = dialog.InvokeDialog.FileName;
                }
            }
        }


        /// <summary>
        /// SFFファイル読み込み時にセクション情報が見つからなかった際のアクションを設定する
        /// </summary>
        internal void CyberonVoiceRecognitionSectionErrorAction(XmlDocument xmlDocument, CyberonVoiceRecognition_Section section, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            // Decodes result as the tone handler does: 7 is No, 2 is Cancel, and any other value
            // shows the dialog.
            var type = Enum.GetValues(typeof(MessageBoxResult)).OfType<MessageBoxResult>().FirstOrDefault(message => (Int32)message == result);
            if (type == MessageBoxResult.No)
            {
                isSetNewData = true;
                section.Path.Value = "";
            }
            else if (type == MessageBoxResult.Cancel)
            {
                isSetNewData = true;
                section.IsVirtualPath = true;
                // The virtual-path flag, together with the unresolved filePath, keeps the
                // reference as it was read.
                section.Path.Value = filePath;
            }
            else
            {
                // Cyberon sections browse with the user-defined file dialog, not a dialog of their
                // own.
                var dialog = Settings.UserDefinedFileDialog;
                dialog.Multiselect = false;
                if (Directory.Exists(Path.GetDirectoryName(filePath != "" ? filePath : pathName)))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(filePath != "" ? filePath : pathName);
                }
                else if (Directory.Exists(Path.GetDirectoryName(new Uri(xmlDocument.BaseURI).LocalPath)))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(new Uri(xmlDocument.BaseURI).LocalPath);
                }
                dialog.FileName = Path.GetFileName(filePath != "" ? filePath : pathName);
                if (dialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK || !File.Exists(dialog.InvokeDialog.FileName))
                {
                    isSetNewData = true;
                    section.Path.Value = "";
                }
                else
                {
                    filePath = dialog.InvokeDialog.FileName;
                }
            }
        }

        /// <summary>
        /// SFFファイル読み込み時にセクション情報が見つからなかった際のアクションを設定する
        /// </summary>
        internal void ActionSectionErrorAction(XmlDocument xmlDocument, ActionSource actionSource, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            // Works on the ActionSource rather than on a section, with the same No, Cancel and
            // dialog outcomes.
            var type = Enum.GetValues(typeof(MessageBoxResult)).OfType<MessageBoxResult>().FirstOrDefault(message => (Int32)message == result);
            if (type == MessageBoxResult.No)
            {
                isSetNewData = true;
                actionSource.Path.Value = "";
            }
            else if (type == MessageBoxResult.Cancel)
            {
                isSetNewData = true;
                actionSource.IsVirtualPath = true;
                actionSource.Path.Value = filePath;
            }
            else
            {
                // Action sources use the action-file dialog; the choice of folder and file name
                // matches the other handlers.
                var dialog = Settings.ActionFileDialog;
                dialog.Multiselect = false;
                if (Directory.Exists(Path.GetDirectoryName(filePath != "" ? filePath : pathName)))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(filePath != "" ? filePath : pathName);
                }
                else if (Directory.Exists(Path.GetDirectoryName(new Uri(xmlDocument.BaseURI).LocalPath)))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(new Uri(xmlDocument.BaseURI).LocalPath);
                }
                dialog.FileName = Path.GetFileName(filePath != "" ? filePath : pathName);
                if (dialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK || !File.Exists(dialog.InvokeDialog.FileName))
                {
                    isSetNewData = true;
                    actionSource.Path.Value = "";
                }
                else
                {
                    filePath = dialog.InvokeDialog.FileName;
                }
            }
        }

        /// <summary>
        /// Applies the same logic as the Cyberon handler to an LEDStrip_Section, including the
        /// user-defined file dialog.
        /// </summary>
        internal void LEDStripSectionErrorAction(XmlDocument xmlDocument, LEDStrip_Section section, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            var type = Enum.GetValues(typeof(MessageBoxResult)).OfType<MessageBoxResult>().FirstOrDefault(message => (Int32)message == result);
            if (type == MessageBoxResult.No)
            {
                isSetNewData = true;
                section.Path.Value = "";
            }
            else if (type == MessageBoxResult.Cancel)
            {
                isSetNewData = true;
                section.IsVirtualPath = true;
                section.Path.Value = filePath;
            }
            else
            {
                var dialog = Settings.UserDefinedFileDialog;
                dialog.Multiselect = false;
                if (Directory.Exists(Path.GetDirectoryName(filePath != "" ? filePath : pathName)))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(filePath != "" ? filePath : pathName);
                }
                else if (Directory.Exists(Path.GetDirectoryName(new Uri(xmlDocument.BaseURI).LocalPath)))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(new Uri(xmlDocument.BaseURI).LocalPath);
                }
                dialog.FileName = Path.GetFileName(filePath != "" ? filePath : pathName);
                if (dialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK || !File.Exists(dialog.InvokeDialog.FileName))
                {
                    isSetNewData = true;
                    section.Path.Value = "";
                }
                else
                {
                    filePath = dialog.InvokeDialog.FileName;
                }
            }
        }


        /// <summary>
        /// SFFファイル読み込み時にセクション情報が見つからなかった際のアクションを設定する
        /// </summary>
        internal void NormalUserDefinedSectionErrorAction<T>(XmlDocument xmlDocument, Abstract_UserDefined_Section<T> section, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData) where T : Abstract_UserDefined_Section<T>
        {
            // Generic over any section type T that derives from Abstract_UserDefined_Section<T>,
            // so the user-defined, LED string and reserved overrides can all share it.
            var type = Enum.GetValues(typeof(MessageBoxResult)).OfType<MessageBoxResult>().FirstOrDefault(message => (Int32)message == result);
            if (type == MessageBoxResult.No)
            {
                isSetNewData = true;
                section.Path.Value = "";
            }
            else if (type == MessageBoxResult.Cancel)
            {
                isSetNewData = true;
                section.IsVirtualPath = true;
                section.Path.Value = filePath;
            }
            else
            {
                var dialog = Settings.UserDefinedFileDialog;
                dialog.Multiselect = false;
                if (Directory.Exists(Path.GetDirectoryName(filePath != "" ? filePath : pathName)))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(filePath != "" ? filePath : pathName);
                }
                else if (Directory.Exists(Path.GetDirectoryName(new Uri(xmlDocument.BaseURI).LocalPath)))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(new Uri(xmlDocument.BaseURI).LocalPath);
                }
                dialog.FileName = Path.GetFileName(filePath != "" ? filePath : pathName);
                // A failed or cancelled pick clears Path.Value and sets isSetNewData; a good pick
                // only returns the new filePath.
                if (dialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK || !File.Exists(dialog.InvokeDialog.FileName))
                {
                    isSetNewData = true;
                    section.Path.Value = "";
                }
                else
                {
                    filePath = dialog.InvokeDialog.FileName;
                }
            }
        }
        #region MessageBox


        /// <summary>
        /// Yes/No box for a single error code; the result is returned unchanged so the helper can
        /// compare it with Yes.
        /// </summary>
        internal MessageBoxResult MessageBoxYesNoShow(ErrorCode type, params Object[] parameter) => MessageBoxFactory.MessageBoxShow(type, MessageBoxButton.YesNo, parameter);

        /// <summary>
        /// No button choice is passed in, and the box's result is discarded.
        /// </summary>
        internal void MessageBoxShow(ErrorCode type, params Object[] parameter) => MessageBoxFactory.MessageBoxShow(type, parameter);

        internal MessageBoxResult MessageBoxShow(ErrorCode[] types, params Object[] parameter) => MessageBoxFactory.MessageBoxShow(types, MessageBoxButton.YesNo, parameter);

        /// <summary>
        /// Passes ErrorCode.FailedToRecognizeMID and text to MessageFactory.GetMaessage, then shows
        /// the returned message with Yes, No and Cancel buttons.
        /// </summary>
        internal MessageBoxResult ErrorMessageBoxShow(string text) => MessageBoxFactory.ErrorMessageBoxShow(Factory.MessageFactory.GetMaessage(ErrorCode.FailedToRecognizeMID, text), MessageBoxButton.YesNoCancel);
        #endregion
    }
}
