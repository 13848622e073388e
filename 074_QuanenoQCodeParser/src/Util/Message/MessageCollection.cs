/*
 * Holds messages keyed by integer, filled from an XML resource embedded in the assembly and named
 * after a culture. Load reads each child of the root element as one message. It takes the key from
 * the element name, the Task from an optional attribute parsed as TaskType, and the text from a
 * Text attribute or else from the element's content. ContainKey, Count and the indexer only read
 * the dictionary, and the indexer returns null for a missing key.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace Quaneno.QCode.Parser.Util.Message
{
    class MessageCollection
    {
        const string TaskType = "Task";
        const string Text = "Text";

        //============================================================
        // 函式：Messages
        //============================================================
        Dictionary<int, MessageItem> Messages
        {
            get;
        } = new Dictionary<int, MessageItem>();
        //============================================================
        // 函式：MessageCollection
        //============================================================
        public MessageCollection()
        {
        }

        //============================================================
        // 函式：Load
        //============================================================
        public void Load(string culture)
        {
            try
            {
                XmlDocument mng = new XmlDocument();
                // With no resolver, the document does not fetch external DTDs or entities while it
                // loads.
                mng.XmlResolver = null;
                var manifestResource = "Quaneno.QCode.Parser.Resources.Message." + culture + ".xml";
                // GetManifestResourceStream returns null when no resource has this name. Load then
                // throws, and the empty catch leaves the previous messages in place.
                mng.Load(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(manifestResource));
                if (mng.DocumentElement == null) return;
                // Clearing happens only after the document has parsed, so a failed load for a new
                // culture keeps the old entries.
                Messages.Clear();
                foreach (XmlNode stmt in mng.DocumentElement.ChildNodes)
                {
                    // The first character of the element name is dropped and the rest is parsed as
                    // the key; for example, an element M12 gives key 12. A non-numeric remainder
                    // throws into the catch.
                    int key = int.Parse(stmt.Name.Remove(0, 1));
                    TaskType task = (stmt.Attributes[TaskType] == null) ? Util.Message.TaskType.None :
                                    (Util.Message.TaskType)System.Enum.Parse(typeof(Util.Message.TaskType), stmt.Attributes[TaskType].Value);
                    string value = (stmt.Attributes[Text] == null) ? stmt.InnerText : stmt.Attributes[Text].Value;
                    // Add throws on a repeated key, and the catch then stops loading with the
                    // earlier entries kept.
                    Messages.Add(key, new MessageItem()
                    {
                        Value = value,
                        Task = task
                    });
                }
            }
            catch
            {
            }
        }

        //============================================================
        // 函式：ContainKey
        //============================================================
        public bool ContainKey(int key)
        {
            return Messages.ContainsKey(key);
        }

        //============================================================
        // 函式：Count
        //============================================================
        public int Count
        {
            get
            {
                return Messages.Count;
            }
        }
        //============================================================
        // 函式：this[int key] 
        //============================================================
        public MessageItem this[int key]
        {
            get
            {
                if (!Messages.ContainsKey(key)) return null;
                return Messages[key];
            }
        }
    }
}
