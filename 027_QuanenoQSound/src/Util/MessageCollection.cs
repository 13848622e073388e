/*
 * Keeps per-culture message tables as XML strings keyed by culture name and exposes the active one
 * as Messages, keyed by element name. The constructor requires a non-empty en-US entry, copies
 * every entry, and loads en-US. ChangeCulture parses the chosen culture's XML into Messages again.
 * QuanenoMessage.Create turns each element into text plus message-box buttons and an icon.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace Quaneno.QSound.Util
{
    class MessageCollection
    {
        private const string Icon = "Icon";
        private const string Text = "Text";
        private const string Buttons = "Buttons";

        private readonly Dictionary<string, string> _languageResources;

        public MessageCollection(IDictionary<string, string> languageResources)
        {
            if (languageResources == null)
                throw new ArgumentNullException("languageResources","不可以是 null.");

            if (!languageResources.ContainsKey("en-US"))
                throw new ArgumentException("沒有 en-US 語系支援檔案","languageResources");

            if (string.IsNullOrEmpty(languageResources["en-US"]))
                throw new ArgumentException("沒有 en-US 語系支援檔案內容","languageResources");

          

            this.Messages = new Dictionary<string, QuanenoMessage>();
            _languageResources = new Dictionary<string, string>();
            foreach (var item in languageResources)
            {
                var data = item.Value;
                // An empty entry keeps its key, so switching to that culture succeeds and leaves
                // Messages empty.
                if (string.IsNullOrEmpty(data))
                { data = "<?xml version=\"1.0\" encoding=\"utf-8\"?><LangSettings />"; }

                _languageResources.Add(item.Key, data);
            }
            

            this.ChangeCulture(new CultureInfo("en-US"));
        }

        public Dictionary<string, QuanenoMessage> Messages { get; }
        
        public CultureInfo CultureInfo { get; private set; }

        public void ChangeCulture(CultureInfo culture)
        {
            // Unknown culture names are ignored and leave Messages and CultureInfo as they were.
            // CultureInfo is updated even when the XML fails to parse.
            if (_languageResources.ContainsKey(culture.Name))
            {
                this.ChangeCulture(culture.Name);
                this.CultureInfo = culture;
            }
        }

        private void ChangeCulture(string cultureName)
        {
            // Parse errors are swallowed. LoadXml fails before Load clears anything, so malformed
            // XML leaves the previous messages in place.
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(_languageResources[cultureName]);
                this.Load(doc);
            }
            catch 
            {
            }
        }

        private void Load(XmlDocument doc)
        {
            if (doc.DocumentElement == null)
                return;


            this.Messages.Clear();

            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                    continue;

                // A Text attribute takes precedence over inner text. Missing Buttons or Icon
                // attributes become empty strings, which Create maps to defaults.
                QuanenoMessage message = QuanenoMessage.Create(
                                            node.Attributes[Text] == null ? node.InnerText : node.Attributes[Text].Value,
                                            node.Attributes[Buttons] == null ? string.Empty : node.Attributes[Buttons].Value,
                                            node.Attributes[Icon] == null ? string.Empty : node.Attributes[Icon].Value);

                // A repeated element name makes Add throw. The catch in ChangeCulture swallows it,
                // leaving only the entries read before the duplicate.
                this.Messages.Add(node.Name, message);
            }
        }
    }

    class QuanenoMessage
    {
        public static QuanenoMessage Create(string message, string buttons, string icon)
        {
            QuanenoMessage result=new QuanenoMessage();
            result.Text = message;
            try
            {
                // Case is ignored, so "yesno" gives YesNo. An empty or unknown name falls back to
                // OK, and below that an icon falls back to None.
                result.Buttons = (MessageBoxButtons)Enum.Parse(typeof(MessageBoxButtons), buttons, true);
            }
            catch
            {
                result.Buttons = MessageBoxButtons.OK;
            }

            try
            {
                result.Icon = (MessageBoxIcon)Enum.Parse(typeof(MessageBoxIcon), icon, true);
            }
            catch
            {
                result.Icon = MessageBoxIcon.None;
            }
            return result;
        }


        /// <summary>
        /// Icon starts as Hand here, while Create sets None when parsing fails.
        /// </summary>
        public QuanenoMessage()
        {
            this.Text = string.Empty;
            this.Buttons = MessageBoxButtons.OK;
            this.Icon = MessageBoxIcon.Hand;
        }

        public string Text { get; set; }

        public MessageBoxButtons Buttons { get; set; }

        public MessageBoxIcon Icon { get; set; }

        public override string ToString()
        {
            return this.Text;
        }
    }
}
