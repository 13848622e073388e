/*
 * Extends the core project with a device connection, a device manager and a list of messages. The
 * constructor builds the connection from the base RulesTable and then starts device selection.
 * Language changes, opening, exporting and disposal are passed on to these parts.
 */
using Quaneno.CALVAVO.Core;
using System;
using System.Collections.ObjectModel;

namespace Quaneno.CALVAVO.Device
{
    public class CALVAVODeviceProject : CALVAVOProject
    {
        #region 欄位/屬性
        public Connection Connection { get; private set; }
        internal DeviceManager DeviceManager { get; private set; }
        public ObservableCollection<MessageInformation> Messages { get; } = new ObservableCollection<MessageInformation>();
        #endregion

        #region 建構子
        public CALVAVODeviceProject(System.Action invalidateRequerySuggestedAction)
        {
            // RulesTable is read from the base project, whose constructor has already run at this
            // point.
            Connection = new Connection(this, RulesTable);
            DeviceManager = new DeviceManager(this, invalidateRequerySuggestedAction);
            DeviceManager.StartSelectDevice();
        }
        #endregion

        #region 方法
        public override void ChangeLanguage()
        {
            base.ChangeLanguage();
            Connection.ChangeLanguage();
            foreach (MessageInformation information in Messages)
            {
                information.ChangeLanguage();
            }
        }

        public override string Open(string filePath)
        {
            // Messages from earlier work are cleared before the base opens the new file, so they
            // don't carry over.
            Messages.Clear();
            return base.Open(filePath);
        }

        public override string Export(string filePath, bool isSpiFlash)
        {
            Messages.Clear();
            return base.Export(filePath, isSpiFlash);
        }

        public override void Dispose()
        {
            // The base is released first. Afterwards Connection and DeviceManager are null, so
            // ChangeLanguage must not be called again.
            base.Dispose();
            DeviceManager?.Dispose();
            Connection = null;
            DeviceManager = null;
        }
        #endregion
    }
}
