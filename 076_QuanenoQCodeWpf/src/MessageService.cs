using System;
using System.Windows;
using Quaneno.QCode.Utils;

namespace Quaneno.QCode.Wpf
{
    /// <summary>
    /// Message boxes and message texts of the editor. The texts are numbered and read once from the
    /// embedded Resource/Messages.xml (element M&lt;number&gt;, one attribute per language); a number
    /// without a text shows as "M" and its number, followed by its arguments.
    /// </summary>
    public static class MessageService
    {
        public enum MessageId
        {
            SaveAllowDenyCancel = 1401,
        }

        const string ResourceName = "Quaneno.QCode.Wpf.Resource.Messages.xml";

        static MessageCollection _collection;

        static MessageCollection Collection
        {
            get
            {
                if (_collection == null)
                {
                    using (var stream = typeof(MessageService).Assembly.GetManifestResourceStream(ResourceName))
                    {
                        _collection = new MessageCollection(stream);
                    }
                }
                return _collection;
            }
        }

        /// <summary>
        /// The message with its buttons and icon; a number without a text gets the fallback text,
        /// button OK and the icon of MessageBoxImage.Hand.
        /// </summary>
        public static QuanenoMessage GetQuanenoMessage(int id)
        {
            if (Collection.Messages.TryGetValue(id, out QuanenoMessage message))
            {
                return message;
            }
            return new QuanenoMessage() { Buttons = MessageBoxButton.OK };
        }

        /// <summary>
        /// The text in the current culture with the arguments put in its {0}, {1}...
        /// </summary>
        public static string GetMessage(int id, params object[] args)
        {
            if (Collection.Messages.TryGetValue(id, out QuanenoMessage message) && !string.IsNullOrEmpty(message.Text))
            {
                return args?.Length > 0 ? string.Format(message.Text, args) : message.Text;
            }
            string text = string.Format("M{0:0000}", id);
            return args?.Length > 0 ? text + " " + string.Join(", ", args) : text;
        }

        public static string GetMessage(Enum id, params object[] args)
        {
            return GetMessage(Convert.ToInt32(id), args);
        }

        public static MessageBoxResult Show(int id, params object[] args)
        {
            var message = GetQuanenoMessage(id);
            return ShowDialog(GetMessage(id, args), message.Buttons, message.Icon, Application.Current?.MainWindow);
        }

        public static MessageBoxResult Show(Enum id, params object[] args)
        {
            return Show(Convert.ToInt32(id), args);
        }

        /// <summary>
        /// A code "M0027" names message 27; any other code is shown as it is, with its arguments.
        /// </summary>
        public static MessageBoxResult Show(string code, params object[] args)
        {
            if (code.StartsWith("M") && int.TryParse(code.Substring(1), out int id))
            {
                return Show(id, args);
            }
            string text = args?.Length > 0 ? code + " " + string.Join(", ", args) : code;
            return ShowDialog(text, MessageBoxButton.OK, MessageBoxImage.Hand, Application.Current?.MainWindow);
        }

        public static MessageBoxResult ShowDialog(string text, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None, Window owner = null)
        {
            string caption = ApplicationSetting.AssemblyTitle;
            if (owner != null)
            {
                return MessageBox.Show(owner, text, caption, button, icon);
            }
            return MessageBox.Show(text, caption, button, icon);
        }

        public static System.Windows.Forms.DialogResult ShowExDialog(string text, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon)
        {
            return System.Windows.Forms.MessageBox.Show(text, ApplicationSetting.AssemblyTitle, buttons, icon);
        }
    }
}
