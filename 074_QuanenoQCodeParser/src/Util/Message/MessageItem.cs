/*
 * Holds one loaded message. Value is the text from the Text attribute or the element content, and
 * Task is the parsed TaskType, or None when the attribute is missing.
 */
using System.Threading.Tasks;

namespace Quaneno.QCode.Parser.Util.Message
{
    public class MessageItem
    {
        //============================================================
        // 函式：Value
        //============================================================
        public string Value
        {
            get; set;
        }
        //============================================================
        // 函式：Task
        //============================================================
        public TaskType Task
        {
            get; set;
        }
    }
}
