/*
 * Severity of a conversion message: error, information or warning.
 */
namespace Quaneno.Action
{
    public enum ConvertMessageType
    {
        Error,
        Information,
        Warnning
    }
}
