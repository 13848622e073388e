/*
 * Turns a MessageCode into text: it reads the message attribute on the enum member, passes the
 * text through ResourceMode.Instance and formats it with the given strings.
 */
using System.Linq;
namespace Quaneno.Assembly.Service.details
{
    internal class ErrorMessageService : IErrorMessageService
    {
        public string GetTextFromMessageCode(MessageCode code, params string[] objs)
        {
            var format = GetErrorMessageAttribute(code);
            format = ResourceMode.Instance.Replace(format);
            return string.Format(format, objs);
        }
        

        private static string GetErrorMessageAttribute(MessageCode code)
        {
            var em = typeof(MessageCode)
                .GetMember(code.ToString())[0]
                .GetCustomAttributes(false)
                .OfType<ErrorMessage>()
                .FirstOrDefault();
            if (em != null)
            {
                return em.Message;
            }
            // A member without the attribute yields an empty format, so the resulting text is
            // empty.
            return "";
        }
    }
}
