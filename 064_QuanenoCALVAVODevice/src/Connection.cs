/*
 * Holds a device project's connection settings: the interface type as this option's own value,
 * plus port, Bluetooth device, SolsaTiaice, baud rate, parity, data bits and stop bits, each a
 * rule-driven option sharing one rules table. Run picks a download routine by the download file's
 * chip family and passes the UI callbacks through to it. ShowMessage adds messages to the
 * project's list through the caller's action. Assigning CancellationTokenSource marks the
 * connection busy, and Cancel signals that source.
 */
using Quaneno.CALVAVO.Core;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace Quaneno.CALVAVO.Device
{
    public class Connection : RuleListOption<InterfaceType>
    {
        #region Data
        CancellationTokenSource cancellationTokenSource;
        #endregion

        #region Member
        protected CALVAVODeviceProject Project { get; }

        public RuleListOption<IConnectionDevice> Port { get; }

        public RuleListOption<IConnectionDevice> BluetoothDevice { get; }

        public RuleListOption<IQuanenoConnectionDevice> SolsaTiaice { get; }

        public RuleListOption<string> BaudRate { get; }

        public RuleListOption<Parity> Parity { get; }

        public RuleListOption<int> DataBits { get; }

        public RuleListOption<StopBits> StopBits { get; }
        #endregion

        /// <summary>
        /// Serial defaults are baud rate "1000000" kept as a string, no parity, 8 data bits and one
        /// stop bit; the other device options start empty.
        /// </summary>
        internal Connection(CALVAVODeviceProject project, Core.Rules.RulesTable rulesTable) 
            : base(InterfaceType.UART, true, ItemType.ConnectionInterface, rulesTable)
        {
            this.Project = project;
            Port = new RuleListOption<IConnectionDevice>(null, true, ItemType.ConnectionPort, rulesTable);
            BluetoothDevice = new RuleListOption<IConnectionDevice>(null, 
                false, ItemType.ConnectionBluetoothDevice, rulesTable);

            SolsaTiaice = new RuleListOption<IQuanenoConnectionDevice>(null,
                false, ItemType.ConnectionDevice, rulesTable);
            BaudRate = new RuleListOption<string>("1000000",
                true, ItemType.ConnectionBaudRate, rulesTable);
            Parity = new RuleListOption<Parity>(System.IO.Ports.Parity.None, 
                false, ItemType.ConnectionParity, rulesTable);
            DataBits = new RuleListOption<int>(8, 
                false, ItemType.ConnectionDataBits, rulesTable);
            StopBits = new RuleListOption<StopBits>(System.IO.Ports.StopBits.One, 
                false, ItemType.ConnectionStopBits, rulesTable);
        }
        /// <summary>
        /// Forwards the language change to every child option; an option added to this class must
        /// be added here too or its text will not refresh.
        /// </summary>
        public override void ChangeLanguage()
        {
            base.ChangeLanguage();
            SolsaTiaice.ChangeLanguage();
            Port.ChangeLanguage();
            BluetoothDevice.ChangeLanguage();
            BaudRate.ChangeLanguage();
            Parity.ChangeLanguage();
            DataBits.ChangeLanguage();
            StopBits.ChangeLanguage();
        }

        public bool IsBusy => CancellationTokenSource != null;

        internal CancellationTokenSource CancellationTokenSource 
        { 
            get => cancellationTokenSource; 
            set 
            {
                cancellationTokenSource = value;
                // Raises the notification for IsBusy, not for this property, because IsBusy is
                // computed from this field and has no setter of its own to notify bindings.
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        #region DownloadAction
        public void Run(int baudRate, CancellationToken cancellationToken, Action<System.Action> action, System.Action updateUiAction)
        {
            // Built on each call, so every run gets new action instances bound to this connection
            // and project.
            var actions = new Dictionary<Quaneno.Core.ChipFamily, IDownloadAction>
            {
                { Quaneno.Core.ChipFamily.NY8A,new DownloadAction_NY8(this,Project)},
                { Quaneno.Core.ChipFamily.NX1,new DownloadAction_NX1(this,Project) },
            };
            // Unregistered families fall back to NX1: an NY8A file uses the NY8 action, and any
            // other family uses the NX1 action.
            actions[actions.ContainsKey(Project.DownloadFile.Family.Value) ?
                Project.DownloadFile.Family.Value : Quaneno.Core.ChipFamily.NX1]
                .Run(baudRate, cancellationToken, action, updateUiAction);
        }

        #region Message
        /// <summary>
        /// Sets the caller's flag before the add is handed to action, so the flag is already set
        /// even if action defers the add.
        /// </summary>
        internal void ShowMessage(Action<System.Action> action, MessageInformation information, ref bool messageFlag)
        {
            messageFlag = true;
            action(() =>
            {
                Project.Messages.Add(information);
            });
        }
        internal void ShowMessage(Action<System.Action> action, MessageInformation information,bool engineering)
        {
            // When engineering is false the message is dropped and action is never called.
            if (engineering)
            {
                action(() =>
                {
                    Project.Messages.Add(information);
                });
            }
        }

        public void Cancel()
        {
            // Does nothing when no source is assigned, since the property is then null.
            CancellationTokenSource?.Cancel();
        }
        #endregion
        #endregion
    }
}
