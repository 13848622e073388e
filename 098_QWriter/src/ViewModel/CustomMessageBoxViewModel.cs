/*
 * Supplies a message box view with its text and with an icon chosen by message type. The
 * constructor reads the MessageTypeAttribute on the MessageType value and converts its SystemIcon
 * into a WPF ImageSource. The constructor does not touch the reminder text and checkbox
 * properties, so they stay null and false unless they are set afterwards.
 */
using System.Windows.Media;
using GalaSoft.MvvmLight;
using Quaneno.Util;
using Q_Writer.Core;
using QWriter;

namespace Q_Writer.ViewModel
{
    public class CustomMessageBoxViewModel : ViewModelBase
    {
        private ImageSource _imageSource;

        public ImageSource ImageSource
        {
            get => _imageSource;
            set
            {
                // This is a reference comparison: assigning the same ImageSource instance again
                // raises no notification.
                if (_imageSource == value)
                {
                    return;
                }

                _imageSource = value;
                RaisePropertyChanged(nameof(ImageSource));
            }
        }

        private string _messageText;

        public string MessageText
        {
            get => _messageText;
            set
            {
                if (_messageText == value)
                {
                    return;
                }

                _messageText = value;
                RaisePropertyChanged(nameof(MessageText));
            }
        }


        private string _remindMessage;

        public string RemindMessage
        {
            get => _remindMessage;
            set
            {
                if (_remindMessage == value)
                {
                    return;
                }

                _remindMessage = value;
                RaisePropertyChanged(nameof(RemindMessage));
            }
        }

        private bool _showRemindCheck;

        public bool ShowRemindCheck
        {
            get => _showRemindCheck;
            set
            {
                if (_showRemindCheck == value)
                {
                    return;
                }

                _showRemindCheck = value;
                RaisePropertyChanged(nameof(ShowRemindCheck));
            }
        }

        private bool _remindCheck;

        public bool RemindCheck
        {
            get => _remindCheck;
            set
            {
                if (_remindCheck == value)
                {
                    return;
                }

                _remindCheck = value;
                RaisePropertyChanged(nameof(RemindCheck));
            }
        }

        /// <summary>
        /// MessageText is set first, so the text is already present even if the icon lookup that
        /// follows throws.
        /// </summary>
        public CustomMessageBoxViewModel(MessageType messageType, string messages)
        {
            MessageText = messages;

            // The enum member must carry a MessageTypeAttribute, because the next line reads
            // SystemIcon from the result directly.
            var messageTypeAttribute = messageType.GetAttributeOfType<MessageTypeAttribute>();

            ImageSource = messageTypeAttribute.SystemIcon.ToImageSource();
        }
    }
}
