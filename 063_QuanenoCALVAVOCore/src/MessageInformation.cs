/*
 * Holds one user-facing message: its severity, error code and format arguments, plus the text
 * built from them by MessageUtil.GetMaessage.
 */
using Quaneno.Core;
using Quaneno.CALVAVO.Core.Util;

namespace Quaneno.CALVAVO.Core
{
    public class MessageInformation : NotifyData
    {
        public MessageInformation(MessageSeverity messageSeverity, ErrorCode code, params object[] parameter)
        {
            this.MessageSeverity = messageSeverity;
            this.Message = MessageUtil.GetMaessage(code, parameter);
            this.Code = code;
            this.Parameter = parameter;
        }

        public MessageSeverity MessageSeverity { get; }

        private string _message;
        public string Message
        {
            get => this._message;
            private set
            {
                this._message = value;
                this.OnPropertyChanged(nameof(this.Message));
            }
        }

        internal ErrorCode Code { get; }

        internal object[] Parameter { get; }

        /// <summary>
        /// Rebuilds the text from the stored code and arguments; the Message setter raises
        /// PropertyChanged so bound views show the new text.
        /// </summary>
        public void ChangeLanguage()
        {
            this.Message = MessageUtil.GetMaessage(this.Code, this.Parameter);
        }
    }
}
