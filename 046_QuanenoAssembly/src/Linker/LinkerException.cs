/*
 * Wraps a linker MessageCode and its message arguments in an exception; Message and ToString both
 * return only Id.ToString(), so the strings in Objs never appear in that text.
 */
namespace Quaneno.Assembly.Linker
{
    public class LinkerException : System.Exception
    {
        internal LinkerException(MessageCode id, params string[] objs)
        {
            Id = id;
            Objs = objs;
        }

        public MessageCode Id { get; }

        public override string Message
        {
            get
            {
                return ToString();
            }
        }

        /// <summary> message目的語. </summary>
        public string[] Objs { get; }

        public override string ToString()
        {
            return Id.ToString();
        }
    }
}
