/*
 * Loads localized message definitions from an XML stream into a dictionary keyed by number. Each
 * child element of the root is one message: its name minus the letter M gives the key, optional
 * Buttons and Icon attributes give the MessageBox button set and image, and attributes named after
 * each language in CultureService.Languages give the texts. Each QuanenoMessage picks its Text for
 * the current culture when loaded and again whenever CultureService reports a culture change.
 */
using Quaneno.Completion;
using Quaneno.Completion.Description;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml;

namespace Quaneno.QCode.Utils
{
    public class MessageCollection
    {
        public Dictionary<int, QuanenoMessage> Messages { get; } = new Dictionary<int, QuanenoMessage>();

        public MessageCollection(Stream stream)
        {
            Load(stream);
        }

        public void Load(Stream stream)
        {
            var doc = new XmlDocument();
            doc.Load(stream);

            // A document without a root element returns before Clear, so any messages already
            // loaded are kept.
            if (doc.DocumentElement == null)
            {
                return;
            }

            Messages.Clear();
            
            foreach (XmlNode xn in doc.DocumentElement.ChildNodes)
            {
                // Any failure for a node, such as a name that is not a number after trimming M, a
                // duplicate key or a node without attributes, skips that node silently and loading
                // continues.
                try
                {
                    // Trim removes M from both ends, so "M12" gives key 12.
                    var index = int.Parse(xn.Name.Trim('M'));
                    var message = new QuanenoMessage();

                    message.SetButton(xn.Attributes[Buttons] == null ? string.Empty : xn.Attributes[Buttons].Value);
                    message.SetIcon(xn.Attributes[Icon] == null ? string.Empty : xn.Attributes[Icon].Value);

                    foreach(var language in CultureService.Languages)
                    {
                        if(xn.Attributes[language] != null)
                        {
                            message.AddLanguage(language, xn.Attributes[language].Value);
                        }
                    }

                    message.SetCultureText(CultureService.CurrentCulture);
                    
                    Messages.Add(index, message);
                }
                catch
                {
                }
            }
        }

        private const string Icon = "Icon";
        private const string Buttons = "Buttons";
    }

    /// <summary>
    /// Text always follows CultureService, because every instance subscribes to
    /// CurrentCultureChanged in its constructor.
    /// </summary>
    public class QuanenoMessage : MultiLanguageDesciption
    {
        public string Text { get; private set; } = string.Empty;
        /// <summary>
        /// Hand is kept unless SetIcon parses a valid name.
        /// </summary>
        public MessageBoxImage Icon { get; set; } = MessageBoxImage.Hand;

        public QuanenoMessage()
        {
            CultureService.CurrentCultureChanged += e =>
            {
                SetCultureText(e);
            };
        }

        public MessageBoxButton Buttons { get; set; }

        public void SetCultureText(string culture)
        {
            Text = GetTextByCulture(culture);
        }
        
        /// <summary>
        /// Parsing ignores case and also accepts numeric strings; an empty or unknown value throws
        /// inside the try and leaves Buttons unchanged, so it stays at the enum default, OK.
        /// </summary>
        public void SetButton(string btn)
        {
            try
            {
                Buttons = (MessageBoxButton)System.Enum.Parse(typeof(MessageBoxButton), btn, true);
            }
            catch
            {
            }
        }

        public void SetIcon(string icon)
        {
            try
            {
                Icon = (MessageBoxImage)System.Enum.Parse(typeof(MessageBoxImage), icon, true);
            }
            catch
            {
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
