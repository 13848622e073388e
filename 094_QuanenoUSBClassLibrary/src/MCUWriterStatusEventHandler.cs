/*
 * Callback signature that passes one MCUWriter instance to its handler.
 */
namespace Quaneno.USBClassLibrary
{
    public delegate void MCUWriterStatusEventHandler(MCUWriter mcuWriter);
}
