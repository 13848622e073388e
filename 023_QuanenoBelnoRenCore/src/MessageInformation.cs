/*
 * A notification record pairing a message type and error code with the arguments used to format
 * its text. The text comes from MessageFactory. The code and arguments are kept so that
 * GetLanguage can rebuild the text later, for example after a culture change. Setting Message
 * raises PropertyChanged, so bound views refresh.
 */
using Quaneno.Core;
namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// •X¿˝±–¿‰
    /// </summary>
    public class MessageInformation : NotifyData
    {
        #region PublicConstructor
        /// <summary>
        /// Message is assigned through its notifying setter, so PropertyChanged fires even here in
        /// the constructor. No handler can be attached yet at that point.
        /// </summary>
        public MessageInformation(MessageType message, ErrorCode code, params object[] parameter)
        {
            MessageType = message;
            Message = MessageFactory.GetMaessage(code, parameter);
            Code = code;
            Parameter = parameter;
        }
        #endregion

        #region PublicProperties
        /// <summary>
        /// •X¿˝∫˝∫A
        /// </summary>
        public MessageType MessageType { get; }


        private string _Message;
        /// <summary>
        /// •X¿˝¥˚®Ú
        /// </summary>
        public string Message
        {
            get => _Message;
            private set
            {
                _Message = value;
                OnPropertyChanged(nameof(Message));
            }
        }
        #endregion

        #region PrivateProperties

        internal ErrorCode Code { get; }

        internal object[] Parameter { get; }

        #endregion

        #region PublicMethods
        /// <summary>
        /// ≥]©w¶X’◊§Â™¯æ‹
        /// </summary>
        public void GetLanguage()
        {
            // Rebuilds the text from the stored code and arguments, picking up the current
            // culture, and notifies listeners through the Message setter.
            Message = MessageFactory.GetMaessage(Code, Parameter);

        }
        #endregion

    }
}
