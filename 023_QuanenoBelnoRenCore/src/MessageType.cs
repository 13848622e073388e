/*
 * Message severities, from Information at 0 through Warning to Error at 2.
 */
namespace Quaneno.BelnoRen.Core
{
    public enum MessageType
    {
        Information, Warning, Error
    }
}
