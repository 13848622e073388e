/*
 * Turns a message code plus string arguments into message text.
 */
using Quaneno.Assembly;

namespace Quaneno.Assembly.Service
{
  public interface IErrorMessageService
  {
    string GetTextFromMessageCode(MessageCode code, params string[] objs);
  }
}
