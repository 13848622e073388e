/*
 * Numbers the supported languages, with EnUs at 0 as the default value.
 */
namespace Quaneno.Gui.UpdateableResource.Enum
{
    public enum LanguageType
    {
        EnUs = 0,
        ZhTw = 1,
        ZhCn = 2
    }
}
