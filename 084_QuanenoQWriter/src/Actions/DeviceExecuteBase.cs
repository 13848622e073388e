/*
 * Base for device actions: Execute runs the subclass's ActionBody either on the calling thread or
 * on a BackgroundWorker, depending on CreateThread. Both paths raise ActionStarted before the work
 * and ActionEnded with the result afterwards. Both turn any exception thrown by ActionBody into a
 * failed ActionResult carrying the exception message. On the worker path the thread's cultures are
 * first set from SetLanguage, so text formatted inside ActionBody follows that language.
 */
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace Quaneno.QWriter.Actions
{
    public abstract class DeviceExecuteBase
    {
        protected bool MessageShowed = false;
        /// <summary>
        /// When true (the default), Execute returns before the action finishes, and the result is
        /// delivered only through ActionEnded.
        /// </summary>
        public bool CreateThread { get; set; } = true;

        protected DeviceExecuteBase(IDevice device)
        {
            this.Device = device;
            this.EngineerMode = false;
            // Used only on the worker path, where it is passed to the CultureInfo constructor, so
            // it must be a culture name that constructor accepts.
            this.SetLanguage = "en-US";//預設值
            MessageShowed = false;
        }

        internal IDevice Device { get; }

        protected string DeviceName
        {
            get { return this.Device.DeviceName; }
        }

        public bool EngineerMode { protected get; set; }

        public string SetLanguage { private get; set; }
        public event Action<IDevice> ActionStarted;
        public event Action<ActionResult> ActionEnded;
        public event Action<string, bool, bool> LogMessageEvent;

        public void Execute(absBinFile binfile, WriterConfigData configData)
        {
            if (!this.CreateThread)
                NormalExecute(binfile, configData);
            else
                ThreadExecute(binfile, configData);
        }

        /// <summary>
        /// Runs synchronously: ActionEnded has fired by the time Execute returns.
        /// </summary>
        private void NormalExecute(absBinFile binfile, WriterConfigData configData)
        {
            this.ActionStarted?.Invoke(this.Device);
            ActionResult actionResult;
            try
            { actionResult = ActionBody(binfile, configData); }
            catch (Exception ex)
            {
                actionResult = new ActionResult(ex.Message);
            }
            this.ActionEnded?.Invoke(actionResult);
        }

        private void ThreadExecute(absBinFile binfile, WriterConfigData configData)
        {
            ActionResult result;
            this.ActionStarted?.Invoke(this.Device);
            BackgroundWorker _worker = new BackgroundWorker();
            _worker.DoWork += (sender, args) =>
            {
                // Set on the worker thread itself, so formatting and localized text inside
                // ActionBody use SetLanguage instead of the culture that thread already had.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(SetLanguage);
                Thread.CurrentThread.CurrentCulture = new CultureInfo(SetLanguage);
                try
                {
                    result = ActionBody(binfile, configData);
                    args.Result = result;
                }
                catch (Exception ex)
                {
                    args.Result = new ActionResult(ex.Message);
                }
            };
            // When RunWorkerAsync is called from a thread with a synchronization context, such as
            // a UI thread, this handler runs back on that thread, so ActionEnded subscribers can
            // update the UI.
            _worker.RunWorkerCompleted += (sender, args) =>
            {
                var result0 = args.Result as ActionResult;
                this.ActionEnded?.Invoke(result0);
            };
            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// The message is passed through string.Format with the parameters, so literal braces in it
        /// must be doubled; the event always receives false as its second argument.
        /// </summary>
        protected void LogMessage(string message, bool keepText = false, params object[] parameters)
        {
            LogMessageEvent?.Invoke(string.Format(message, parameters), false, keepText);
        }

        protected abstract ActionResult ActionBody(absBinFile binfile, WriterConfigData configData);
    }
}
