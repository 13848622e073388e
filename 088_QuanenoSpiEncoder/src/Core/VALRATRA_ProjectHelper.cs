/*
 * Handles missing voice and user-defined section files for VALRATRA projects, found while an SFF
 * XML document is read. Each case is forwarded to this helper's own ProjectHelper_Action, and
 * OnlySave is set afterwards. The cursor save, wait and restore calls and the message boxes also
 * go through that same instance, so the cursor saved by SaveMouse is the one LoadMouse restores.
 */
using System;
using System.Xml;
using System.Windows;

using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;


namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// VALRATRA handles only missing voice and user-defined files here; every other prompt uses the base
    /// class behaviour.
    /// </summary>
    class VALRATRA_ProjectHelper : VALRATRA_Base_ProjectHelper
    {
        /// <summary>
        /// One instance per helper, created with it and never replaced.
        /// </summary>
        protected ProjectHelper_Action Action { get; } = new ProjectHelper_Action();

        public VALRATRA_ProjectHelper(SpiEncoderProject project) : base(project) { }

        /// <summary>
        /// SFFファイル読み込み時にセクション情報が見つからなかった際のアクションを設定する
        /// </summary>
        protected override void VoiceSectionErrorAction(XmlDocument xmlDocument, Voice_Section section, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            // No clears the voice path, Cancel keeps filePath as a virtual path, and other results
            // open the voice file dialog; OnlySave is set afterwards in every case.
            Action.VoiceSectionErrorAction(xmlDocument, section, result, ref filePath, ref pathName, ref isSetNewData);
            OnlySave = true;
        }

        /// <summary>
        /// SFFファイル読み込み時にセクション情報が見つからなかった際のアクションを設定する
        /// </summary>
        protected override void UserDefinedSectionErrorAction(System.Xml.XmlDocument xmlDocument, Abstract_UserDefined_Section<UserDefined_Section> section, Int32 result, ref String filePath, ref String pathName, ref Boolean isSetNewData)
        {
            // Uses the generic handler with T set to UserDefined_Section.
            Action.NormalUserDefinedSectionErrorAction(xmlDocument, section, result, ref filePath, ref pathName, ref isSetNewData);
            OnlySave = true;
        }

        protected override void SaveMouse() => Action.SaveMouse();

        protected override void MouseWait() => Action.MouseWait();

        protected override void LoadMouse() => Action.LoadMouse();

        protected override Boolean YesNoMessageBoxShow(ErrorCode type, params Object[] parameter) => Action.MessageBoxYesNoShow(type, parameter) == MessageBoxResult.Yes;

        protected override void MessageBoxShow(ErrorCode type, params Object[] parameter) => Action.MessageBoxShow(type, parameter);

        protected override Boolean MessageBoxShow(ErrorCode[] types, params Object[] parameter) => Action.MessageBoxShow(types, parameter) == MessageBoxResult.Yes;

        /// <summary>
        /// Returns the Yes/No/Cancel choice as its MessageBoxResult number.
        /// </summary>
        protected override Int32 ErrorMessageBoxShow(String text) => (Int32)Action.ErrorMessageBoxShow(text);
    }
}
