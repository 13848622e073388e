/*
 * Builds save-dialog filter strings for the filter file type and saves the view model's filter
 * settings to a file. Save asks for a path through a save dialog only when none is given, forces
 * the file type's extension, and shows a wait cursor. It then refuses protected paths for
 * non-administrators, calls the view model's Save, and reports each failure through a coded
 * message box.
 */
using System;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Windows;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Collection;
using Quaneno.Audio.Gui.Factory;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Forms = global::System.Windows.Forms;
using InvokeSaveFileDialog = Quaneno.Quick_IO.Gui.InvokeSaveFileDialog;
using Wpf32Window = Quaneno.Quick_IO.Gui.Wpf32Window;

namespace Quaneno.Audio.Gui.Command
{
    public abstract class AbstractFileFilterSectionCommand : AbstractFilterMenuItemCommand
    {
        protected AbstractFileFilterSectionCommand(MenuItemType menuItemType, AudioFilterSettingViewModel viewModel)
            : base(menuItemType, viewModel)
        {
        }

        /// <summary>
        /// Returns the dialog filter for the FNX type, falling back to an empty string if FileName
        /// yields null.
        /// </summary>
        protected static string FilterName(XmlDataProvider xmlDataProvider)
        {
            string m_FilterName = global::System.String.Empty;
            m_FilterName = global::Quaneno.Audio.Gui.Command.AbstractFileFilterSectionCommand.FileName(FileType.FNX, xmlDataProvider) ?? global::System.String.Empty;
            return m_FilterName;
        }

        /// <summary>
        /// Builds a two-part filter in the form the Forms file dialogs expect: display text, then a
        /// pattern after a pipe. For an extension ext it yields "EXT &lt;localized
        /// File&gt;(*.ext)|*.ext", with the word taken from the given XML provider.
        /// </summary>
        protected static string FileName(FileType type, XmlDataProvider xmlDataProvider)
        {
            string m_FileName = global::Quaneno.Util.EnumEx.GetFileTypeExtension(type).ToUpper() + " " +
                global::Quaneno.Audio.Gui.Factory.DependencyFactory.GetXmlDataProviderString("File", xmlDataProvider) +
                "(*." + global::Quaneno.Util.EnumEx.GetFileTypeExtension(type).ToLower() + ")" +
                "|*." + global::Quaneno.Util.EnumEx.GetFileTypeExtension(type).ToLower();
            return m_FileName;
        }

        #region InvokeSaveFileDialog
        protected bool Save(global::System.Windows.Window window, Cursor cursor, string saveFilePath)
        {
            string m_SaveFilePath = saveFilePath;

            // A path supplied by the caller skips the dialog entirely.
            if (global::System.String.IsNullOrEmpty(m_SaveFilePath))
            {
                // Inside this branch the path is always empty, so the suggested name is always
                // Filter.fnx with the FNX type's extension applied. The dialog title and filter
                // text come from the view model's language provider.
                var invoker = new InvokeSaveFileDialog()
                {
                    Title = global::Quaneno.Audio.Gui.Factory.DependencyFactory.GetXmlDataProviderString("SaveFile", ViewModel.XmlLanguageDataProvider),
                    Filter = global::Quaneno.Audio.Gui.Command.AbstractFileFilterSectionCommand.FilterName(ViewModel.XmlLanguageDataProvider),
                    FileName = global::System.IO.Path.GetFileName(global::System.IO.Path.ChangeExtension(global::System.String.IsNullOrEmpty(m_SaveFilePath) ? "Filter.fnx" : m_SaveFilePath, global::Quaneno.Util.EnumEx.GetFileTypeExtension(FileType.FNX)))
                };

                // Any result other than OK counts as a cancel and returns false before the cursor
                // is changed.
                if (invoker.Invoke(new Wpf32Window(window)) != global::System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }
                m_SaveFilePath = global::System.IO.Path.ChangeExtension(invoker.InvokeDialog.FileName, global::Quaneno.Util.EnumEx.GetFileTypeExtension(FileType.FNX));
            }

            // Also forces the extension on a path supplied by the caller; for example,
            // C:\data\set.xml gets its .xml replaced by the FNX type's extension.
            m_SaveFilePath = global::System.IO.Path.ChangeExtension(m_SaveFilePath, global::Quaneno.Util.EnumEx.GetFileTypeExtension(FileType.FNX));

            global::System.Windows.Input.Mouse.OverrideCursor = global::System.Windows.Input.Cursors.Wait;

            // Every failure branch below restores the caller's cursor before showing its error
            // code.
            if (SystemInfo.AreAccessRulesProtected(m_SaveFilePath) && !SystemInfo.IsUserAdministrator)
            {
                global::System.Windows.Input.Mouse.OverrideCursor = cursor;
                MessageFactory.MessageBoxShow(window, ErrorCode.E0001, m_SaveFilePath);
                return false;
            }

            // Only OutOfMemoryException is caught here; any other exception from ViewModel.Save
            // reaches the caller.
            try
            {
                if (!ViewModel.Save(m_SaveFilePath))
                {
                    global::System.Windows.Input.Mouse.OverrideCursor = cursor;
                    MessageFactory.MessageBoxShow(window, ErrorCode.E0002);
                    return false;
                }
            }
            catch (OutOfMemoryException)
            {
                global::System.Windows.Input.Mouse.OverrideCursor = cursor;
                MessageFactory.MessageBoxShow(window, ErrorCode.E0003);
                return false;
            }

            return true;
        }
        #endregion
    }
}
