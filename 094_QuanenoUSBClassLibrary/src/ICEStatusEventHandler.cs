/*
 * Callback signature that passes one ICEDevice instance to its handler.
 */
namespace Quaneno.USBClassLibrary
{
    public delegate void ICEStatusEventHandler(ICEDevice ice);
}
