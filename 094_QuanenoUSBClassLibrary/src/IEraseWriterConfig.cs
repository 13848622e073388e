/*
 * Single call that erases a writer's stored configuration, returning bool.
 */
namespace Quaneno.USBClassLibrary
{
    public interface IEraseWriterConfig
    {
        bool EraseWriterConfig();
    }
}
