/*
 * Holds one user-facing message with its severity and can rebuild its text when the language
 * changes. Each constructor keeps the source it took the text from: an error code with parameters,
 * a device result or a lock result. ChangeLanguage asks that same source again, and setting
 * Message raises a change notice so bound views update.
 */
using Quaneno.Core;
using Quaneno.CALVAVO.Core;
using Quaneno.CALVAVO.Core.Util;
using Quaneno.USBClassLibrary;

namespace Quaneno.CALVAVO.Device
{
    public class MessageInformation : NotifyData
    {
        protected IDeviceResult DeviceResult { get; }

        protected NYDeviceLockResult NYDeviceLockResult { get; }

        /// <summary>
        /// Code and parameters are stored so ChangeLanguage can look the text up again in the new
        /// language.
        /// </summary>
        public MessageInformation(MessageSeverity messageSeverity, ErrorCode code, params object[] parameter)
        {
            this.MessageSeverity = messageSeverity;
            this.Message = MessageUtil.GetMaessage(code, parameter);
            this.Code = code;
            this.Parameter = parameter;
        }

        /// <summary>
        /// Code is left at its default here; ChangeLanguage uses the device result instead.
        /// </summary>
        public MessageInformation(MessageSeverity messageSeverity, IDeviceResult deviceResult)
        {
            this.MessageSeverity = messageSeverity;
            this.Message = deviceResult.Messages;
            this.Parameter = null;
            this.DeviceResult = deviceResult;

        }

        public MessageInformation(MessageSeverity messageSeverity, NYDeviceLockResult lockResult)
        {
            this.MessageSeverity = messageSeverity;
            this.Message = lockResult.Message;
            this.Parameter = null;
            this.NYDeviceLockResult = lockResult;
        }

        public MessageSeverity MessageSeverity { get; }

        private string _message;

        public string Message
        {
            get
            {
                return this._message;
            }
            private set
            {
                this._message = value;
                // Raising the notice on every set keeps bound views showing the current text after
                // a language switch.
                this.OnPropertyChanged(nameof(this.Message));
            }
        }
        internal ErrorCode Code { get; }

        internal object[] Parameter { get; }


        /// <summary>
        /// Checks the sources in a fixed order: device result first, then lock result, then code
        /// with parameters. A device result is told to change language before its text is read.
        /// </summary>
        public void ChangeLanguage()
        {
            if (this.DeviceResult != null)
            {
                this.DeviceResult.ChangeLanguage();
                this.Message = this.DeviceResult.Messages;
            }
            else if (this.NYDeviceLockResult != null)
            {
                this.Message = this.NYDeviceLockResult.Message;
            }
            else
            {
                this.Message = MessageUtil.GetMaessage(this.Code, this.Parameter);
            }
        }
    }
}
