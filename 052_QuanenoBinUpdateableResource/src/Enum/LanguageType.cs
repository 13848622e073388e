/*
 * Lists three language choices, numbered 0 to 2.
 */
namespace Quaneno.Bin.UpdateableResource.Enum
{
    public enum LanguageType
    {
        EnUs = 0,
        ZhTw = 1,
        ZhCn = 2
    }
}
